using System;
using System.IO;
using System.Xml.Linq;
using C1.Win.C1Ribbon;
using Elredor.IUNavegadoc;
using Xunit;

namespace Navegadoc.Tests
{
    public class NavegadocTests
    {
        // Sending to Contamatica asks for the (paid) validation type; a validation.cla file in the
        // application folder answers for the user, untrimmed.
        [Fact]
        public void ValidationTypeComesFromValidationFileWithoutAskingTheUser()
        {
            string file = AppDomain.CurrentDomain.BaseDirectory + "validation.cla";
            File.WriteAllText(file, "Automatica\n");
            try
            {
                Assert.Equal("Automatica\n", Elredor.IUNavegadoc.Utils.GetValidationType(3, null));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // The ECA balance check goes through the ECALicense.dll plug-in; without it there is no
        // balance and nothing is sent.
        [Fact]
        public void EcaBalanceCheckRefusesWithoutLicensePlugin()
        {
            Assert.False(File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ECALicense.dll"));
            Assert.False(Elredor.IUNavegadoc.Utils.ComprobarSaldoECA("1", 1));
        }

        // The Contamatica tab shows the box whose ESTADO_CONTAMATICA the selected box of
        // Media\Boxes.xml carries; every state ContamaticaControl builds a box for is listed.
        [Fact]
        public void ShippedBoxesSelectEveryContamaticaState()
        {
            using (BoxCollectionControl boxes = new BoxCollectionControl())
            {
                boxes.SetBoxes(XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Media", "Boxes.xml")));
                foreach (string state in new[] { "PREPARED", "PROCESSING", "PROCESSED", "EXPORTED" })
                {
                    boxes.SetValue(new XElement("box", new XAttribute("subtype", state)));
                    Assert.Equal(state, (string)boxes.GetCurrentSelection().Attribute("ESTADO_CONTAMATICA"));
                }
            }
        }

        // A box without a name still gets a row (with no data); selecting by subtype or by id
        // passes over it.
        [Fact]
        public void SelectingPassesOverABoxWithoutName()
        {
            using (BoxCollectionControl boxes = new BoxCollectionControl())
            {
                boxes.SetBoxes(new XElement("boxes",
                    new XElement("box", new XAttribute("id", "DRAFT"), new XAttribute("subtype", "DRAFT")),
                    new XElement("box", new XAttribute("id", "PROCESSED"), new XAttribute("subtype", "PROCESSED"), new XAttribute("name", "Buzon_PROCESSED"))));
                boxes.SetValue(new XElement("box", new XAttribute("subtype", "PROCESSED")));
                Assert.Equal("PROCESSED", (string)boxes.GetCurrentSelection().Attribute("id"));
                Assert.True(boxes.SelectBox("PROCESSED"));
            }
        }

        // Forms are translated by walking their controls and the ribbon's tabs, groups and items;
        // ribbon items are matched by their exact type name.
        [Fact]
        public void MultiLanguageTranslatesControlsAndRibbonItems()
        {
            global::Multilenguaje.Multilenguaje.UserDictionary["CLAVE_H17"] = "Traducido";
            try
            {
                using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
                {
                    C1Ribbon ribbon = new C1Ribbon();
                    RibbonTab tab = new RibbonTab { Text = "CLAVE_H17" };
                    RibbonGroup group = new RibbonGroup { Text = "CLAVE_H17" };
                    RibbonButton button = new RibbonButton { Text = "CLAVE_H17" };
                    group.Items.Add(button);
                    tab.Groups.Add(group);
                    ribbon.Tabs.Add(tab);
                    System.Windows.Forms.Label label = new System.Windows.Forms.Label { Text = "CLAVE_H17" };
                    form.Controls.Add(ribbon);
                    form.Controls.Add(label);

                    Elredor.IUNavegadoc.Utils.SetMultiLanguage(form);

                    Assert.Equal("Traducido", label.Text);
                    Assert.Equal("Traducido", tab.Text);
                    Assert.Equal("Traducido", group.Text);
                    Assert.Equal("Traducido", button.Text);
                }
            }
            finally
            {
                global::Multilenguaje.Multilenguaje.UserDictionary.Remove("CLAVE_H17");
            }
        }
    }
}
