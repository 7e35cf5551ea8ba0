/*
 * Saves the editor caret as a character count from the start of the MSHTML document body, puts the
 * caret back from that count, and nudges a caret that sits just before an element start or an hr.
 * The constructor gets the caret and its direction from the document's display services and, when
 * restoring is wanted, measures the count. RestoreCaret rebuilds a markup pointer from the count,
 * which MoveOffset can shift beforehand. Dispose releases the caret COM object and drops the other
 * references.
 */
using System;
using System.Collections.Generic;
using HTMLElement = C1.Win.XmlEditor.Internal.HTML.IHTMLElement;
using HTMLDocument = C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2;
using HTMLCaret = C1.Win.XmlEditor.Internal.HTML.IHTMLCaret;
using DisplayServices = C1.Win.XmlEditor.Internal.HTML.IDisplayServices;
using MarkupServices = C1.Win.XmlEditor.Internal.HTML.IMarkupServices;
using MarkupPointer = C1.Win.XmlEditor.Internal.HTML.IMarkupPointer;
using DisplayPointer = C1.Win.XmlEditor.Internal.HTML.IDisplayPointer;
using TxtRange = C1.Win.XmlEditor.Internal.HTML.IHTMLTxtRange;
using BodyElement = C1.Win.XmlEditor.Internal.HTML.IHTMLBodyElement;
using MARKUP_CONTEXT_TYPE = C1.Win.XmlEditor.Internal.HTML.MARKUP_CONTEXT_TYPE;
using TableCell = C1.Win.XmlEditor.Internal.HTML.IHTMLTableCell;

namespace C1.Win.XmlEditor.Internal
{
	internal class CaretInfo : IDisposable
	{
		#region Static
		/// <summary>
		/// Lowercase tag names inside which CreateDisplayPointer refuses to create a display
		/// pointer.
		/// </summary>
		private static List<string> containers;
		static CaretInfo()
		{
			containers = new List<string>(new string[]
				{
					"table",
					"tbody",
					"tfoot",
					"thead",
					"tr"
				});
		}
		#endregion

		#region Private Members
		private HTMLCaret _caret;
		private HTMLDocument _document;
		private DisplayServices _displayServices;
		private MarkupServices _markupServices;

		private int _offset = 0;
		private int _direction;
		private int _error;

		/// <summary>
		/// tempPointer marks the body start and bodyPointer the caret. The range between them is
		/// collapsed to its end and moved back by up to int.MaxValue characters. Move returns the
		/// negative number of characters actually moved, so 12 characters before the caret gives
		/// -12 and _offset becomes 12.
		/// </summary>
		private void CalculateBodyOffset()
		{
			MarkupPointer bodyPointer;
			_error = _markupServices.CreateMarkupPointer(out bodyPointer);
			MarkupPointer tempPointer;
			_error = _markupServices.CreateMarkupPointer(out tempPointer);

			_caret.MoveMarkupPointerToCaret(bodyPointer);

			TxtRange textRange = (_document.body as BodyElement).createTextRange();
			textRange.moveToElementText(_document.body);
			_markupServices.MovePointersToRange(textRange, tempPointer, null);
			_markupServices.MoveRangeToPointers(tempPointer, bodyPointer, textRange);
			textRange.collapse(false);
			_offset = -textRange.move("character", -int.MaxValue);

			Common.ReleaseComObject(bodyPointer);
			Common.ReleaseComObject(tempPointer);
			Common.ReleaseComObject(textRange);
		}

		/// <summary>
		/// Returns null when the pointer has no scope, when the scope tag is in containers, or when
		/// the move throws. The caller owns a returned pointer and must release it.
		/// </summary>
		private DisplayPointer CreateDisplayPointer(MarkupPointer markupPointer)
		{
			HTMLElement scope;
			markupPointer.CurrentScope(out scope);

			if (scope == null)
				return null;

			bool canCreate = !containers.Contains(scope.tagName.ToLower());
			Common.ReleaseComObject(scope);

			if (!canCreate)
				return null;

			DisplayPointer displayPointer;
			_displayServices.CreateDisplayPointer(out displayPointer);

			try
			{
				displayPointer.MoveToMarkupPointer(markupPointer, null);
				return displayPointer;
			}
			catch
			{
				Common.ReleaseComObject(displayPointer);
				return null;
			}
		}

