/*
 * Highlights validation errors in an XML document shown in the browser control and shows each
 * error's message in a tooltip. SetMarkers groups errors by line number, then walks each p element
 * and each br inside it, counting them as consecutive 1-based lines. For a line with errors it
 * moves to the error column and narrows the range to a tag name, attribute name, attribute value
 * or the rest of the line, chosen by the character before the column. Each narrowed range is
 * passed to AddMarker with its error object as key; SelectError looks the marker up by that object
 * and ShowTooltip casts the key back to ValidateError.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using C1.Win.XmlEditor.Internal.HTML;
using System.Web;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// Подсвечивает ошибки валидации в документе и показывает их описание во всплывающей подсказке.
	/// </summary>
	internal class ValidateErrorMarkup: Highlighter
	{
		private C1WebBrowserBase _browser;
		/// <summary>
		/// The browser seen as a window handle; the tooltip is shown and hidden relative to it.
		/// </summary>
		private System.Windows.Forms.IWin32Window _target;
		private System.Windows.Forms.ToolTip _tooltip;
		/// <summary>
		/// Used when the error column follows "&lt;" or "&lt;/", so the marker covers just the
		/// element name.
		/// </summary>
		private readonly string[] ARRAY_SEARCH_TAG = new string[] {" ", ">"}; // границы имени тега
		private readonly string[] ARRAY_SEARCH_ATTRIBUTE = new string[] { "=", " ", ">", "\n" }; // границы имени атрибута
		private readonly string[] ARRAY_SEARCH_ATTRIBUTE_VALUE = new string[] {"\"", "\n"}; // границы значения атрибута
		// -------------------------------------------------------------------
		public ValidateErrorMarkup(C1WebBrowserBase browser)
				:base(browser.Document)
		{
			_browser = browser;
			_target = browser;
			_tooltip = new System.Windows.Forms.ToolTip();
			_useTooltip = true;
		}

		public override void ClearAll()
		{
			base.ClearAll();
			// Hides any message still showing for a marker that was just removed.
			_tooltip.Hide(_target);
		}

		/// <summary>
		/// Установить маркеры на указанных местах
		/// </summary>
		public void SetMarkers(List<ValidateError> errors)
		{
			ClearAll();

			Hashtable table = new Hashtable();
			// разобрать ошибки - ключ - номер строки, значение - список ошибок в этой строке
			foreach(ValidateError error in errors)
			{
				// Several errors on one line are all kept, in input order, in that line's list.
				if (! table.ContainsKey(error.Line))
					table[error.Line] = new List<ValidateError>();
				(table[error.Line] as List<ValidateError>).Add(error);
			}
			// обработать ошибки - установить маркеры
			IHTMLElement2 element = _doc.body as IHTMLElement2;
			if (element == null) return;
			IHTMLElementCollection elements = element.getElementsByTagName("p");
			int i = 1;
			foreach (IHTMLElement el in elements)
			{
				processHTMLElement(table, el, ref i);
				IHTMLElement2 element2 = el as IHTMLElement2;
				if (element2 == null)
					return;
				IHTMLElementCollection collection = element2.getElementsByTagName("br");
				foreach (IHTMLElement br in collection)
				{
					processHTMLElement(table, br, ref i);
				}
			}
			Common.ReleaseComObject(element);
		}

		public void SelectError(ValidateError error)
		{
			// Works only with the same error instance that was passed to SetMarkers; if the lookup
			// yields no highlight segment, nothing is selected.
			IHighlightSegment segment = _markers[error] as IHighlightSegment;
			if (segment != null)
				SelectMarker(segment);
		}

		#region private logic

		/// <summary>
		/// Подсветить ошибки в указанном элементе
		/// </summary>
		/// <param name="table"></param>
		/// <param name="el"></param>
		/// <param name="lineScanner"></param>
		private void processHTMLElement(Hashtable table, IHTMLElement el, ref int lineScanner)
		{
			// Lines with no errors, or whose text range cannot be built, still advance the counter
			// below, so later numbering stays aligned.
			if (table.ContainsKey(lineScanner))
			{
				IHTMLTxtRange range = getHTMLRange(el);
				if (range != null)
				{
					foreach (ValidateError error in (table[lineScanner] as List<ValidateError>))
					{
						IHTMLTxtRange symbols = getErrorRangeInString(range, error.Column);
						AddMarker(symbols, error);
					}
				}
			}
			lineScanner++;
		}

		private string getErrorKey(ValidateError error)
		{
			return error.Line.ToString() + "," + error.Column.ToString();
		}

		/// <summary>
		/// Возвращает диапазон текста для указанного html элемента - абзаца или переноса строки
		/// </summary>
		/// <param name="el"></param>
		/// <returns></returns>
		private IHTMLTxtRange getHTMLRange(IHTMLElement el)
		{
			string tag = el.tagName.ToLower();
			if (tag == "br")
			{
				IHTMLElement parentEl = el.parentElement;
				if (parentEl == null)
					return null;
				// A br line runs from just after the br to the end of its parent's content: range1
				// starts after the br and its end is moved to the end of range2.
				IHTMLTxtRange range1 = Common.GetHTMLRangeByElement(_doc, el, ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd, ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);
				IHTMLTxtRange range2 = Common.GetHTMLRangeByElement(_doc, parentEl, ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin, ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd);
				range1.setEndPoint("EndToEnd", range2);
				return range1;
			}
			else
				return Common.GetHTMLRangeByElement(_doc, el, ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin, ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd);
		}

		/// <summary>
		/// Возвращает диапазон ошибки в указанной строке по ее номеру в строке
		/// </summary>
		/// <param name="range"></param>
		/// <param name="column"></param>
		/// <returns></returns>
		private IHTMLTxtRange getErrorRangeInString(IHTMLTxtRange range, int column)
		{
			IHTMLTxtRange rangeLeftPart = range.duplicate();
			// Column is 1-based: column 1 leaves the start in place, column 5 skips four
			// characters.
			rangeLeftPart.moveStart("character", (column - 1));

			IHTMLTxtRange boundaryRange = rangeLeftPart.duplicate();
			boundaryRange.collapse(true);
			// boundaryRange now holds only the character just before the error position.
			boundaryRange.moveStart("character", -1);
			string boundarySymbol = boundaryRange.text;

			bool isTag = (boundarySymbol == "<");
			bool isAttribute = false, isAttributeValue = false;
			if (!isTag)
			{
				if (boundarySymbol == "/")
				{
					boundaryRange.moveStart("character", -1);
					// One more step back distinguishes a closing tag "</" from a lone slash.
					isTag = boundaryRange.text == "</";
				}
				else
					if (boundarySymbol == " ")
						isAttribute = true;
					else
						if (boundarySymbol == "\"")
							isAttributeValue = true;
			}
			// Example: in `<item name="x">` with the start on "i", the preceding "<" selects the
			// tag set and the range ends before the space, covering "item"; with no known boundary
			// the range keeps its end at the end of the line.
			if (isTag)
				MovePointersToNearRight(rangeLeftPart, ARRAY_SEARCH_TAG);
			else
				if (isAttribute)
					MovePointersToNearRight(rangeLeftPart, ARRAY_SEARCH_ATTRIBUTE);
				else
					if (isAttributeValue)
						MovePointersToNearRight(rangeLeftPart, ARRAY_SEARCH_ATTRIBUTE_VALUE);
					else
						MovePointersToNearRight(rangeLeftPart, null);
			return rangeLeftPart;

		}

		/// <summary>
		/// Определить ограничители для указанного диапазона текста - смещает границы указанного диапазона
		/// по направлению к границам указанных строк
		/// </summary>
		/// <param name="range"></param>
		/// <param name="boundaryStrings"></param>
		private void MovePointersToNearRight(IHTMLTxtRange range, string[] boundaryStrings)
		{
			IMarkupPointer source;
			_markupServices.CreateMarkupPointer(out source);
			// _markupPointer1 receives the range start and source its end.
			_markupServices.MovePointersToRange(range, _markupPointer1, source);

			IMarkupPointer nearPointer = null;
			if (boundaryStrings != null)
			{
				IMarkupPointer nextPointerPosition;
				_markupServices.CreateMarkupPointer(out nextPointerPosition);
				foreach (string boundaryString in boundaryStrings)
				{
					IHTMLTxtRange textRange = range.duplicate();
					// Searches forward from the range start; on success textRange covers the found
					// text.
					if (textRange.findText(boundaryString, int.MaxValue, 0))
					{
						_markupServices.MovePointersToRange(textRange, nextPointerPosition, _markupPointer2);

						// Only an occurrence starting before the current range end is a candidate;
						// the leftmost candidate wins.
						bool b; source.IsRightOf(nextPointerPosition, out b);
						if (b)
						{
							if (nearPointer != null)
							{
								bool ba; nextPointerPosition.IsLeftOf(nearPointer, out ba);
								if (ba)
									nearPointer.MoveToPointer(nextPointerPosition);
							}
							else
							{
								_markupServices.CreateMarkupPointer(out nearPointer);
								nearPointer.MoveToPointer(nextPointerPosition);
							}
						}
					}
					if (nearPointer != null)
					{
						// Re-reads the start and cuts the range to end just before the nearest
						// boundary; later searches run in the shortened range.
						_markupServices.MovePointersToRange(range, _markupPointer1, _markupPointer2);
						_markupServices.MoveRangeToPointers(_markupPointer1, nearPointer, range);
					}
					Common.ReleaseComObject(textRange);
				}
				Common.ReleaseComObject(nextPointerPosition);
				if (nearPointer != null)
					Common.ReleaseComObject(nearPointer);
			}
			Common.ReleaseComObject(source);
		}

		#endregion

		internal override void Dispose()
		{
			base.Dispose();
		}

		protected override void ShowTooltip(int x, int y, object key)
		{
			// Keys that are not ValidateError objects show no tooltip.
			ValidateError error = key as ValidateError;
			if (error == null)
				return;
			_tooltip.Show(error.Message, _target, x, y);
		}

		protected override void HideTooltip()
		{
			_tooltip.Hide(_target);
		}
	}
}
