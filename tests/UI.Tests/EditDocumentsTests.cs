/*
 * Checks that the accounting status chosen in the metadata editor's combo box is written into the
 * document, and that a new editor loading the document shows the same status again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.IUNavegadoc;
using Elredor.NavegaDoc.Data;
using Xunit;

namespace UI.Tests
{
    public class EditDocumentsTests
    {
        private static ComboBox Status(BasicMetadataEditor editor)
        {
            // The combo box is a private field, so it is read by reflection using its name.
            return (ComboBox)typeof(BasicMetadataEditor).GetField("cmbAccountingStatus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
        }

        // The documents manager's edit (176): the status chosen in the editor's list is the one
        // written into the document, and the editor shows it again when the document is reopened.
        [Fact]
        public void TheChosenStatusIsSavedAndShownAgain()
        {
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", "user", 1, "doc", DateTime.Today);
            object chosen;
            using (BasicMetadataEditor editor = new BasicMetadataEditor())
            {
                editor.SetDocument(new List<XElement> { document });
                // Selects the second item and keeps it to compare after saving and after
                // reopening.
                Status(editor).SelectedIndex = 1;
                chosen = Status(editor).SelectedItem;
                editor.GetDocument(document);
            }
            // The combo items are the translated names of the status values, so the stored status
            // is turned back into text through Multilenguaje before the comparison.
            Assert.Equal(chosen, Multilenguaje.Multilenguaje.GetString(DocumentWraper.GetAccountingStatus(document).ToString()));
            using (BasicMetadataEditor editor = new BasicMetadataEditor())
            {
                editor.SetDocument(new List<XElement> { document });
                Assert.Equal(chosen, Status(editor).SelectedItem);
            }
        }
    }
}
