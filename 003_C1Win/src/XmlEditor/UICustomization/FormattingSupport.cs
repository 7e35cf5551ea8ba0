/*
 * Lets a formatting dialog read and change the character formatting of the editor's current
 * selection, and then applies the changes as one undoable transaction. Show captures the selection
 * and clears two caches, binds the dialog to this object, and calls ApplyChanges only if the
 * dialog is accepted. Property getters read the selection's original state once per key and cache
 * it in _oldValues. Setters record a StyleItem in _newValues only when the new value differs from
 * that original. ApplyChanges then turns each pending item into a tag or style call on the
 * captured range.
 */
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	/// The <see cref="C1.Win.XmlEditor.UICustomization.FormattingSupport"/> class contains functions related to formatting support.
	/// </summary>
	public class FormattingSupport
	{
		/// <summary>
		/// _oldValues holds the selection's state as first read, per key; _newValues holds pending
		/// StyleItem changes under the same keys.
		/// </summary>
		private C1XmlEditor	_editor;
		private C1TextRange		_selectedRange;
		private Hashtable		_oldValues;
		private Hashtable		_newValues;

		internal FormattingSupport(C1XmlEditor editor)
		{
			_editor = editor;
			_newValues = new Hashtable();
			_oldValues = new Hashtable();
		}

		/// <summary>
		/// Runs the formatting dialog.
		/// </summary>
		internal void Show()
		{
			// A custom dialog takes precedence over the standard one, and the built-in
			// FormattingForm is used when neither is set.
			IFormattingDialog dialog = _editor.CustomDialogs.FormattingDialog ?? _editor.StandardDialogs.FormattingDialog;
			if (dialog == null)
			{
				dialog = new C1.Win.XmlEditor.Internal.FormattingForm();
			}
			if (_editor != null && dialog != null)
			{
				// The range is captured once, so every getter, setter and ApplyChanges during this
				// session works on the selection as it was when the dialog opened.
				_selectedRange = _editor.GetSelectionRanges();

				// Both caches are cleared so that values from an earlier session are not reused
				// against the new selection.
				_oldValues.Clear();
				_newValues.Clear();
				dialog.BindData(this);
				if (dialog.Show(_editor))
				{
					ApplyChanges();
				}
				C1.Win.XmlEditor.Internal.Common.UnbindControl(dialog as System.Windows.Forms.Control, this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicate that the selected text is bold.
		/// </summary>
		public bool Bold
		{
			// Bold is modelled as the presence of a strong element rather than a CSS property, so
			// it goes through the tag path.
			get { return (bool)GetTagStateValue("strong"); }
			set { SetStyleState("strong", value); }
		}

		/// <summary>
		/// Gets or sets a value indicate that the selected text is italic.
		/// </summary>
		public bool Italic
		{
			get { return (bool)GetTagStateValue("em"); }
			set { SetStyleState("em", value); }
		}

		/// <summary>
		/// Gets or sets a value indicate that the selected text is underlined.
		/// </summary>
		public bool Underline
		{
			// The cache key here is "text-decoration:underline", and the value is a bool telling
			// whether that exact value is applied.
			get { return (bool)GetDecoratedStateValue("text-decoration", "underline"); }
			set { SetDecoratedState("text-decoration", "underline", value, C1StyleType.Character); }
		}

		/// <summary>
		/// Gets or sets a value indicate that the selected text is overlined.
		/// </summary>
		public bool Overline
		{
			get { return (bool)GetDecoratedStateValue("text-decoration", "overline"); }
			set { SetDecoratedState("text-decoration", "overline", value, C1StyleType.Character); }
		}

		/// <summary>
		/// Gets or sets a value indicate that the selected text has strikeout.
		/// </summary>
		public bool Strikeout
		{
			get { return (bool)GetDecoratedStateValue("text-decoration", "line-through"); }
			set { SetDecoratedState("text-decoration", "line-through", value, C1StyleType.Character); }
		}

		/// <summary>
		/// Gets or sets a value indicate that the selected text is hidden.
		/// </summary>
		public bool Hidden
		{
			get { return (bool)GetDecoratedStateValue("display", "none"); }
			set { SetDecoratedState("display", "none", value, C1StyleType.Character); }
		}

		/// <summary>
		/// Gets or sets the font name for the selected text.
		/// </summary>
		public string FontName
		{
			// No style value is given, so the key is just "font-family" and the cached value is
			// the raw style string.
			get { return (string)GetDecoratedStateValue("font-family", null); }
			set { SetDecoratedState("font-family", null, value, C1StyleType.Character); }
		}

		/// <summary>
		/// Gets or sets the font size for the selected text.
		/// </summary>
		public string FontSize
		{
			get
			{
				// A bare number gets a point unit, so "12" is returned as "12pt", while "12pt" or
				// "1em" fail the parse and are returned unchanged.
				string retVal = (string)GetDecoratedStateValue("font-size", null);
				double temp;
				if (!string.IsNullOrEmpty(retVal)
					&& double.TryParse(retVal, out temp))
				{
					return retVal + "pt";
				}
				return retVal;
			}
			set
			{
				// The same rule applies on write: "10.5" is stored as "10.5pt", and empty or
				// already-suffixed values pass through.
				string fontSize = value;
				double temp;
				if (!string.IsNullOrEmpty(fontSize)
					&& double.TryParse(fontSize, out temp))
				{
					fontSize = fontSize + "pt";
				}
				SetDecoratedState("font-size", null, fontSize, C1StyleType.Character);
			}
		}

		/// <summary>
		/// Gets or sets the fore color for the selected text.
		/// </summary>
		public Color ForeColor
		{
			get { return C1.Win.Util.ValuesConverter.ToColor((string)GetDecoratedStateValue("color", null)); }
			set { SetDecoratedState("color", null, C1.Win.Util.ValuesConverter.ToCSSString(value), C1StyleType.Character); }
		}

		/// <summary>
		/// Applies all specified changes.
		/// </summary>
		public void ApplyChanges()
		{
			// With nothing pending, no transaction is opened, so an unchanged dialog leaves no
			// undo entry.
			if (_newValues.Values.Count == 0)
			{
				return;
			}
			_editor.BeginTransaction("Apply formatting");
			try
			{
				foreach (StyleItem styleItem in _newValues.Values)
				{
					if (styleItem.TagName != null)
					{
						// For tag items, Value is always a bool: true wraps the range in the tag,
						// and false strips it.
						if ((bool)styleItem.Value)
						{
							_selectedRange.ApplyTag(styleItem.TagName);
						}
						else
						{
							_selectedRange.RemoveTag(styleItem.TagName);
						}
					}
					else if (styleItem.StyleName != null)
					{
						// A null, false or empty value means the property was cleared, so the
						// style is removed from the range.
						if ((styleItem.Value == null)
							|| (styleItem.Value is bool && !(bool)styleItem.Value)
							|| (styleItem.Value is string && string.IsNullOrEmpty((string)styleItem.Value)))
						{
							_selectedRange.RemoveStyle(styleItem.StyleName, styleItem.StyleValue);
						}
						else if (styleItem.Value is bool)
						{
							// A true bool applies the item's fixed StyleValue; for example,
							// Underline set to true applies text-decoration with the value
							// underline.
							_selectedRange.ApplyStyle(styleItem.StyleName, styleItem.StyleValue, styleItem.StyleType);
						}
						else if (styleItem.Value is string)
						{
							// A string value, such as a font name or a colour, is applied as the
							// style's value.
							_selectedRange.ApplyStyle(styleItem.StyleName, (string)styleItem.Value, styleItem.StyleType);
						}
					}
				}
				_editor.CommitTransaction();
			}
			catch
			{
				// Every change in this loop is rolled back together, and the exception still
				// reaches the caller.
				_editor.RollbackTransaction();
				throw;
			}
		}

		/// <summary>
		/// A pending change: TagName is set for tag toggles, and StyleName with an optional
		/// StyleValue is set for CSS properties.
		/// </summary>
		private class StyleItem
		{
			public string TagName;
			public string StyleName;
			public string StyleValue;
			public C1StyleType StyleType = C1StyleType.Any;
			public object Value;

			public StyleItem(string tagName, string styleName, string styleValue, C1StyleType styleType, object value)
			{
				this.TagName = tagName;
				this.StyleName = styleName;
				this.StyleValue = styleValue;
				this.StyleType = styleType;
				this.Value = value;
			}
		}

		private object GetTagStateValue(string tagName)
		{
			return GetTagStateValue(tagName, null, true);
		}

		private object GetDecoratedStateValue(string styleName, string styleValue)
		{
			return GetTagStateValue(styleName, styleValue, false);
		}

		private object GetTagStateValue(string name, string styleValue, bool isTag)
		{
			// A pending change takes precedence over the cached original, so the dialog sees its
			// own edits while they are still unapplied.
			string key = name + (styleValue != null ? ":" + styleValue : "");
			if (_newValues.ContainsKey(key))
			{
				return ((StyleItem)_newValues[key]).Value;
			}
			else
			{
				if (isTag)
				{
					return GetTagValue(name);
				}
				return GetValue(null, name, styleValue);
			}
		}

		private void SetStyleState(string tagName, bool state)
		{
			// Comparing against the cached original means that toggling a value back to where it
			// started drops the pending change instead of reapplying it.
			if ((bool)GetTagValue(tagName) != state)
			{
				_newValues[tagName] = new StyleItem(tagName, null, null, C1StyleType.Any, state);
			}
			else
			{
				_newValues.Remove(tagName);
			}
		}

		private void SetDecoratedState(string styleName, string styleValue, object value, C1StyleType styleType)
		{
			string key = styleName + (styleValue != null ? ":" + styleValue : "");
			if (!_oldValues.ContainsKey(key))
			{
				_oldValues[key] = _selectedRange.GetStyleValue(styleName);
			}
			// As with tags, a value equal to the selection's original removes any pending item, so
			// only real differences reach ApplyChanges.
			if (!object.Equals(GetValue(null, styleName, styleValue), value))
			{
				if (_newValues.ContainsKey(key))
				{
					((StyleItem)_newValues[key]).Value = value;
				}
				else
				{
					_newValues[key] = new StyleItem(null, styleName, styleValue, styleType, value);
				}
			}
			else
			{
				_newValues.Remove(key);
			}
		}

		private object GetTagValue(string tagName)
		{
			return GetValue(tagName, null, null);
		}

		/// <summary>
		/// Reads the selection's state once per key and caches it, so later reads stay stable even
		/// while pending values change.
		/// </summary>
		private object GetValue(string tagName, string styleName, string styleValue)
		{
			string key = null;
			if (tagName != null)
			{
				key = tagName;
			}
			else
			{
				key = styleName + (styleValue != null ? ":" + styleValue : "");
			}
			if (!_oldValues.ContainsKey(key))
			{
				if (tagName != null)
				{
					_oldValues[key] = _selectedRange.IsTagApplied(tagName);
				}
				else if (styleValue == null)
				{
					_oldValues[key] = _selectedRange.GetStyleValue(styleName);
				}
				else
				{
					// For example, with styleValue "underline", the result is true only if
					// text-decoration is applied and its value equals "underline", ignoring case.
					_oldValues[key] = (_selectedRange.IsStyleApplied(styleName) && string.Compare(_selectedRange.GetStyleValue(styleName), styleValue, true) == 0);
				}
			}
			return _oldValues[key];
		}
	}
}
