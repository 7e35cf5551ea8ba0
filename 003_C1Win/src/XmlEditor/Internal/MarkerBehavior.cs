/*
 * Paints marker boxes beside HTML elements, beneath the document's own content. Draw walks every
 * element under the body. For each element it takes the first MarkerInfo whose RequiredDrawMarker
 * accepts the tag and class, and hands it to DrawMarker. DrawMarker adds up offsets up to the body
 * to place an arrow-shaped polygon before and/or after the element. It then writes the marker's
 * text inside that polygon.
 */
using System;
using C1.Win.XmlEditor.Internal.HTML;
using System.Drawing;
using System.Collections.Generic;

namespace C1.Win.XmlEditor.Internal
{
	class MarkerBehavior : RenderingBehaviorBase
	{
		IHTMLElement _body;
		/// <summary>
		/// Gap in pixels trimmed from each side of a marker. The box is the marker width minus
		/// twice this, so a width of 40 gives a 34-pixel box.
		/// </summary>
		internal static int Margin = 3;
		/// <summary>
		/// Depth of the arrow point: the slanted edges start this many pixels in from the pointed
		/// side.
		/// </summary>
		static int Width = 5;
		List<MarkerInfo> _markerInfoCollection;
		StringFormat _format;
		public MarkerBehavior(IHTMLElement body, List<MarkerInfo> markers)
		{
			_body = body;
			_markerInfoCollection = markers;
			// Painting below content lets the element's own text and images draw over any
			// overlapping marker.
			ZOrderFlag = HTML_PAINT_ZORDER.HTMLPAINT_ZORDER_BELOW_CONTENT;
			_format = new StringFormat();
			// Only after-markers use this format, so their text is right-aligned against the flat
			// edge, away from the point.
			_format.Alignment = StringAlignment.Far;
		}
		/// <summary>
		/// Adds offsetLeft/offsetTop up the offsetParent chain and stops at the body (tag compared
		/// case-insensitively), giving a position relative to the body. A null parent also ends the
		/// walk.
		/// </summary>
		private void GetInnerCoordinates(IHTMLElement element, out int left, out int top)
		{
			left = 0;
			top = 0;
			while (element != null && string.Compare(element.tagName, "body", true) != 0)
			{
				left += element.offsetLeft;
				top += element.offsetTop;
				element = element.offsetParent as IHTMLElement;
			}
		}
		/// <summary>
		/// Six points, the last repeating the first, outlining a box whose right side narrows to a
		/// point at mid-height. The point faces the element that follows the marker.
		/// </summary>
		private Point[] GetLeftPointList(Rectangle bounds)
		{
			Point[] listOfPoints = new Point[6];
			listOfPoints[0] = new Point(bounds.Left, bounds.Top);
			listOfPoints[1] = new Point(bounds.Left + bounds.Width - Width, bounds.Top);
			listOfPoints[2] = new Point(bounds.Left + bounds.Width, bounds.Top + bounds.Height / 2);
			listOfPoints[3] = new Point(bounds.Left + bounds.Width - Width, bounds.Top + bounds.Height);
			listOfPoints[4] = new Point(bounds.Left, bounds.Top + bounds.Height);
			listOfPoints[5] = new Point(bounds.Left, bounds.Top);
			return listOfPoints;
		}
		/// <summary>
		/// Mirror of the left outline: the point sits on the left side at mid-height, facing back
		/// toward the element before the marker.
		/// </summary>
		private Point[] GetRightPointList(Rectangle bounds)
		{
			Point[] listOfPoints = new Point[6];
			listOfPoints[0] = new Point(bounds.Left + bounds.Width, bounds.Top);
			listOfPoints[1] = new Point(bounds.Left + bounds.Width, bounds.Top + bounds.Height);
			listOfPoints[2] = new Point(bounds.Left + Width, bounds.Top + bounds.Height);
			listOfPoints[3] = new Point(bounds.Left, bounds.Top + bounds.Height / 2);
			listOfPoints[4] = new Point(bounds.Left + Width, bounds.Top);
			listOfPoints[5] = new Point(bounds.Left + bounds.Width, bounds.Top);
			return listOfPoints;
		}
		private void DrawMarker(IHTMLElement element, MarkerInfo markerInfo, Graphics graphics, int left, int top)
		{
			int height = element.offsetHeight;
			int dx;
			int dy;
			GetInnerCoordinates(element, out dx, out dy);
			dx += left;
			dy += top;
			if (markerInfo.Placement == MarkerInfo.MarkerPlacement.Before || markerInfo.Placement == MarkerInfo.MarkerPlacement.BeforeAfter)
			{
				// With marker width 40 and Margin 3, an element at x=100 gets a box from 63 to 97,
				// ending Margin pixels before the element.
				Rectangle bounds = new Rectangle(dx - markerInfo.Width + Margin, dy, markerInfo.Width - 2 * Margin, height);
				Point[] listOfPoints = GetLeftPointList(bounds);
				graphics.FillPolygon(markerInfo.Background, listOfPoints);
				graphics.DrawPolygon(markerInfo.Border, listOfPoints);
				RectangleF rect = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
				graphics.DrawString(markerInfo.OutputText(true, element), markerInfo.TextFont, Brushes.Black, rect);
			}
			if (markerInfo.Placement == MarkerInfo.MarkerPlacement.After || markerInfo.Placement == MarkerInfo.MarkerPlacement.BeforeAfter)
			{
				IHTMLDOMNode domNode = element as IHTMLDOMNode;

				bool imgFlag = string.Compare(element.tagName, "img", true) == 0;

				// When a non-image element is the last child of its parent, the after-marker is
				// pulled back by a full marker width, into the element's own box.
				int dx_ = !imgFlag && domNode != null && domNode.nextSibling == null ? markerInfo.Width : 0;

				Rectangle bounds = new Rectangle(dx + element.offsetWidth + Margin - dx_, dy, markerInfo.Width - 2 * Margin, height);
				Point[] listOfPoints = GetRightPointList(bounds);
				graphics.FillPolygon(markerInfo.Background, listOfPoints);
				graphics.DrawPolygon(markerInfo.Border, listOfPoints);
				RectangleF rect = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
				graphics.DrawString(markerInfo.OutputText(false, element), markerInfo.TextFont, Brushes.Black, rect, _format);
			}

		}
		protected override void Draw(int leftBounds, int topBounds, int rightBounds, int bottomBounds, IntPtr hdc)
		{
			IHTMLElementCollection allCollection = _body.all as IHTMLElementCollection;
			using (Graphics graphics = Graphics.FromHdc(hdc))
			{
				foreach (IHTMLElement element in allCollection)
				{
					string elementTagName = element.tagName;
					string elementClassName = element.className;

					for (int i = 0; i < _markerInfoCollection.Count; ++i)
					{
						// Only the first matching MarkerInfo is drawn per element; the break stops
						// later matches from stacking.
						if (_markerInfoCollection[i].RequiredDrawMarker(elementTagName, elementClassName))
						{
							DrawMarker(element, _markerInfoCollection[i], graphics, leftBounds, topBounds);
							break;
						}
					}
				}
			}
		}
	}
}
