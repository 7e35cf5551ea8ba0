/*
 * Event data holding two company DataRows, an existing one and a new one, set by the constructor
 * and replaceable through public setters.
 */
using System;
using System.Data;

namespace Elredor.NavegaDoc.BusinessRules
{
    public class SuggestJoiningCompaniesEventArgs: EventArgs
    {
        /// <summary>
        /// Both rows are stored exactly as passed, with no checks, so either may be null.
        /// </summary>
        public SuggestJoiningCompaniesEventArgs(DataRow companyInNavegadoc, DataRow newCompanyInNavegadoc)
        {
            CompanyInNavegadoc = companyInNavegadoc;
            NewCompanyInNavegadoc = newCompanyInNavegadoc;
        }

        public DataRow CompanyInNavegadoc { get; set; }

        public DataRow NewCompanyInNavegadoc { get; set; }

    }
}
