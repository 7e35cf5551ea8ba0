/*
 * Supplies a silver palette to the shared ToolStrip renderer. The constructor passes a light
 * grey-blue background, a dark grey foreground and two pale default item colors to the base class.
 * The two overrides choose an item's gradient colors from its pressed and selected flags. The base
 * brush helper uses them for every gradient item and label fill.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace C1.Win.XmlEditor.Internal
{
	/// <include file='CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/class[@name="Office2007SilverRenderer"]/*'/>
	internal class Office2007SilverRenderer : Office2007Renderer
    {
        #region ** renderer
        /// <include file='CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/Office2007SilverRenderer/*'/>
        public Office2007SilverRenderer()
			: base(Color.FromArgb(189, 192, 201),
				   Color.FromArgb(80, 80, 80),
				   Color.FromArgb(235, 238, 250),
				   Color.FromArgb(212, 216, 226))
		{ }

		#endregion

		#region Silver colors

		/// <summary>
		/// Pressed with selected is checked first, then selected, then pressed; otherwise the
		/// constructor's third color is returned.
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
		/// Same precedence, falling back to the constructor's fourth color, which also fills
		/// horizontal strips as a solid color.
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
