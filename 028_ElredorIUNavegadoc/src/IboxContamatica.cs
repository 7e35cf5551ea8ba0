using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Contrato de los buzones de ContamaticaControl (preparados, en proceso, procesados, exportados).
    /// </summary>
    public interface IboxContamatica
    {
        Control GetControl();

        bool SetFilter(XElement filters);

        List<string> GetSelectedDocumentsGUID();

        bool SetUserProfile(UserProfile current_user_profile);

        bool SetWorkingBussinesRule(ContamaticaBR contamatica_business_rule);

        event EventHandler DataLoaded;
    }

    /// <summary>Nombres con que cada buzón declara el contrato IboxContamatica.</summary>
    public interface IModuleContract : IboxContamatica { }

    public interface IBoxChange : IboxContamatica { }

    public interface IDocumentsProcessHost : IboxContamatica { }
}
