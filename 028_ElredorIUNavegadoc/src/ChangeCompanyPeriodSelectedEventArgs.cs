/*
 * Event data that carries the chosen company and period as one XML element; its public field stays
 * null until set.
 */
using System;
using System.Xml.Linq;

namespace Elredor.IUNavegadoc {
    public class ChangeCompanyPeriodSelectedEventArgs : EventArgs {
        public XElement current_selection;
    }
}
