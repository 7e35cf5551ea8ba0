/*
 * Declares the interop enums and structs for HTML painting and hit testing. It has flag sets that
 * are combined with bitwise OR, a z-order choice that takes exactly one value, and two structs
 * whose field order fixes their unmanaged layout.
 */
namespace C1.Win.XmlEditor.Internal.HTML
{
	internal enum HT_OPTIONS
	{
		HT_OPT_AllowAfterEOL = 1,
		/// <summary>
		/// This value equals int.MaxValue. It is not an option to set, and ORing it with any other
		/// value still gives int.MaxValue.
		/// </summary>
		HT_OPTIONS_Max = 2147483647,
	}
	/// <summary>
	/// Each value is a single bit and the enum has no [Flags] attribute. Combinations such as
	/// OPAQUE | HITTEST = 0x21 still work, but they print as plain numbers.
	/// </summary>
	internal enum HTML_PAINTER
	{
		HTMLPAINTER_OPAQUE = 0x01,
		HTMLPAINTER_TRANSPARENT = 0x02,
		HTMLPAINTER_ALPHA = 0x04,
		HTMLPAINTER_COMPLEX = 0x08,
		HTMLPAINTER_OVERLAY = 0x10,
		HTMLPAINTER_HITTEST = 0x20,
		HTMLPAINTER_SURFACE = 0x100,
		HTMLPAINTER_3DSURFACE = 0x200,
		HTMLPAINTER_NOBAND = 0x400,
		HTMLPAINTER_NODC = 0x1000,
		HTMLPAINTER_NOPHYSICALCLIP = 0x2000,
		HTMLPAINTER_NOSAVEDC = 0x4000,
		HTMLPAINTER_SUPPORTS_XFORM = 0x8000,
		HTMLPAINTER_EXPAND = 0x10000,
		HTMLPAINTER_NOSCROLLBITS = 0x20000,
		HTML_PAINTER_Max = 2147483647,
	}
	internal enum HTML_PAINT_DRAW_FLAGS
	{
		HTMLPAINT_DRAW_UPDATEREGION = 0x1,
		HTMLPAINT_DRAW_USE_XFORM = 2,
		HTML_PAINT_DRAW_FLAGS_Max = 2147483647,
	}

	/// <summary>
	/// Structs default to sequential layout, so reordering these fields changes the unmanaged
	/// layout.
	/// </summary>
	public struct HTML_PAINT_DRAW_INFO
	{
		public tagRECT rcViewport;
		public uint hrgnUpdate;
		public HTML_PAINT_XFORM xform;
	}

	internal enum HTML_PAINT_DRAW_INFO_FLAGS
	{
		HTMLPAINT_DRAWINFO_VIEWPORT = 0x1,
		HTMLPAINT_DRAWINFO_UPDATEREGION = 2,
		HTMLPAINT_DRAWINFO_XFORM = 4,
		HTML_PAINT_DRAW_INFO_FLAGS_Max = 2147483647,
	}

	internal enum HTML_PAINT_EVENT_FLAGS
	{
		HTMLPAINT_EVENT_TARGET = 0x1,
		HTMLPAINT_EVENT_SETCURSOR = 2,
		HTML_PAINT_EVENT_FLAGS_Max = 2147483647,
	}

	public struct HTML_PAINT_XFORM
	{
		public float eM11;
		public float eM12;
		public float eM21;
		public float eM22;
		public float eDx;
		public float eDy;
	}

	/// <summary>
	/// These values are consecutive, not bits, so pick exactly one and never combine them.
	/// </summary>
	internal enum HTML_PAINT_ZORDER
	{
		HTMLPAINT_ZORDER_NONE = 0,
		HTMLPAINT_ZORDER_REPLACE_ALL = 1,
		HTMLPAINT_ZORDER_REPLACE_CONTENT = 2,
		HTMLPAINT_ZORDER_REPLACE_BACKGROUND = 3,
		HTMLPAINT_ZORDER_BELOW_CONTENT = 4,
		HTMLPAINT_ZORDER_BELOW_FLOW = 5,
		HTMLPAINT_ZORDER_ABOVE_FLOW = 6,
		HTMLPAINT_ZORDER_ABOVE_CONTENT = 7,
		HTMLPAINT_ZORDER_WINDOW_TOP = 8,
		HTML_PAINT_ZORDER_Max = 2147483647,
	}

	internal enum HT_RESULTS
	{
		HT_RESULTS_Glyph = 1,
		HT_RESULTS_Max = 2147483647,
	}
}
