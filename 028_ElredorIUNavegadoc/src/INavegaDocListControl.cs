/*
 * Defines the internal contract for the list views inside the browsing control. A list takes a
 * business-rule object, a filter and a user profile, then reloads its data. It reports selected or
 * filtered documents as GUID lists or XML and exposes its hosted control.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;

namespace Elredor.IUNavegadoc
{
    internal interface INavegaDocListControl
    {
        bool SetWorkingBussinesRule(ContamaticaBR bussinesRule);

        bool SetFilter(XElement filter);

        bool SetUserProfile(UserProfile userProfile);

        bool RefreshData();

        List<string> GetSelectedDocumentsGUID();

        List<string> GetFilteredDocumentsGUID();

        XElement GetSelectedDocuments();

        XElement GetFilteredDocuments();

        Control GetControl();

        event EventHandler DataLoaded;

        event EventHandler ChangeSelectedDocuments;
    }
}
