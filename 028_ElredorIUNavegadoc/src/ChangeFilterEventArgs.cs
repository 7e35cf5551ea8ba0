/*
 * Event data that carries the current filters as one XML element, held in a public field that
 * stays null until set.
 */
using System;
using System.Xml.Linq;

namespace Elredor.IUNavegadoc {
    public class ChangeFilterEventArgs : EventArgs {
        public XElement current_filters;
    }
}
