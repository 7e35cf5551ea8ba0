/*
 * Reads and writes the user's Contamatica settings as child elements of one XElement, named after
 * the Options members, and tells listeners about each change. Getters parse the element text as a
 * bool and fall back to a per-option default when the element is missing or unreadable. Setters
 * write "True" or "False" and then raise OptionChange. The concept lists come from the Concepto
 * children of the ConceptoCompra or ConceptoVenta element. Because the given section is changed in
 * place, its owner sees each setter at once.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// The user's Contamatica options, kept in the element of the user profile's section Name (changed
    /// in place): one element per option, and the concept lists of purchases and sales.
    /// </summary>
    public class ContamaticaUserProfileOptions
    {
        /// <summary>
        /// Also the name of the element created when no section is given.
        /// </summary>
        public const string Name = "ContamaticaUserProfileOptions";

        /// <summary>
        /// Compras and Ventas are aliases: Compras equals Gastos (0) and Ventas equals Ingresos
        /// (1), so either name selects the same list.
        /// </summary>
        public enum TiposConcepto
        {
            Gastos,
            Ingresos,
            Compras = Gastos,
            Ventas = Ingresos
        }

        /// <summary>
        /// Member names are the element names in the section, so renaming one makes its stored
        /// value unreachable.
        /// </summary>
        public enum Options
        {
            UseRecargo,
            UseRetencion,
            UseDescuento,
            RecalculateConcepto,
            ConceptoCompra,
            ConceptoVenta,
            WarmOnNifErrors,
            CheckTaxPercent,
            AllowAmountSugestions,
            ValidateNextDocumentAutomatically
        }

        /// <summary>
        /// Raised after the new value is written, carrying the option and the bool boxed as object.
        /// </summary>
        public event EventHandler<ContamaticaUserProfileOptionsChangeArgs> OptionChange;

        private readonly XElement options;

        public ContamaticaUserProfileOptions() : this(null)
        {
        }

        public ContamaticaUserProfileOptions(XElement section)
        {
            // With no section, a detached element is created, and the settings exist only in this
            // object.
            options = section ?? new XElement(Name);
        }

        public List<string> GetConfigConcepto(TiposConcepto tipo)
        {
            List<string> conceptos = new List<string>();
            // Gastos (and so Compras) reads ConceptoCompra; any other value reads ConceptoVenta. A
            // missing list element gives an empty list.
            XElement list = options.Element(tipo == TiposConcepto.Gastos ? Options.ConceptoCompra.ToString() : Options.ConceptoVenta.ToString());
            if (list != null)
            {
                foreach (XElement concepto in list.Elements("Concepto"))
                    conceptos.Add(concepto.Value);
            }
            return conceptos;
        }

        /// <summary>
        /// Defaults when unset or unreadable: UseRetencion, WarmOnNifErrors, CheckTaxPercent and
        /// AllowAmountSugestions are true, and the other four are false.
        /// </summary>
        public bool GetUseRecargo() { return GetBool(Options.UseRecargo, false); }
        public bool GetUseRetencion() { return GetBool(Options.UseRetencion, true); }
        public bool GetUseDescuento() { return GetBool(Options.UseDescuento, false); }
        public bool GetRecalculateConcepto() { return GetBool(Options.RecalculateConcepto, false); }
        public bool GetWarmOnNifErrors() { return GetBool(Options.WarmOnNifErrors, true); }
        public bool GetCheckTaxPercent() { return GetBool(Options.CheckTaxPercent, true); }
        public bool GetAllowAmountSugestions() { return GetBool(Options.AllowAmountSugestions, true); }
        public bool GetValidateNextDocumentAutomatically() { return GetBool(Options.ValidateNextDocumentAutomatically, false); }

        public void SetUseRecargo(bool value) { SetBool(Options.UseRecargo, value); }
        public void SetUseRetencion(bool value) { SetBool(Options.UseRetencion, value); }
        /// <summary>
        /// Writes the RecalculateConcepto element that GetRecalculateConcepto reads.
        /// </summary>
        public void SetRecalcularConcepto(bool value) { SetBool(Options.RecalculateConcepto, value); }
        public void SetWarmOnNifErrors(bool value) { SetBool(Options.WarmOnNifErrors, value); }
        public void SetCheckTaxPercent(bool value) { SetBool(Options.CheckTaxPercent, value); }
        public void SetAllowAmountSugestions(bool value) { SetBool(Options.AllowAmountSugestions, value); }
        public void SetValidateNextDocumentAutomatically(bool value) { SetBool(Options.ValidateNextDocumentAutomatically, value); }

        private bool GetBool(Options option, bool default_value)
        {
            XElement element = options.Element(option.ToString());
            bool value;
            // bool.TryParse ignores case, so "true" and "True" both work, but "1" or "S" fall back
            // to the default.
            if (element == null || !bool.TryParse(element.Value, out value))
                return default_value;
            return value;
        }

        private void SetBool(Options option, bool value)
        {
            // SetElementValue adds the element when it is missing and replaces its text otherwise.
            options.SetElementValue(option.ToString(), value.ToString());
            if (OptionChange != null)
                OptionChange(this, new ContamaticaUserProfileOptionsChangeArgs(option, value));
        }
    }

    public class ContamaticaUserProfileOptionsChangeArgs : EventArgs
    {
        public ContamaticaUserProfileOptions.Options option;
        /// <summary>
        /// Holds the boxed bool that SetBool passes.
        /// </summary>
        public object new_value;

        public ContamaticaUserProfileOptionsChangeArgs(ContamaticaUserProfileOptions.Options option, object new_value)
        {
            this.option = option;
            this.new_value = new_value;
        }
    }
}
