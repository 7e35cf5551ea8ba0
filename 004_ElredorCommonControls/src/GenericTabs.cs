using System.Windows.Forms;
using C1.Win.C1Command;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Docking tab that hosts each view of the application in a page of its own.
    /// </summary>
    public class GenericTabs : C1DockingTab
    {
        private bool tabsHeadersVisible = true;

        public TabControl.TabPageCollection TabsPages
        {
            get { return TabPages; }
        }

        /// <summary>
        /// Shows or hides the row of tab headers; the pages are then changed from code.
        /// </summary>
        public bool TabsHeadersVisible
        {
            get { return tabsHeadersVisible; }
            set
            {
                tabsHeadersVisible = value;
                if (value)
                {
                    Appearance = TabAppearance.Normal;
                    SizeMode = TabSizeMode.Normal;
                }
                else
                {
                    Appearance = TabAppearance.FlatButtons;
                    ItemSize = new System.Drawing.Size(0, 1);
                    SizeMode = TabSizeMode.Fixed;
                }
            }
        }

        /// <summary>
        /// Adds a page named name holding control (docked to fill it); returns its index.
        /// </summary>
        public int addTab(string name, Control control)
        {
            C1DockingTabPage page = new C1DockingTabPage();
            page.Name = name;
            page.Text = name;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            TabPages.Add(page);
            return TabPages.IndexOf(page);
        }

        /// <summary>
        /// The view hosted in the selected page, or null.
        /// </summary>
        public Control GetSelectedTabControl()
        {
            if (SelectedTab == null || SelectedTab.Controls.Count == 0)
                return null;
            return SelectedTab.Controls[0];
        }
    }
}
