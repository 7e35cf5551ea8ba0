/*
 * Holds shared fixed strings: a DOCTYPE format, namespace identifiers and prefixes, id names and
 * prefixes, customization element and attribute names, highlighting CSS classes and styles, a
 * class identifier, data format names and CSS style property names. Apart from the DataFormats
 * values these are static fields rather than constants, so they are read at run time and can be
 * reassigned. HTMLStyleAttributes alone does work: its static constructor fills each property
 * field with the hyphenated CSS name, then records a hyphen-free form of each in Names and maps
 * the hyphenated name to it in NamesByHTMLName.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace C1.Win.XmlEditor.Internal
{
    #region Const

    /// <summary>
    /// A container only; each nested class groups strings for one purpose, and none of them holds
    /// instance state.
    /// </summary>
    internal class Const
    {
        internal class DTD
        {
            /// <summary>
            /// string.Format pattern: {0} receives the system identifier, written inside single
            /// quotes, with the root element name fixed to html.
            /// </summary>
            public static string CustomDTD = "<!DOCTYPE html SYSTEM '{0}'>";
        }

        internal class Namespaces
        {
            /// <summary>
            /// The standard XHTML namespace identifier.
            /// </summary>
            public static string XHTML = "http://www.w3.org/1999/xhtml";
            /// <summary>
            /// A namespace identifier of its own; namespace identifiers name a namespace and are
            /// not fetched.
            /// </summary>
            public static string C1 = "http://www.xmleditor.example";
            /// <summary>
            /// The namespace that the XML Namespaces standard reserves for xmlns declaration
            /// attributes.
            /// </summary>
            public static string XMLNS = "http://www.w3.org/2000/xmlns/";
            /// <summary>
            /// The same prefix that CustomTags.XMLNSC1 declares.
            /// </summary>
            public static string C1Prefix = "c1";
            public static string WordPrefixV = "v";
        }

        /// <summary>
        /// The prefixes end with a hyphen, so a suffix is appended with no separator.
        /// </summary>
        internal class IDs
        {
            /// <summary>
            /// The plain attribute name id.
            /// </summary>
            public static string ID = "id";
            public static string PrefixTempID = "c1-id-";
            /// <summary>
            /// Complete ids rather than prefixes, in the same c1- form.
            /// </summary>
            public static string RuntimeStyleID = "c1-runtime-style";
            public static string CustomSelectionStyleID = "c1-custom-selection-style";
            public static string TransactionID = "c1-transaction-";
            /// <summary>
            /// Starts with a hyphen, so "c1-transaction-" + "5" + "-redo" gives
            /// "c1-transaction-5-redo".
            /// </summary>
            public static string TransactionRedoPostfix = "-redo";
            /// <summary>
            /// Enclosed in percent signs rather than {0}, so string.Format leaves it untouched.
            /// </summary>
            public static string TransactionTitleWildSpace = "%TransactionTitle%";
        }

        /// <summary>
        /// Mixes plain customization markup names with names in the c1- form.
        /// </summary>
        internal class CustomTags
        {
            public static string TempParentElement = "c1-custom-parent";

            /// <summary>
            /// Attribute and AttributeAttr below hold the same text, attribute, in two roles: one
            /// as an element name and one as an attribute name.
            /// </summary>
            public static string RootTag = "customization";
            public static string Elements = "elements";
            public static string Attributes = "attributes";
            public static string Attribute = "attribute";
            public static string BlockTag = "block";
            public static string ContainerTag = "container";
            public static string InlineTag = "inline";
            public static string ElementTag = "element";
            public static string AttributeAttr = "attribute";
            public static string NameAttr = "name";
            public static string ValueAttr = "value";
            /// <summary>
            /// Ids ending in -styles, in the same c1- form as the IDs group.
            /// </summary>
            public static string CustomStyleTagID = "c1-custom-styles";
            public static string ImportStyleTagID = "c1-import-styles";
            /// <summary>
            /// Attribute names in the c1- form; C1TagReplace extends C1Tag with -replace.
            /// </summary>
            public static string C1Tag = "c1-tag";
            public static string C1TagReplace = "c1-tag-replace";
            public static string C1Href = "c1-href";
            public static string C1Type = "c1-type";
            /// <summary>
            /// Qualified name of a namespace declaration that binds the prefix c1, matching
            /// Namespaces.C1Prefix.
            /// </summary>
            public static string XMLNSC1 = "xmlns:c1";
        }

        internal class MSHTMLSpecialActions
        {
            /// <summary>
            /// A single marker name in the same c1- form.
            /// </summary>
            public static string Action = "c1-special-operation";
        }

        /// <summary>
        /// Each class name has a style of the same order below; each invalid variant is red, while
        /// the valid variants use other colours.
        /// </summary>
        internal class SourceHighlightingSchema
        {
            /// <summary>
            /// Class names use underscores where the other groups use hyphens.
            /// </summary>
            public static string ValidTagClass = "c1_tag";
            public static string InvalidTagClass = "c1_tag_inv";
            public static string ValidAttrNameClass = "c1_attr_name";
            public static string InvalidAttrNameClass = "c1_attr_name_inv";
            public static string ValidAttrValueClass = "c1_attr_value";
            public static string InvalidAttrValueClass = "c1_attr_value_inv";
            public static string CommentClass = "c1_comment";

            /// <summary>
            /// Each style is a brace-enclosed declaration block with no selector, so it forms a
            /// full CSS rule only once a selector is put in front; ValidAttrNameStyle and
            /// CommentStyle share green.
            /// </summary>
            public static string ValidTagStyle = "{color:blue}";
            public static string InvalidTagStyle = "{color:red}";
            public static string ValidAttrNameStyle = "{color:green}";
            public static string InvalidAttrNameStyle = "{color:red}";
            public static string ValidAttrValueStyle = "{color:#990000}";
            public static string InvalidAttrValueStyle = "{color:red}";
            public static string CommentStyle = "{color:green}";

            /// <summary>
            /// A complete style sheet: body text in Courier New with a monospace fallback, and
            /// paragraphs with no top or bottom margin, so consecutive p elements sit with no gap.
            /// </summary>
            public static string TextStyle = "body {font-family:Courier New, monospace;} p {margin-top:0; margin-bottom:0}";
        }

        internal class CLSID
        {
            /// <summary>
            /// Class identifier in the clsid: form taken by the classid attribute of an HTML object
            /// element.
            /// </summary>
            public static string FlashPlayer = "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000";
        }

		internal class DataFormats
		{
			/// <summary>
			/// Declared const, unlike the rest, so these values are compile-time constants, usable
			/// in switch cases and attribute arguments, and copied into the code that uses them.
			/// </summary>
			public const string D2HML = "C1 D2HML";
			public const string D2HMLText = "C1 D2HML Text";
		}

        /// <summary>
        /// Filled by the static constructor, which the runtime runs before the first access to any
        /// member, so Names and NamesByHTMLName are complete whenever they are read.
        /// </summary>
        internal static class HTMLStyleAttributes
        {
            /// <summary>
            /// Hyphen-free names in RegName call order; adding does not check for duplicates.
            /// </summary>
            public static List<string> Names = new List<string>();

            /// <summary>
            /// Keys are hyphenated CSS names and values their hyphen-free forms; an unregistered
            /// key returns null, and values come back as object and need a cast.
            /// </summary>
            public static Hashtable NamesByHTMLName = new Hashtable();

            /// <summary>
            /// Each field receives its hyphenated CSS property name in the static constructor, not
            /// in an initializer.
            /// </summary>
            public static string Background;
            public static string BackgroundAttachment;
            public static string BackgroundColor;
            public static string BackgroundImage;
            public static string BackgroundPosition;
            public static string BackgroundPositionX;
            public static string BackgroundPositionY;
            public static string BackgroundRepeat;
            public static string Behavior;
            public static string Border;
            public static string BorderBottom;
            public static string BorderBottomColor;
            public static string BorderBottomStyle;
            public static string BorderBottomWidth;
            public static string BorderCollapse;
            public static string BorderColor;
            public static string BorderLeft;
            public static string BorderLeftColor;
            public static string BorderLeftStyle;
            public static string BorderLeftWidth;
            public static string BorderRight;
            public static string BorderRightColor;
            public static string BorderRightStyle;
            public static string BorderRightWidth;
            public static string BorderStyle;
            public static string BorderTop;
            public static string BorderTopColor;
            public static string BorderTopStyle;
            public static string BorderTopWidth;
            public static string BorderWidth;
            public static string Bottom;
            public static string Clear;
            public static string Clip;
            public static string Color;
            public static string Cursor;
            public static string Direction;
            public static string Display;
            public static string Filter;
            public static string Font;
            public static string FontFamily;
            public static string FontSize;
            public static string FontStyle;
            public static string FontVariant;
            public static string FontWeight;
            public static string Height;
            public static string LayoutFlow;
            public static string LayoutGrid;
            public static string LayoutGridChar;
            public static string LayoutGridLine;
            public static string LayoutGridMode;
            public static string LayoutGridType;
            public static string Left;
            public static string LetterSpacing;
            public static string LineBreak;
            public static string LineHeight;
            public static string ListStyle;
            public static string ListStylePosition;
            public static string ListStyleImage;
            public static string ListStyleType;
            public static string Margin;
            public static string MarginBottom;
            public static string MarginLeft;
            public static string MarginRight;
            public static string MarginTop;
            public static string MaxHeight;
            public static string MaxWidth;
            public static string MinHeight;
            public static string MinWidth;
            public static string Overflow;
            public static string OverflowX;
            public static string OverflowY;
            public static string Padding;
            public static string PaddingBottom;
            public static string PaddingLeft;
            public static string PaddingRight;
            public static string PaddingTop;
            public static string PageBreakAfter;
            public static string PageBreakBefore;
            public static string Position;
            public static string Right;
            public static string Float;
            public static string TextAlign;
            public static string TextAlignLast;
            public static string TextAutospace;
            public static string TextDecoration;
            public static string TextIndent;
            public static string TextJustify;
            public static string TextKashidaSpace;
            public static string TextOverflow;
            public static string TextTransform;
            public static string TextUnderlinePosition;
            public static string Top;
            public static string UnicodeBidi;
            public static string VerticalAlign;
            public static string Visibility;
            public static string WhiteSpace;
            public static string Width;
            public static string WordBreak;
            public static string WordSpacing;
            public static string WordWrap;
            public static string WritingMode;
            public static string ZIndex;
            public static string Zoom;
            
            private static void RegName(string name)
            {
                // Removing every hyphen gives the registered form: border-bottom-color becomes
                // borderbottomcolor, while color stays color.
                string str = name.Replace("-", "");
                Names.Add(str);
                // Assigning through the indexer overwrites a repeated key, whereas Names would
                // gain a second entry.
                NamesByHTMLName[name] = str;
            }

            /// <summary>
            /// Fields are assigned first and registered afterwards, because RegName reads their
            /// values; registering earlier would pass null to Replace and throw.
            /// </summary>
            static HTMLStyleAttributes()
            {
                Background = "background";
                BackgroundAttachment = "background-attachment";
                BackgroundColor = "background-color";
                BackgroundImage = "background-image";
                BackgroundPosition = "background-position";
                BackgroundPositionX = "background-position-x";
                BackgroundPositionY = "background-position-y";
                BackgroundRepeat = "background-repeat";
                Behavior = "behavior";
                Border = "border";
                BorderBottom = "border-bottom";
                BorderBottomColor = "border-bottom-color";
                BorderBottomStyle = "border-bottom-style";
                BorderBottomWidth = "border-bottom-width";
                BorderCollapse = "border-collapse";
                BorderColor = "border-color";
                BorderLeft = "border-left";
                BorderLeftColor = "border-left-color";
                BorderLeftStyle = "border-left-style";
                BorderLeftWidth = "border-left-width";
                BorderRight = "border-right";
                BorderRightColor = "border-right-color";
                BorderRightStyle = "border-right-style";
                BorderRightWidth = "border-right-width";
                BorderStyle = "border-style";
                BorderTop = "border-top";
                BorderTopColor = "border-top-color";
                BorderTopStyle = "border-top-style";
                BorderTopWidth = "border-top-width";
                BorderWidth = "border-width";
                Bottom = "bottom";
                Clear = "clear";
                Clip = "clip";
                Color = "color";
                Cursor = "cursor";
                Direction = "direction";
                Display = "display";
                Filter = "filter";
                Font = "font";
                FontFamily = "font-family";
                FontSize = "font-size";
                FontStyle = "font-style";
                FontVariant = "font-variant";
                FontWeight = "font-weight";
                Height = "height";
                LayoutFlow = "layout-flow";
                LayoutGrid = "layout-grid";
                LayoutGridChar = "layout-grid-char";
                LayoutGridLine = "layout-grid-line";
                LayoutGridMode = "layout-grid-mode";
                LayoutGridType = "layout-grid-type";
                Left = "left";
                LetterSpacing = "letter-spacing";
                LineBreak = "line-break";
                LineHeight = "line-height";
                ListStyle = "list-style";
                ListStylePosition = "list-style-position";
                ListStyleImage = "list-style-image";
                ListStyleType = "list-style-type";
                Margin = "margin";
                MarginBottom = "margin-bottom";
                MarginLeft = "margin-left";
                MarginRight = "margin-right";
                MarginTop = "margin-top";
                MaxHeight = "max-height";
                MaxWidth = "max-width";
                MinHeight = "min-height";
                MinWidth = "min-width";
                Overflow = "overflow";
                OverflowX = "overflow-x";
                OverflowY = "overflow-y";
                Padding = "padding";
                PaddingBottom = "padding-bottom";
                PaddingLeft = "padding-left";
                PaddingRight = "padding-right";
                PaddingTop = "padding-top";
                PageBreakAfter = "page-break-after";
                PageBreakBefore = "page-break-before";
                Position = "position";
                Right = "right";
                Float = "float";
                TextAlign = "text-align";
                TextAlignLast = "text-align-last";
                TextAutospace = "text-autospace";
                TextDecoration = "text-decoration";
                TextIndent = "text-indent";
                TextJustify = "text-justify";
                TextKashidaSpace = "text-kashida-space";
                TextOverflow = "text-overflow";
                TextTransform = "text-transform";
                TextUnderlinePosition = "text-underline-position";
                Top = "top";
                UnicodeBidi = "unicode-bidi";
                VerticalAlign = "vertical-align";
                Visibility = "visibility";
                WhiteSpace = "white-space";
                Width = "width";
                WordBreak = "word-break";
                WordSpacing = "word-spacing";
                WordWrap = "word-wrap";
                WritingMode = "writing-mode";
                ZIndex = "z-index";
                Zoom = "zoom";

                // Registration copies the current field values, so a field reassigned later does
                // not change Names or NamesByHTMLName.
                RegName(Background);
                RegName(BackgroundAttachment);
                RegName(BackgroundColor);
                RegName(BackgroundImage);
                RegName(BackgroundPosition);
                RegName(BackgroundPositionX);
                RegName(BackgroundPositionY);
                RegName(BackgroundRepeat);
                RegName(Behavior);
                RegName(Border);
                RegName(BorderBottom);
                RegName(BorderBottomColor);
                RegName(BorderBottomStyle);
                RegName(BorderBottomWidth);
                RegName(BorderCollapse);
                RegName(BorderColor);
                RegName(BorderLeft);
                RegName(BorderLeftColor);
                RegName(BorderLeftStyle);
                RegName(BorderLeftWidth);
                RegName(BorderRight);
                RegName(BorderRightColor);
                RegName(BorderRightStyle);
                RegName(BorderRightWidth);
                RegName(BorderStyle);
                RegName(BorderTop);
                RegName(BorderTopColor);
                RegName(BorderTopStyle);
                RegName(BorderTopWidth);
                RegName(BorderWidth);
                RegName(Bottom);
                RegName(Clear);
                RegName(Clip);
                RegName(Color);
                RegName(Cursor);
                RegName(Direction);
                RegName(Display);
                RegName(Filter);
                RegName(Font);
                RegName(FontFamily);
                RegName(FontSize);
                RegName(FontStyle);
                RegName(FontVariant);
                RegName(FontWeight);
                RegName(Height);
                RegName(LayoutFlow);
                RegName(LayoutGrid);
                RegName(LayoutGridChar);
                RegName(LayoutGridLine);
                RegName(LayoutGridMode);
                RegName(LayoutGridType);
                RegName(Left);
                RegName(LetterSpacing);
                RegName(LineBreak);
                RegName(LineHeight);
                RegName(ListStyle);
                RegName(ListStylePosition);
                RegName(ListStyleImage);
                RegName(ListStyleType);
                RegName(Margin);
                RegName(MarginBottom);
                RegName(MarginLeft);
                RegName(MarginRight);
                RegName(MarginTop);
                RegName(MaxHeight);
                RegName(MaxWidth);
                RegName(MinHeight);
                RegName(MinWidth);
                RegName(Overflow);
                RegName(OverflowX);
                RegName(OverflowY);
                RegName(Padding);
                RegName(PaddingBottom);
                RegName(PaddingLeft);
                RegName(PaddingRight);
                RegName(PaddingTop);
                RegName(PageBreakAfter);
                RegName(PageBreakBefore);
                RegName(Position);
                RegName(Right);
                RegName(Float);
                RegName(TextAlign);
                RegName(TextAlignLast);
                RegName(TextAutospace);
                RegName(TextDecoration);
                RegName(TextIndent);
                RegName(TextJustify);
                RegName(TextKashidaSpace);
                RegName(TextOverflow);
                RegName(TextTransform);
                RegName(TextUnderlinePosition);
                RegName(Top);
                RegName(UnicodeBidi);
                RegName(VerticalAlign);
                RegName(Visibility);
                RegName(WhiteSpace);
                RegName(Width);
                RegName(WordBreak);
                RegName(WordSpacing);
                RegName(WordWrap);
                RegName(WritingMode);
                RegName(ZIndex);
                RegName(Zoom);
            }
        }
    }

    #endregion
}