		/// <summary>
		/// direction is passed straight to MoveCaretToPointerEx. Returns false without touching the
		/// caret when no display pointer can be made.
		/// </summary>
		private bool TryRestoreForFirstCategory(MarkupPointer markupPointer, int direction)
		{
			DisplayPointer displayPointer = CreateDisplayPointer(markupPointer);
			if (displayPointer != null)
			{
				_caret.MoveCaretToPointerEx(displayPointer, true, true, direction);
				Common.ReleaseComObject(displayPointer);
				return true;
			}
			return false;
		} 
		#endregion

		public CaretInfo(HTMLDocument document) : this(document, true)
		{
		}

		/// <summary>
		/// With forRestore false the offset is never measured and stays zero unless MoveOffset
		/// changes it.
		/// </summary>
		public CaretInfo(HTMLDocument document, bool forRestore)
		{
			this._document = document;
			this._displayServices = document as DisplayServices;
			this._markupServices = document as MarkupServices;

			this._displayServices.GetCaret(out _caret);
			this._caret.GetCaretDirection(out _direction);

			if (forRestore)
				CalculateBodyOffset();
		}

		public void RestoreCaret()
		{
			try
			{
				MarkupPointer caretPointer;
				_error = _markupServices.CreateMarkupPointer(out caretPointer);

				TxtRange range = Common.CreateHTMLRange(_document);
				range.move("character", 0);
				// Only the end of this range is read back below, so extending it by _offset
				// characters gives the restored position.
				range.moveEnd("character", this._offset);

				_markupServices.MovePointersToRange(range, null, caretPointer);
				Common.ReleaseComObject(range);

				HTMLElement scope;
				_error = caretPointer.CurrentScope(out scope);

				bool scopeBody = (scope != null && scope is BodyElement);

				if (scope != null)
					Common.ReleaseComObject(scope);

				// When the pointer's scope is the body itself, the caret is left where it is.
				bool result = !scopeBody && TryRestoreForFirstCategory(caretPointer, _direction);
				Common.ReleaseComObject(caretPointer);

				// The caret is shown only if it was actually moved and is currently hidden.
				if (result)
				{
					bool visible = false;
					_caret.IsVisible(out visible);

					if (!visible)
						_caret.Show(true);
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// count may be negative and is added without any bounds check.
        /// </summary>
        public void MoveOffset(int count)
        {
            _offset += count;
        }

		/// <summary>
		/// Looks at what lies just left of the caret. If that is an element start reached from a
		/// body or table cell scope, or an hr preceded by such a start, the caret is placed again
		/// with direction 2. All errors are swallowed.
		/// </summary>
		public void CorrectCaret()
		{
			try
			{
				MarkupPointer caretPointer;
				_error = _markupServices.CreateMarkupPointer(out caretPointer);

				_caret.MoveMarkupPointerToCaret(caretPointer);

				HTMLElement scope;
				_error = caretPointer.CurrentScope(out scope);

				string str = null;
				int cchText = -1;
				MARKUP_CONTEXT_TYPE context;
				HTMLElement element = null;

				// Passing true moves the pointer itself, so a later TryRestoreForFirstCategory
				// uses the position left of the caret.
				caretPointer.Left(true, out context, out element, ref cchText, out str);

				bool scopeMoved = scope is BodyElement || scope is TableCell;
				if (scopeMoved && context == MARKUP_CONTEXT_TYPE.CONTEXT_TYPE_EnterScope)
				{
					//caret on left of arrow -> move caret to right with offset equal 2
					TryRestoreForFirstCategory(caretPointer, 2);
				}
				else if (context == MARKUP_CONTEXT_TYPE.CONTEXT_TYPE_NoScope && element != null && string.Compare(element.tagName, "hr", true) == 0)
				{
					//caret before hr tag
					Common.ReleaseComObject(element);

					//try move left one time
					caretPointer.Left(true, out context, out element, ref cchText, out str);
					if (context == MARKUP_CONTEXT_TYPE.CONTEXT_TYPE_EnterScope)
					{
						//caret on left of arrow -> move caret to right with offset equal 2
						TryRestoreForFirstCategory(caretPointer, 2);
					}
				}

				// element holds the result of the last Left call. The hr branch released the
				// earlier element before overwriting it.
				if (element != null)
					Common.ReleaseComObject(element);

				Common.ReleaseComObject(caretPointer);
				Common.ReleaseComObject(scope);
			}
			catch
			{
			}
		}

		#region IDisposable Members
		/// <summary>
		/// Only the caret is released. The document and service references are just cleared, since
		/// they came from the caller.
		/// </summary>
		public void Dispose()
		{
			Common.ReleaseComObject(_caret);
			_caret = null;
			_document = null;
			_displayServices = null;
			_markupServices = null;
		} 
		#endregion
	}
}
