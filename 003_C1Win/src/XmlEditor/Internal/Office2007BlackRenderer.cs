/*
 * Supplies a dark palette to the shared ToolStrip renderer. The constructor passes a black
 * background, a dark grey foreground and two light default item colors to the base class. The two
 * overrides choose an item's gradient start and end colors from its pressed and selected flags.
 * The base brush helper calls these overrides, so they recolor every gradient-filled item, label
 * and vertical strip drawn with this palette.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace C1.Win.XmlEditor.Internal
{
	/// <include file='CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/class[@name="Office2007BlackRenderer"]/*'/>
	internal class Office2007BlackRenderer : Office2007Renderer
    {
        #region ** render

        /// <include file='CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/Office2007BlackRenderer/*'/>
        public Office2007BlackRenderer()
            : base(Color.Black,
                   Color.FromArgb(80, 80, 80),
				   Color.FromArgb(248, 248, 249),
				   Color.FromArgb(219, 222, 226))
		{ }

		#endregion

		#region Black colors

		/// <summary>
		/// The pressed-and-selected case is tested first so it wins; selected alone beats pressed
		/// alone, and neither falls back to the constructor's third color.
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
		/// Follows the same precedence as the begin color, falling back to the constructor's fourth
		/// color, which the base also uses as the flat horizontal strip fill.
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
				return Color.FromArgb(255, 225, 122);
			return _itemGradientEnd;
		}

		#endregion
	}
}
