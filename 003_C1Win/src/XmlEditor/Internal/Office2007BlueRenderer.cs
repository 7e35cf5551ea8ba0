/*
 * Supplies the blue palette to the shared ToolStrip renderer, and is the palette that the base
 * class's DefaultRenderer property creates. The constructor hands the base a mid-blue background,
 * a dark blue foreground and two pale blue default item colors. The overrides pick highlight
 * gradient colors for pressed and selected items, which the base brush helper blends for every
 * item and label fill.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace C1.Win.XmlEditor.Internal
{
	/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/class[@name="Office2007BlueRenderer"]/*'/>
	internal class Office2007BlueRenderer : Office2007Renderer
    {
        #region  ** renderer
		
		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/Office2007BlueRenderer/*'/>
        public Office2007BlueRenderer()
			: base(Color.FromArgb(116, 152, 199),
				   Color.FromArgb(21, 66, 139),
				   Color.FromArgb(227, 239, 255),
				   Color.FromArgb(192, 219, 255))
		{}

		#endregion

		#region Blue colors

		/// <summary>
		/// Pressed and selected together is tested first, then selected, then pressed; an idle item
		/// gets the constructor's third color.
		/// </summary>
		protected override Color GetItemGradientBegin(bool pressed, bool selected)
		{
			if (pressed)
			{
				if (selected)
					return Color.FromArgb(255, 189, 105);
			}
			if (selected)
				return Color.FromArgb(255, 254, 228);
			if (pressed)
				return Color.FromArgb(255, 217, 170);
			return _itemGradientBegin;
		}

		/// <summary>
		/// Same precedence as the begin color; an idle item gets the constructor's fourth color,
		/// which also fills horizontal strips as a solid color.
		/// </summary>
		protected override Color GetItemGradientEnd(bool pressed, bool selected)
		{
			if (pressed)
			{
				if (selected)
					return Color.FromArgb(254, 211, 100);
			}
			if (selected)
				return Color.FromArgb(255, 230, 158);
			if (pressed)
				return Color.FromArgb(254, 225, 122);
			return _itemGradientEnd;
		}

		#endregion
    }
}
