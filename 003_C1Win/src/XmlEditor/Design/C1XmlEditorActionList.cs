/*
 * Supplies the control's smart-tag panel with a single About entry, built on first request and
 * then cached.
 */
using System.ComponentModel.Design;
using C1.Util.Localization;

namespace C1.Win.XmlEditor.Design
{
    internal class C1XmlEditorActionList : DesignerActionList
    {
        private DesignerActionItemCollection _actions;
        /// <summary>
        /// Both constructors only pass the designer's component to the base class.
        /// </summary>
        public C1XmlEditorActionList(C1XmlEditorDesigner owner, ISelectionService selectionService)
            :
            base(owner.Component)
        {
        }

        public C1XmlEditorActionList(C1XmlEditorDesigner owner)
            :
            base(owner.Component)
        {
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            // The label text comes from GetString, which falls back to the English key when no
            // translation exists.
            if (_actions == null)
            {
                _actions = new DesignerActionItemCollection();
                // DesignerActionMethodItem calls "ShowAboutBox" by name, so it must match the
                // public method below; "Information" is the category.
                _actions.Add(new DesignerActionMethodItem(
                    this, "ShowAboutBox",
                    C1Localizer.GetString("About C1XmlEditor..."),
                    "Information"));

            }
            return _actions;
        }

        public void ShowAboutBox()
        {
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(Component);
        }
    }
}
