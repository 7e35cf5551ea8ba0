/*
 * Exercises an XHTML editor control and its helpers: HTML-to-XHTML conversion, document loading
 * and fix-up, schema validation, keyboard shortcuts, source-view highlighting, style-sheet
 * conversion and the evaluation licence path. Licence makes one licence check the first of the
 * process through a Lazy, and most tests that build an editor read Licence.First beforehand, so
 * the editor's own check comes later. Where the editor shows a message box, a WinForms Timer
 * ticking on the same thread finds the box among the open forms and clicks a named button while
 * the call waits. Files go to new GUID-named paths under the temp folder and are deleted once the
 * assertions have passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using C1.Util.Licensing;
using C1.Win.Util.Sgml;
using C1.Win.XmlEditor;
using C1.Win.XmlEditor.Internal;
using C1.Win.XmlEditor.ToolStrips;
using C1.Win.XmlEditor.UICustomization;
using Xunit;

namespace XmlEditor.Tests
{
	/// <summary>The first licence check of the process; the editor's own check comes after it and stays silent.</summary>
	internal static class Licence
	{
		/// <summary>
		/// The result is cached, so the licence test sees the first check's values even when
		/// another test triggered it.
		/// </summary>
		private static readonly Lazy<LicenseInfo> _first = new Lazy<LicenseInfo>(
			() => ProviderInfo.Validate(typeof(C1XmlEditor), null, false));

		public static LicenseInfo First { get { return _first.Value; } }
	}

	public class XmlEditorTests
	{
		/// <summary>
		/// A valid XHTML page with a class attribute and an inline b element, reused by the
		/// validation, save and media tests.
		/// </summary>
		private const string Page =
			"<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>T</title></head>" +
			"<body><p class=\"x\">Hello <b>world</b></p></body></html>";

		[Fact]
		public void ConvertsHtmlPageToXhtml()
		{
			// Upper-case tags, an unclosed BR and an unclosed P ended by the next P; the checks
			// expect lower-case names, two sibling p elements with br in the first, and the entity
			// decoded in the title.
			string xhtml = XHTMLConverter.ConvertString("<HTML><HEAD><TITLE>Old &amp; new</TITLE></HEAD><BODY><P>one<BR>two<P>three</BODY></HTML>");
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xhtml);
			Assert.Equal("html", doc.DocumentElement.Name);
			// The unprefixed XPath paths match only elements in no namespace, so the converted
			// string must carry no default xmlns.
			Assert.Equal("Old & new", doc.SelectSingleNode("/html/head/title").InnerText);
			Assert.Equal(2, doc.SelectNodes("/html/body/p").Count);
			Assert.NotNull(doc.SelectSingleNode("/html/body/p/br"));
		}

		[Fact]
		public void LoadFixesUpMissingHeadTitleAndBody()
		{
			XmlValidator validator = new XmlValidator(null);
			validator.LoadCustomization(null);
			XmlDocument doc = new XmlDocument();
			validator.LoadXmlDocument(doc, "<html><p>text</p></html>", true, false, ConvertExtraWhitespacesMode.None);
			// local-name() is used because the fix-up may put elements in the XHTML namespace;
			// head and title exist although the input had neither.
			Assert.NotNull(doc.SelectSingleNode("//*[local-name()='head']/*[local-name()='title']"));
			Assert.Equal("text", doc.SelectSingleNode("//*[local-name()='body']/*[local-name()='p']").InnerText);
		}

		[Fact]
		public void ValidationAcceptsValidAndReportsInvalidPage()
		{
			XmlValidator validator = new XmlValidator(null);
			validator.LoadCustomization(null);
			List<ValidateError> errors;
			Assert.True(validator.Validate(Page, out errors));
			Assert.Empty(errors);
			// Swapping b for blink, an element the schema does not have, turns the result false
			// and fills errors.
			Assert.False(validator.Validate(Page.Replace("<b>world</b>", "<blink>world</blink>"), out errors));
			Assert.NotEmpty(errors);
		}

		[Fact]
		public void InsertKeysCopyAndPasteSeparately()
		{
			// The three flags are modifier keys: the first with Insert means Copy, the third with
			// Insert means Paste, both together no longer match Paste, and the third with Delete
			// means Cut.
			Assert.True(ToolStripsShortcutManager.TestKeystroke(true, false, false, Keys.Insert, CommandButton.Copy));
			Assert.True(ToolStripsShortcutManager.TestKeystroke(false, false, true, Keys.Insert, CommandButton.Paste));
			Assert.False(ToolStripsShortcutManager.TestKeystroke(true, false, true, Keys.Insert, CommandButton.Paste));
			Assert.True(ToolStripsShortcutManager.TestKeystroke(false, false, true, Keys.Delete, CommandButton.Cut));
		}

		[Fact]
		public void UnlicensedUseTakesTheEvaluationPath()
		{
			// The first check of the process reports no licence and asks to nag; a later Validate
			// call reports ShouldNag false, so only the first check nags.
			LicenseInfo first = Licence.First;
			Assert.False(first.IsValid);
			Assert.Equal(LicenseStatus.Unlicensed, first.LicenseStatus);
			Assert.True(first.ShouldNag);
			Assert.Equal(LicenseStatus.Unlicensed, ProviderInfo.ValidateDesigntime(typeof(C1XmlEditor), null).LicenseStatus);
			Assert.False(ProviderInfo.Validate(typeof(C1XmlEditor), null, false).ShouldNag);
		}

		[Fact]
		public void EditorOpensAndSavesPage()
		{
			Assert.False(Licence.First.IsValid);
			string dir = Path.Combine(Path.GetTempPath(), "xmleditor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string input = Path.Combine(dir, "page.xhtml");
			File.WriteAllText(input, Page, Encoding.UTF8);
			using (Form form = new Form())
			{
				C1XmlEditor editor = new C1XmlEditor();
				form.Controls.Add(editor);
				editor.OpenDocument(input);
				// Opening gives b an id attribute; the saved text checked below still has a bare
				// b, so that id is not written out.
				XmlElement b = (XmlElement)editor.Document.SelectSingleNode("//*[local-name()='b']");
				Assert.True(b.HasAttribute("id"));
				string output = Path.Combine(dir, "saved.xhtml");
				Assert.True(editor.SaveDocument(output));
				Assert.False(editor.IsDirty);
				string saved = File.ReadAllText(output);
				// The saved file gains the XHTML 1.0 Strict doctype and a charset=utf-8
				// declaration, though the input had neither.
				Assert.StartsWith("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\"", saved);
				Assert.Contains("<p class=\"x\">Hello <b>world</b></p>", saved);
				Assert.Contains("charset=utf-8", saved);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void HtmlPageOpenedWithTheFixAcceptedComesBackAsXhtml()
		{
			Assert.False(Licence.First.IsValid);
			string input = Path.Combine(Path.GetTempPath(), "xmleditor-" + Guid.NewGuid().ToString("N") + ".html");
			File.WriteAllText(input, "<html><head><title>Factura</title></head><body><p>Uno<br>dos</p><ul><li>a<li>b</ul></body></html>");
			using (Form form = new Form())
			using (Timer answer = new Timer { Interval = 200 })
			{
				C1XmlEditor editor = new C1XmlEditor();
				form.Controls.Add(editor);
				form.Show();
				// The question to fix the markup is answered OK.
				answer.Tick += delegate
				{
					// Each tick scans only the top-level controls of every open form for an OK
					// button and clicks the first found; the return stops after that one click.
					foreach (Form box in Application.OpenForms)
						foreach (Control button in box.Controls)
							if (button is Button && button.Text == "OK") { ((Button)button).PerformClick(); return; }
				};
				answer.Start();
				// OpenDocument waits while the fix question is open; the timer answers it on the
				// same thread, after which the document checked below is the fixed one.
				editor.OpenDocument(input);
				// The input had no xmlns but ends up in the XHTML namespace, with the unclosed br
				// and li closed properly.
				Assert.Equal("http://www.w3.org/1999/xhtml", editor.Document.DocumentElement.NamespaceURI);
				Assert.Equal("Factura", editor.Document.SelectSingleNode("//*[local-name()='title']").InnerText);
				Assert.NotNull(editor.Document.SelectSingleNode("//*[local-name()='p']/*[local-name()='br']"));
				Assert.Equal(2, editor.Document.SelectNodes("//*[local-name()='ul']/*[local-name()='li']").Count);
			}
			File.Delete(input);
		}

		[Fact]
		public void MediaCopyCancelledInTheSaveDialogLeavesTheSourceAsEntered()
		{
			string dir = Path.Combine(Path.GetTempPath(), "xmleditor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "media"));
			Directory.CreateDirectory(Path.Combine(dir, "doc"));
			File.WriteAllText(Path.Combine(dir, "media", "logo.png"), "png");
			File.WriteAllText(Path.Combine(dir, "doc", "page.xhtml"), Page, Encoding.UTF8);
			using (Form form = new Form())
			using (Timer answer = new Timer { Interval = 200 })
			{
				C1XmlEditor editor = new C1XmlEditor();
				form.Controls.Add(editor);
				editor.OpenDocument(Path.Combine(dir, "doc", "page.xhtml"));
				// The copy is accepted, then the save dialog is cancelled.
				Func<Control, Button> find = null;
				// Searches a control's whole tree depth first for a button labelled Yes or Cancel;
				// the lambda is declared null first so it can call itself.
				find = c => c is Button && (c.Text == "Yes" || c.Text == "Cancel") ? (Button)c : c.Controls.Cast<Control>().Select(find).FirstOrDefault(b => b != null);
				answer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms)
						if (find(box) != null) { find(box).PerformClick(); return; }
				};
				answer.Start();
				// The private TryGetLocalPath is called by reflection on a new image item with a
				// relative path to a file outside the document's folder.
				object local = typeof(XHTMLItemBase).GetMethod("TryGetLocalPath", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(new XHTMLImageItem(editor), new object[] { "../media/logo.png" });
				// Null shows that cancelling the save dialog leaves no local path to use.
				Assert.Null(local);
			}
			Directory.Delete(dir, true);
		}

		[Fact]
		public void SourceViewHighlightsTagsAttributesAndUnknownTags()
		{
			Assert.False(Licence.First.IsValid);
			using (C1XmlEditor editor = new C1XmlEditor())
			{
				// The source view's markup: tags, attribute names and values each in their own class;
				// a tag the schema does not know is marked invalid.
				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<html><body><p class=\"x\">Hi <blink>there</blink></p></body></html>");
				Dictionary<XmlNode, XmlNodeInfo> positions = new Dictionary<XmlNode, XmlNodeInfo>();
				// Only the returned markup is checked; the dictionary and node info are passed in
				// new.
				string source = new SourceHTMLBuilder(editor).Execute(doc, positions, null, new XmlNodeInfo());
				// The tag span wraps the attribute spans, with the angle brackets escaped as
				// entities, and the text after the tag stays plain.
				Assert.Contains("<span class=\"c1_tag\">&lt;p<span class=\"c1_attr_name\"> class</span>=<span class=\"c1_attr_value\">\"x\"</span>&gt;</span>Hi ", source);
				// An element the schema does not know gets c1_tag_inv on both its opening and
				// closing tags.
				Assert.Contains("<span class=\"c1_tag_inv\">&lt;blink&gt;</span>there<span class=\"c1_tag_inv\">&lt;/blink&gt;</span>", source);
			}
		}

		[Fact]
		public void TableFixupKeepsTheRowsAfterItsCols()
		{
			XmlValidator validator = new XmlValidator(null);
			validator.LoadCustomization(null);
			XmlDocument doc = new XmlDocument();
			validator.LoadXmlDocument(doc, "<html><head><title>T</title></head><body><table><col span=\"2\" /><col /><tr><td>a</td><td>b</td></tr></table></body></html>", true, false, ConvertExtraWhitespacesMode.None);
			Assert.Equal(2, doc.SelectNodes("//*[local-name()='td']").Count);
			// Of the two col elements only one remains after the fix-up, while both td cells in
			// the following row are kept.
			Assert.Equal(1, doc.SelectNodes("//*[local-name()='col']").Count);
		}

		[Fact]
		public void StyleSheetConversionKeepsNestedBlocks()
		{
			CustomTagSupport tags = new CustomTagSupport(null);
			tags.Load(null);
			string css = "@media print { p { color: red } } div { margin: 0 }";
			// With ToHTML, a sheet with a nested @media block comes back unchanged.
			Assert.Equal(css, tags.ConvertStyleSheet(css, CustomTagSupport.ConvertMode.ToHTML));
		}

		[Fact]
		public void EditorCanBeSetOnAnEmptyComboBox()
		{
			Assert.False(Licence.First.IsValid);
			using (C1XmlEditor editor = new C1XmlEditor())
			using (C1XmlEditorToolStripComboBox combo = new C1XmlEditorToolStripComboBox())
			{
				// The combo box has no items when the editor is assigned, and the getter returns
				// the same instance.
				combo.Editor = editor;
				Assert.Same(editor, combo.Editor);
			}
		}

		[Fact]
		public void NextElementWalkEndsAtATextLastNode()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<p><b>x</b>tail</p>");
			XmlNode b = doc.DocumentElement.FirstChild, tail = b.NextSibling;
			XmlNode next = b;
			// The walk runs on a background thread so that, if it never ended, Join's 5 s limit
			// would fail the test and the process could still exit.
			System.Threading.Thread walk = new System.Threading.Thread(delegate() { next = XmlNodeHelper.GetNextXmlNode(b, tail, false, true); });
			walk.IsBackground = true;
			walk.Start();
			Assert.True(walk.Join(5000));
			// Starting at b with tail as the last node, the walk returns the text node tail
			// itself.
			Assert.Same(tail, next);
		}
	}
}
