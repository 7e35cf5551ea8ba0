/*
 * Event data that carries the current box selection as one XML element, held in a public field
 * that stays null until set.
 */
using System;
using System.Xml.Linq;

namespace Elredor.IUNavegadoc {
    public class ChangeBoxSelectedEventArgs : EventArgs {
        public XElement current_selection;
    }
}
