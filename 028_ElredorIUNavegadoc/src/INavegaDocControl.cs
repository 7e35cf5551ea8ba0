/*
 * Defines the public contract for a document-browsing control. Callers read or set its filter as
 * XML, get the GUIDs of the selected documents, refresh its data and assign a user profile. They
 * follow long operations through a pair of begin and end events.
 */
using System;
using System.Collections.Generic;
using Elredor.NavegaDoc.BusinessRules;
using System.Xml.Linq;
using Elredor.NavegaDoc.Utils;
using System.Windows.Forms;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Control INavegaDocControl
    /// </summary>
    public interface INavegaDocControl
    {
        event EventHandler ChangeFilter;

        XElement GetCurrentFilter();

        bool SetFilterValues(XElement filter_values);

        List<string> GetCurrentSelectedDocumentGUIDs();

        bool RefreshData();

        event BeginProcess onBeginProcess;
        event EndProcess onEndProcess;

        bool SetUserProfile(UserProfile current_user_profile);
    }
}
