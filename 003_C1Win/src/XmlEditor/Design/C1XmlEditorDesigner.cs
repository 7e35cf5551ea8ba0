/*
 * Control designer that adds an About verb, supplies the smart-tag action list once and hides two
 * AutoScroll properties from the property grid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using C1.Util.Localization;

namespace C1.Win.XmlEditor.Design
{
    internal class C1XmlEditorDesigner : ControlDesigner
    {
        private DesignerActionListCollection _actions;

        private void ShowAboutBox(object sender, EventArgs e)
        {
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(this.Component);
        }
        public override void Initialize(IComponent component)
        {
            // base.Initialize must run first, because it sets Component, which the verb handler
            // and action list use.
            base.Initialize(component);
            this.Verbs.Add(new DesignerVerb(C1Localizer.GetString("About C1XmlEditor..."), new System.EventHandler(this.ShowAboutBox)));

        }
		#region ConsolidatedList
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached, so the same list instance is returned on every request.
				if (_actions == null)
				{
					_actions = new DesignerActionListCollection();
					_actions.Add(new C1XmlEditorActionList(this, (ISelectionService)GetService(typeof(ISelectionService))));
				}
				return _actions;
			}
		}
		#endregion
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			// Removal after the base filter hides these properties from the Properties window even
			// though the control still has them.
			properties.Remove("AutoScrollMargin");
			properties.Remove("AutoScrollMinSize");
		}

    }
}
