/*
 * Keeps an XmlDocument in step with the HTML being edited in a browser control, working through
 * the MSHTML COM interfaces. A full pass gives every body element a new ID and binds the HTML body
 * to the XML body. An incremental pass handles either a single attribute change or a change
 * bounded by two markup pointers. For a bounded change it clamps the pointers into the body and
 * builds one SyncElement per edge. It may first rewrite the HTML range into valid markup and
 * recompute once. It then deletes the XML nodes between the edges and rebuilds them by walking
 * HTML siblings from one edge toward the other. Failed checks throw SyncException.
 */
using C1.Win.XmlEditor.Internal.HTML;
using System;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.XmlEditor.Internal
{
  /// <summary>
  /// Synchronizes the XML document with specified Web browser.
  /// </summary>
  internal class HTMLSynchronizer
  {
    #region Fields
    /// <summary>
    /// Supplies the XML validator, the element classification queries and the project, media and
    /// document paths used while correcting and mapping elements.
    /// </summary>
    private C1XmlEditor _editor;
    /// <summary>
    /// Assigned only by the incremental Synchronize, and read by CorrectHTMLRangeElements,
    /// CorrectElementId, IsUniqueNameValue and RestorePosition, so those helpers depend on that
    /// method having run first.
    /// </summary>
    private C1WebBrowserBase _browser;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public HTMLSynchronizer(C1XmlEditor editor)
    {
      _editor = editor;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Synchronizes the XML document with specified browser.
    /// </summary>
    /// <param name="browser">The browser.</param>
    /// <param name="xmlDocument">The XML document.</param>
    public void Synchronize(C1WebBrowserBase browser, XmlDocument xmlDocument)
    {
      IHTMLDocument2 htmlDocument = browser.Document;
      IHTMLElement htmlBody = htmlDocument.body;
      if (htmlBody == null)
      {
        return;
      }

      // Every element under body gets a fresh ID from XmlNodeHelper, even when it already has one,
      // before the body is bound to the XML body below.
      IHTMLElementCollection coll = htmlBody.all as IHTMLElementCollection;
      foreach (IHTMLElement elem in coll)
      {
        elem.id = XmlNodeHelper.GetNextID();
        Common.ReleaseComObject(elem);
      }
      Common.ReleaseComObject(coll);

      XmlNodeList xmlURLPaths = xmlDocument.GetElementsByTagName("body");
      // The XML must hold exactly one body element; otherwise Assert throws SyncException.
      Assert(xmlURLPaths.Count == 1);
      if (xmlURLPaths.Count != 1)
      {
        return;
      }

      // Maps the whole HTML body onto the XML body, resolving relative references against the
      // document URL converted to a local path.
      _editor.XMLValidator.SetHTMLElementToXmlNode(htmlBody, xmlURLPaths[0], Common.ConvertUriToPath(htmlDocument.url, false));
      Common.ReleaseComObject(htmlBody);
    }

    /// <summary>
    /// Synchronizes the XML document with specified NotifyChangeEventArgs object and specified Web browser.
    /// </summary>
    /// <param name="browser">The browser.</param>
    /// <param name="xmlDocument">The XML document.</param>
    /// <param name="args">NotifyChangeEventArgs object contains information about changes in HTML document.</param>
    /// <param name="isCorrected">True if HTML document was corrected.</param>
    /// <exception cref="SyncException"></exception>
    public void Synchronize(C1WebBrowserBase browser, XmlDocument xmlDocument, NotifyChangeEventArgs args, out bool isCorrected)
    {
      // Stored so the element-correction helpers can query the same document by ID and name.
      _browser = browser;
      IHTMLDocument2 htmlDocument = browser.Document;

      isCorrected = false;
      // A notification that carries an element describes an attribute change, which is copied
      // directly without any range synchronization.
      if (args.HTMLElement != null)
      {
        SyncAttribute(htmlDocument, xmlDocument, args);
        return;
      }

      SyncElement syncElement1 = null;
      SyncElement syncElement2 = null;

      // With syncTries = 1 the loop runs at most twice. The first pass may rewrite the HTML range.
      // If it did, the second pass rebuilds both edges against the changed markup. If it did not,
      // the loop breaks after one pass.
      const int syncTries = 1;
      for (int tryNum = 0; tryNum <= syncTries; tryNum++)
      {
        // Clamped on every pass because pasting corrected HTML in the first pass can leave the
        // pointers outside the body content.
        UpdatePointersBody(browser.Document, args);

        syncElement1 = GetSyncElement(browser, xmlDocument, args.Pointer1, true);
        syncElement2 = GetSyncElement(browser, xmlDocument, args.Pointer2, false);
        
        // Normalize adjusts both edges together and resolves their XML anchors; a false result
        // ends synchronization with SyncException.
        bool isNormalized = syncElement1.Normalize(syncElement2);
        Assert(isNormalized);
        if (!isNormalized)
        {
          throw new SyncException();
        }

        if (tryNum == 0)
        {
          // HTML is corrected only when the notification allows changing the document; isCorrected
          // is set only in the first pass.
          bool canChange = args.CanChangeHTMLDocument ? CorrectHTMLRange(htmlDocument, args, syncElement1, syncElement2) : false;
          isCorrected = canChange;
          // Runs whether or not anything was replaced, so elements inside the pointer range get
          // their browser event handlers attached.
          RestorePosition(htmlDocument, args);
          if (!isCorrected)
          {
            break;
          }
        }
      }

      if (isCorrected)
      {
        // Only after HTML was replaced, since the paste may have moved the caret.
        args.Caret.CorrectCaret();
      }

      // First removes the stale XML between the two edges, then rebuilds it from HTML; Dispose
      // releases the COM references each edge holds.
      SyncBeforeSynchronizing(syncElement1, syncElement2);
      syncElement1.Synchronize(syncElement2, args.CanChangeHTMLDocument);
      syncElement1.Dispose();
      syncElement2.Dispose();
    }

    private void SyncAttribute(IHTMLDocument2 htmlDocument, XmlDocument xmlDocument, NotifyChangeEventArgs args)
    {
      if (args.HTMLElement == null)
      {
        return;
      }

      // Tag names from MSHTML are compared in lower case throughout this class.
      string tag = args.HTMLElement.tagName.ToLower();
      if (!string.IsNullOrEmpty(args.PropertyName) && args.PropertyName.ToLower() == "id" && tag != "html" && tag != "head" && tag != "body")
      {
        return;//if changed element id, we should wait for new HTMLNotify, which comes after.
      }

      // Keeps an image's width and height attributes from being duplicated by inline style before
      // they are copied to XML.
      if (tag == "img")
      {
        CorrectImageStyle(args.HTMLElement);
      }

      XmlElement xmlElement = null;
      // If the element has no XML counterpart, xmlElement stays null and the change is not
      // recorded.
      Common.TryGetXmlElement(xmlDocument, out xmlElement, args.HTMLElement, false);
      if (xmlElement != null)
      {
        // The changed property name is passed so the copy can concentrate on that attribute.
        Common.CopyAttributesFromHTMLtoXml(args.HTMLElement, xmlElement, Common.ConvertUriToPath(htmlDocument.url, false), args.PropertyName);
      }
    }

    /// <summary>
    /// Clamps both change pointers into the body content. A pointer left of the position just after
    /// the opening body tag moves there, and one right of the position just before the closing tag
    /// moves there. If the document has no body or no pointer can be created, nothing changes.
    /// </summary>
    private void UpdatePointersBody(IHTMLDocument2 htmlDocument, NotifyChangeEventArgs args)
    {
      IHTMLElement body = htmlDocument.body;
      if (body == null)
      {
        return;
      }

      IMarkupServices markupServices = htmlDocument as IMarkupServices;
      IMarkupPointer bodyStartPointer;
      markupServices.CreateMarkupPointer(out bodyStartPointer);
      if (bodyStartPointer == null)
      {
        return;
      }

      // ELEM_ADJ_AfterBegin puts the pointer just inside the opening body tag, the leftmost
      // position a change may start at.
      bodyStartPointer.MoveAdjacentToElement(body, ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin);
      bool atLeft;
      args.Pointer1.IsLeftOf(bodyStartPointer, out atLeft);
      if (atLeft)
      {
        args.Pointer1.MoveToPointer(bodyStartPointer);
      }

      args.Pointer2.IsLeftOf(bodyStartPointer, out atLeft);
      if (atLeft)
      {
        args.Pointer2.MoveToPointer(bodyStartPointer);
      }

      // The same pointer is reused for the right bound, just inside the closing body tag.
      bodyStartPointer.MoveAdjacentToElement(body, ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd);

      bool atRight;
      args.Pointer1.IsRightOf(bodyStartPointer, out atRight);
      if (atRight)
      {
        args.Pointer1.MoveToPointer(bodyStartPointer);
      }

      args.Pointer2.IsRightOf(bodyStartPointer, out atRight);
      if (atRight)
      {
        args.Pointer2.MoveToPointer(bodyStartPointer);
      }

      Common.ReleaseComObject(bodyStartPointer);
      Common.ReleaseComObject(body);
    }

    /// <summary>
    /// Rewrites the changed HTML range into markup the validator accepts and returns true only when
    /// HTML was actually replaced. If correction is required but the paste fails, SyncException is
    /// thrown. The caller uses the result to decide whether the sync edges must be recomputed.
    /// </summary>
    private bool CorrectHTMLRange(IHTMLDocument2 htmlDocument, NotifyChangeEventArgs args, SyncElement fromElement, SyncElement toElement)
    {
      bool isNeedToReplace = false;
      IHTMLTxtRange range = Common.CreateHTMLRange(htmlDocument);
      IMarkupServices markupServices = htmlDocument as IMarkupServices;
      markupServices.MoveRangeToPointers(args.Pointer1, args.Pointer2, range);

      if (args.Paste)
      {
        // Pasted text is cleaned before the range HTML is read, so the cleanup is included in what
        // gets checked.
        CorrectSymbolsInClipboard(range);
      }

      string str = range.htmlText;
      IHTMLElement parentElement = range.parentElement();
      string parentElementTag = parentElement.tagName.ToLower();
      Common.ReleaseComObject(parentElement);

      // Plain text with no tags, inside an element that may hold text and isn't body, needs no
      // correction. Typing "abc" inside a paragraph returns false here without touching the HTML.
      if (!string.IsNullOrEmpty(str)
        && !Common.TextContainsTags(str)
        && _editor.ElementCanContainText(parentElementTag)
        && parentElementTag != "body")
      {
        Common.ReleaseComObject(range);
        return false;
      }

      // First pass over the range's elements: IDs and names are deduplicated, and external media
      // may be copied locally.
      CorrectHTMLRangeElements(range, false, args.CopyExternalMedia);
      Common.ReleaseComObject(range);

      bool isNeedWrapBody;
      string htmlCode;
      // Widens the range to whole block elements so the validator sees complete markup rather than
      // a fragment.
      IHTMLTxtRange rangeToReplace = CorrectPointersAndGetRange(htmlDocument, args, out isNeedWrapBody, out htmlCode);

      parentElement = rangeToReplace.parentElement();
      parentElementTag = parentElement.tagName.ToLower();
      Common.ReleaseComObject(parentElement);
      if (!isNeedWrapBody)
      {
        // Content sitting directly in body, a block container or a paragraph is wrapped in body
        // tags so the validator checks it as body content.
        if (parentElementTag == "body" || _editor.IsBlockContainerElement(parentElementTag) || _editor.IsParagraphElement(parentElementTag))
        {
          isNeedWrapBody = true;
          htmlCode = "<body>" + htmlCode + "</body>";
        }
      }

      string correctedHtmlCode = _editor.XMLValidator.CorrectHTMLString(htmlCode, isNeedWrapBody, out isNeedToReplace);
      IHTMLElement rangeParentElement = rangeToReplace.parentElement();
      // An empty table cell left with no content gets a paragraph holding a non-breaking space and
      // a fresh ID, and this always forces a replacement.
      if (rangeParentElement is IHTMLTableCell
        && string.IsNullOrEmpty(htmlCode)
        && string.IsNullOrEmpty(rangeParentElement.innerHTML))
      {
        isNeedToReplace = true;
        correctedHtmlCode = string.Format("<p {0}=\"{1}\">&nbsp;</p>", Const.IDs.ID, XmlNodeHelper.GetNextID());
      }
      Common.ReleaseComObject(rangeParentElement);

      if (isNeedToReplace)
      {
        // The change pointers are placed at the range ends so the range can be found again after
        // pasteHTML replaces its content.
        markupServices.MovePointersToRange(rangeToReplace, args.Pointer1, args.Pointer2);
        try
        {
          rangeToReplace.pasteHTML(correctedHtmlCode);
          Common.RestoreRangeByMarkers(htmlDocument, rangeToReplace, args.Pointer1, args.Pointer2);
          // Second pass over the pasted elements; restoreFromMarkers true skips name renaming and
          // no media is copied.
          CorrectHTMLRangeElements(rangeToReplace, true, false);
        }
        catch
        {
          // Any failure while pasting or restoring is reported as SyncException.
          throw new SyncException();
        }
      }
      Common.ReleaseComObject(rangeToReplace);
      return isNeedToReplace;
    }

    /// <summary>
    /// Handles pasted text that contains a line break directly followed by "~" when the clipboard
    /// text has no such sequence. It searches for "~" characters inside the range and deletes at
    /// most one. That one is the first match whose text up to the range end no longer contains the
    /// sequence.
    /// </summary>
    private void CorrectSymbolsInClipboard(IHTMLTxtRange htmlRange)
    {
      string rangeText = htmlRange.text;
      if (string.IsNullOrEmpty(rangeText))
      {
        return;
      }
      if (rangeText.Contains("\r\n~")) //correcting windows-achtung!
      {
        string clipText = Clipboard.GetText();
        if (!clipText.Contains("\r\n~"))
        {
          IHTMLTxtRange startRange = htmlRange.duplicate();
          // Passing false collapses the search range to the end of the pasted range.
          startRange.collapse(false);
          bool corrected = false;
          while (!corrected)
          {
            // Searching stops when no "~" is found or the match lies outside the pasted range.
            if (!startRange.findText("~", 1, 1) || !htmlRange.inRange(startRange))
            {
              break;
            }
            // Covers the text from the match to the end of the pasted range.
            IHTMLTxtRange t = startRange.duplicate();
            t.setEndPoint("EndToEnd", htmlRange);
            rangeText = t.text;

            if (!rangeText.Contains("\r\n~"))  //this means, that we've found "~" in windows-achtung text. ~ must be deleted.
            {
              corrected = true;
            }
            else
            {
              // Collapsing to the match start makes the next findText continue from the current
              // match.
              startRange.collapse(true);
            }
            Common.ReleaseComObject(t);
          }

          if (corrected)
          {
            // Pasting an empty string over the matched "~" deletes it.
            startRange.pasteHTML("");
          }
          Common.ReleaseComObject(startRange);
        }
      }
    }

    /// <summary>
    /// Corrects every element inside the range. It fixes duplicate IDs, renames duplicate name
    /// attributes unless restoring from markers, optionally localizes img sources and rewrites
    /// object tags, and removes image style sizes that duplicate attributes. Each element's COM
    /// reference is released afterwards.
    /// </summary>
    private void CorrectHTMLRangeElements(IHTMLTxtRange range, bool restoreFromMarkers, bool copyExternalMedia)
    {
      IHTMLElement[] rangeElements = Common.GetRangeElements(_browser.Document, range);

      foreach (IHTMLElement htmlElement in rangeElements)
      {
        CorrectElementId(htmlElement);
        if (!restoreFromMarkers)
        {
          // Only a non-empty name attribute is checked, and it is written back only when another
          // element already uses it.
          string name = htmlElement.getAttribute("name", 0) as string;
          if (!string.IsNullOrEmpty(name))
          {
            string newName = GenerateUniqueAttributeValue(htmlElement, UniqueAttributeMode.Name, name);
            if (newName != name)
            {
              htmlElement.setAttribute("name", newName, 0);
            }
          }
        }

        string tagName = htmlElement.tagName.ToLower();
        if (copyExternalMedia)
        {
          if (tagName == "img")
          {
            CopyExternalMedia(htmlElement);
          }
          else if (tagName == "object")
          {
            PasteMedia(htmlElement);
          }
        }
        if (tagName == "img")
        {
          CorrectImageStyle(htmlElement);
        }

        Common.ReleaseComObject(htmlElement);
      }
    }

    /// <summary>
    /// Tries the old value first and then appends 1, 2, 3 and so on until the name is unique. For
    /// example, if "anchor" and "anchor1" are taken by other elements, the loop ends on "anchor2".
    /// </summary>
    private string GenerateUniqueAttributeValue(IHTMLElement htmlElement, UniqueAttributeMode mode, string oldValue)
    {
      int i = 0;
      string newValue = oldValue;
      bool isUnique = false;
      while (!isUnique)
      {
        if (i > 0)
        {
          newValue = oldValue + i.ToString();
        }

        i++;

        switch (mode)
        {
          case UniqueAttributeMode.Name:
            isUnique = IsUniqueNameValue(htmlElement, newValue);
            break;
        }
      }

      return newValue;
    }

    /// <summary>
    /// Gives the element a new ID when it has none or when another element in the document already
    /// carries the same ID. Otherwise the original ID is kept. If the document lacks
    /// IHTMLDocument3, nothing changes.
    /// </summary>
    private void CorrectElementId(IHTMLElement htmlElement)
    {
      string id = htmlElement.id;
      bool newId = false;
      if (string.IsNullOrEmpty(id))
      {
        newId = true;
      }
      else
      {
        IHTMLDocument3 document3 = _browser.Document as IHTMLDocument3;
        if (document3 == null)
        {
          return;
        }
        // The element's own ID is removed first so that getElementById can find only another
        // element with the same value.
        htmlElement.removeAttribute(Const.IDs.ID, 0);
        IHTMLElement idElement = document3.getElementById(id);

        if (idElement != null)
        {
          newId = true;
          Common.ReleaseComObject(idElement);
        }
        else
        {
          htmlElement.setAttribute(Const.IDs.ID, id, 0);
        }
      }

      if (newId)
      {
        htmlElement.setAttribute(Const.IDs.ID, XmlNodeHelper.GetNextID(), 0);
      }
    }

    /// <summary>
    /// Returns true when no element other than htmlElement carries the given name. It also returns
    /// true when the document or collection can't be obtained. Elements are compared by reference.
    /// </summary>
    private bool IsUniqueNameValue(IHTMLElement htmlElement, string name)
    {
      IHTMLDocument3 document3 = _browser.Document as IHTMLDocument3;
      if (document3 == null)
      {
        return true;
      }
      IHTMLElementCollection col = document3.getElementsByName(name) as IHTMLElementCollection;
      if (col == null)
      {
        return true;
      }
      bool isUnique = true;
      foreach (IHTMLElement elem in col)
      {
        // The first element that differs from htmlElement decides the result, and the loop stops
        // there.
        if (htmlElement != elem)
        {
          isUnique = false;
          break;
        }
        Common.ReleaseComObject(elem);
      }

      Common.ReleaseComObject(col);
      return isUnique;
    }

    /// <summary>
    /// Replaces an image's source with the local media path returned by Common.GetLocalMediaPath; a
    /// null result leaves the source unchanged.
    /// </summary>
    private void CopyExternalMedia(IHTMLElement htmlElement)
    {
      IHTMLImgElement img = htmlElement as IHTMLImgElement;
      if (img == null)
      {
        return;
      }

      string newSource = Common.GetLocalMediaPath(img.src, _editor.ProjectPath, _editor.MediaPath, _editor.DocPath);
      if (newSource != null)
      {
        img.src = newSource;
      }
    }

    /// <summary>
    /// Selects the whole object element, outer tags included, lets the validator rewrite its
    /// markup, and pastes the result back over it when the validator returns non-null.
    /// </summary>
    private void PasteMedia(IHTMLElement htmlElement)
    {
      IHTMLTxtRange range = Common.GetHTMLRangeByElement(htmlElement.document as IHTMLDocument2, htmlElement,
        ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin, ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);

      string correctedHtmlText = _editor.XMLValidator.CorrectObjectTag(range.htmlText);
      if (correctedHtmlText != null)
      {
        range.pasteHTML(correctedHtmlText);
      }
    }

    /// <summary>
    /// When an image has a width attribute and also an inline style width, the style width is
    /// removed. Each counts as set if it is a positive int or a non-empty string. Height is handled
    /// the same way. For example, width="100" with style "width:50px" leaves only width="100".
    /// </summary>
    private void CorrectImageStyle(IHTMLElement htmlElement)
    {
      IHTMLStyle style = htmlElement.style;

      if (style != null)
      {
        object width = htmlElement.getAttribute("width", 0);
        object height = htmlElement.getAttribute("height", 0);
        object styleWidth = style.width;
        object styleHeight = style.height;

        if (width != null)
        {
          if (((width is int) && ((int)width) > 0) || ((width is string && (width as string) != "")))
          {
            if (styleWidth != null)
            {
              if (((styleWidth is int) && ((int)styleWidth) > 0) || ((styleWidth is string && (styleWidth as string) != "")))
              {
                style.removeAttribute("width", 0);
              }
            }
          }
        }

        if (height != null)
        {
          if (((height is int) && ((int)height) > 0) || ((height is string && (height as string) != "")))
          {
            if (styleHeight != null)
            {
              if (((styleHeight is int) && ((int)styleHeight) > 0) || ((styleHeight is string && (styleHeight as string) != "")))
              {
                style.removeAttribute("height", 0);
              }
            }
          }
        }

        Common.ReleaseComObject(style);
      }
    }

    /// <summary>
    /// Attaches the browser's element event handlers to every element within the pointer range
    /// after a possible correction.
    /// </summary>
    private void RestorePosition(IHTMLDocument2 htmlDocument, NotifyChangeEventArgs args)
    {
      IHTMLTxtRange range = Common.CreateHTMLRange(htmlDocument);
      IMarkupServices markupServices = htmlDocument as IMarkupServices;
      markupServices.MoveRangeToPointers(args.Pointer1, args.Pointer2, range);

      IHTMLElement[] rangeElements = Common.GetRangeElements(_browser.Document, range);

      foreach (IHTMLElement htmlElement in rangeElements)
      {
        _browser.AddElementEventHandler(htmlElement);
        Common.ReleaseComObject(htmlElement);
      }
    }

    /// <summary>
    /// Corrects pointers and gets range.
    /// Sets out parameter 'isSpecialTags' in true, if range contains special tags.
    /// Sets range between first and last blocks in found range. (for example from '&lt;P&gt;' to second '&lt;/P&gt;' if contains p and then h1 element)
    /// Sets out parameter 'html' to the outer HTML of the block element, if range contains special tags.
    /// </summary>
    private IHTMLTxtRange CorrectPointersAndGetRange(IHTMLDocument2 htmlDocument, NotifyChangeEventArgs args, out bool isSpecialTags, out string html)
    {
      IHTMLElement startElement, endElement;
      string s1 = null;
      int i1 = -1;
      // Peeks at the element left of the first pointer without moving it; if none is adjacent, the
      // enclosing element is used.
      args.Pointer1.Left(false, out _, out startElement, ref i1, out s1);
      if (startElement == null)
      {
        args.Pointer1.CurrentScope(out startElement);
      }

      string s2 = null;
      int i2 = -1;
      // The same peek is made on the right of the second pointer.
      args.Pointer2.Right(false, out _, out endElement, ref i2, out s2);
      if (endElement == null)
      {
        args.Pointer2.CurrentScope(out endElement);
      }

      IMarkupServices markupServices = htmlDocument as IMarkupServices;

      IHTMLElement blockElementAtLeft = Common.GetHTMLBlockElement(_editor, startElement);
      IHTMLElement blockElementAtRight = Common.GetHTMLBlockElement(_editor, endElement);
      IHTMLElement fromElement, toElement;
      // The block elements at both ends are reduced to neighbouring elements so the range spans
      // whole siblings.
      Common.GetNeighbourHTMLElements(blockElementAtLeft, blockElementAtRight, out fromElement, out toElement);
      // If a list item is involved, both ends become the list item's parent so the whole list is
      // replaced as a unit.
      IHTMLElement commonParentLi = GetCommonParentLi(fromElement, toElement);
      if (commonParentLi != null)
      {
        if (fromElement != blockElementAtLeft)
        {
          Common.ReleaseComObject(fromElement);
        }
        if (toElement != blockElementAtRight)
        {
          Common.ReleaseComObject(toElement);
        }

        fromElement = commonParentLi;
        toElement = commonParentLi;
      }

      IHTMLTxtRange commonRange = Common.CreateHTMLRange(htmlDocument);

      IMarkupPointer startPointer;
      markupServices.CreateMarkupPointer(out startPointer);
      IMarkupPointer endPointer;
      markupServices.CreateMarkupPointer(out endPointer);

      // A body end means the range has no narrower block container, so the range covers the body
      // content and the body's outer HTML is used.
      isSpecialTags = fromElement.tagName.ToLower() == "body";

      startPointer.MoveAdjacentToElement(fromElement, isSpecialTags ? ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin : ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin);
      endPointer.MoveAdjacentToElement(toElement, isSpecialTags ? ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd : ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);

      markupServices.MoveRangeToPointers(startPointer, endPointer, commonRange);
      if (!isSpecialTags)
      {
        // Table handling applies only to ranges bounded by ordinary block elements.
        CorrectIncompleteTableInHTMLRange(commonRange, htmlDocument, args);
      }
      html = isSpecialTags ? fromElement.outerHTML : commonRange.htmlText;

      Common.ReleaseComObject(startPointer);
      Common.ReleaseComObject(endPointer);
      // Intermediate references are released unless they alias an element still referenced by
      // another variable, so no COM object is released twice.
      if (commonParentLi != null)
      {
        Common.ReleaseComObject(commonParentLi);
      }
      else
      {
        if (fromElement != blockElementAtLeft)
        {
          Common.ReleaseComObject(fromElement);
        }
        if (toElement != blockElementAtRight)
        {
          Common.ReleaseComObject(toElement);
        }
      }
      if (blockElementAtLeft != startElement)
      {
        Common.ReleaseComObject(blockElementAtLeft);
      }
      if (blockElementAtRight != endElement)
      {
        Common.ReleaseComObject(blockElementAtRight);
      }
      Common.ReleaseComObject(startElement);
      Common.ReleaseComObject(endElement);

      return commonRange;
    }

    /// <summary>
    /// Finds the nearest table cell enclosing the pointer range. If that cell's content lies within
    /// htmlRange, htmlRange is narrowed to the cell content, so the replaced markup stays inside
    /// the cell.
    /// </summary>
    private void CorrectIncompleteTableInHTMLRange(IHTMLTxtRange htmlRange, IHTMLDocument2 htmlDocument, NotifyChangeEventArgs args)
    {
      IMarkupServices markupServices = htmlDocument as IMarkupServices;
      IHTMLTxtRange pointerRange = Common.CreateHTMLRange(htmlDocument);

      markupServices.MoveRangeToPointers(args.Pointer1, args.Pointer2, pointerRange);
      IHTMLElement curerntElement = pointerRange.parentElement();
      // Walks up the parents, releasing each one that isn't a table cell; the loop ends at a cell
      // or at null.
      while (curerntElement != null)
      {
        if (curerntElement is IHTMLTableCell)
        {
          break;
        }
        IHTMLElement temp = curerntElement;
        curerntElement = curerntElement.parentElement;
        Common.ReleaseComObject(temp);
      }
      if (curerntElement != null)
      {
        IMarkupPointer tableStartPointer;
        markupServices.CreateMarkupPointer(out tableStartPointer);
        IMarkupPointer tableEndPointer;
        markupServices.CreateMarkupPointer(out tableEndPointer);

        tableStartPointer.MoveAdjacentToElement(curerntElement, ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin);
        tableEndPointer.MoveAdjacentToElement(curerntElement, ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd);

        markupServices.MoveRangeToPointers(tableStartPointer, tableEndPointer, pointerRange);
        // htmlRange.inRange checks whether the cell's content range lies within htmlRange.
        if (htmlRange.inRange(pointerRange))
        {
          markupServices.MoveRangeToPointers(tableStartPointer, tableEndPointer, htmlRange);
        }
        Common.ReleaseComObject(tableStartPointer);
        Common.ReleaseComObject(tableEndPointer);
        Common.ReleaseComObject(curerntElement);
      }
      Common.ReleaseComObject(pointerRange);
    }

    /// <summary>
    /// Returns fromElement's parent when toElement is a list item or a list item is met while
    /// walking siblings from fromElement. The walk starts at fromElement itself and runs until it
    /// reaches toElement or the siblings end. Otherwise it returns null.
    /// </summary>
    private IHTMLElement GetCommonParentLi(IHTMLElement fromElement, IHTMLElement toElement)
    {
      bool isLi = toElement.tagName.ToLower() == "li";
      if (!isLi)
      {
        IHTMLDOMNode fromNode = fromElement as IHTMLDOMNode;
        IHTMLDOMNode toNode = toElement as IHTMLDOMNode;

        // Intermediate sibling nodes are released as the walk moves on, but fromElement itself is
        // kept.
        while (fromNode != null)
        {
          if (fromNode == toNode)
          {
            break;
          }
          IHTMLElement elem = fromNode as IHTMLElement;
          if (elem != null && elem.tagName.ToLower() == "li")
          {
            isLi = true;
            break;
          }

          IHTMLDOMNode fromNode2 = fromNode.nextSibling;
          if (fromNode != fromElement)
          {
            Common.ReleaseComObject(fromNode);
          }
          fromNode = fromNode2;
        }

        if (fromNode != null && fromNode != fromElement)
        {
          Common.ReleaseComObject(fromNode);
        }
      }

      if (isLi)
      {
        return fromElement.parentElement;
      }
      return null;
    }

    /// <summary>
    /// Removes the stale XML before it is rebuilt. Nodes whose content will be replaced are
    /// emptied, and the nodes strictly between the two edge nodes are removed. For siblings A B C D
    /// with edges A and D, B and C are removed.
    /// </summary>
    private void SyncBeforeSynchronizing(SyncElement fromElement, SyncElement toElement)
    {
      if (fromElement.CreateMethod == CreateElementMethod.ReplaceContent)
      {
        fromElement.XmlNodeInSync.InnerXml = "";
      }
      
      // A single action replaces everything through the first edge, so nothing else is cleared.
      if (fromElement.IsSingleAction)
      {
        return;
      }

      if (toElement.CreateMethod == CreateElementMethod.ReplaceContent)
      {
        toElement.XmlNodeInSync.InnerXml = "";
      }

      bool isFirstNodeByChildrenChain = fromElement.CreateMethod == CreateElementMethod.LeftInside;
      bool isLastNodeByChildrenChain = toElement.CreateMethod == CreateElementMethod.RightInside;
      // With LeftInside the removal starts at the first child of the left node; with RightInside
      // it runs to the end of the sibling chain instead of stopping at the right node.
      XmlNode firstNode = GetNextNode(fromElement.XmlNodeInSync, toElement.XmlNodeInSync, isFirstNodeByChildrenChain, isLastNodeByChildrenChain);
      bool isNextNodeByChildrenChain;
      XmlNode nextNode;
      while (firstNode != null)
      {
        isNextNodeByChildrenChain = false;
        // The next node is taken before RemoveChild, because a removed node no longer has siblings
        // to follow.
        nextNode = GetNextNode(firstNode, toElement.XmlNodeInSync, isNextNodeByChildrenChain, isLastNodeByChildrenChain);
        XmlNode parentNode = firstNode.ParentNode;
        Assert(parentNode != null);
        parentNode.RemoveChild(firstNode);
        firstNode = nextNode;
      }
    }

    /// <summary>
    /// Steps to the first child or the next sibling of node1. The step result is returned only when
    /// isLast is set or it hasn't reached node2; otherwise null ends the walk.
    /// </summary>
    private XmlNode GetNextNode(XmlNode node1, XmlNode node2, bool isFirst, bool isLast)
    {
      XmlNode xmlNode = null;
      if (isFirst)
      {
        xmlNode = node1.FirstChild;
      }
      else
      {
        xmlNode = node1.NextSibling;
      }
      if (xmlNode != null)
      {
        if (isLast || IsNodeAfterNode(xmlNode, node2))
        {
          return xmlNode;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns false only when node is node2 or directly follows it, and true for every other node.
    /// </summary>
    private bool IsNodeAfterNode(XmlNode node, XmlNode node2)
    {
      if (node == node2)
      {
        return false;
      }
      if (node.PreviousSibling == node2)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Builds one edge of the change. The first pointer looks right and the second looks left, both
    /// without moving. Text, a missing adjacent element or an exited scope mark the enclosing
    /// element's content as changed. For example, a pointer before "abc" inside a paragraph yields
    /// that paragraph with isTextChanged set.
    /// </summary>
    private SyncElement GetSyncElement(C1WebBrowserBase browser, XmlDocument xmlDocument, IMarkupPointer pointer, bool leftToRight)
    {
      string s = null;
      int i = -1;
      MARKUP_CONTEXT_TYPE context;
      IHTMLElement element = null;
      // r is the HRESULT of the peek; any non-zero value throws through Assert.
      int r = leftToRight ? pointer.Right(false, out context, out element, ref i, out s) : pointer.Left(false, out context, out element, ref i, out s);
        
      Assert(r == 0);
      if (r != 0)
      {
        return null;
      }

      // No context means there is nothing to synchronize on this side, and null is returned.
      if (context == MARKUP_CONTEXT_TYPE.CONTEXT_TYPE_None || context == MARKUP_CONTEXT_TYPE.MARKUP_CONTEXT_TYPE_Max)
      {
        return null;
      }
      if (element == null || context == MARKUP_CONTEXT_TYPE.CONTEXT_TYPE_Text)
      {
        pointer.CurrentScope(out element);
      }

      bool isTextChanged = context == MARKUP_CONTEXT_TYPE.CONTEXT_TYPE_Text ||
        context == MARKUP_CONTEXT_TYPE.CONTEXT_TYPE_ExitScope;

      Assert(element != null);
      if (element == null)
      {
        return null;
      }
      SyncElement syncElement = new SyncElement(this, browser, xmlDocument, element, leftToRight, isTextChanged);
      return syncElement;
    }

    private static void Assert(bool expression)
    {
      if (!expression)
      {
        throw new SyncException();
      }
    }
    #endregion

    #region Nested classes

    /// <summary>
    /// One edge of a synchronized range. It holds the HTML element at that edge, the HTML element
    /// whose XML counterpart anchors new nodes, that XML node and how new XML is placed relative to
    /// it. It owns COM references that Dispose releases.
    /// </summary>
    private class SyncElement
    {
      #region Fields

      private HTMLSynchronizer _parent;
      private IHTMLElement _htmlElement;
      /// <summary>
      /// Either a sibling or the parent of _htmlElement; null means the anchor is _htmlElement
      /// itself.
      /// </summary>
      private IHTMLElement _htmlElementInSync;
      private IMarkupServices _markupServices;
      private XmlDocument _xmlDocument;
      private XmlNode _xmlNode;
      private C1WebBrowserBase _browser;
      /// <summary>
      /// Decides whether Synchronize updates _xmlNode in place or inserts a new element inside or
      /// beside it.
      /// </summary>
      private CreateElementMethod _createMethod;
      private string _urlPath;
      private string _xmlId;
      private bool _leftToRight;
      private bool _isTextChanged;
      /// <summary>
      /// Set when one content replacement covers the whole change, so Synchronize performs a single
      /// step.
      /// </summary>
      private bool _isSingleAction;

      #endregion

      #region Constructors

      public SyncElement(HTMLSynchronizer parent, C1WebBrowserBase browser, XmlDocument xmlDocument, IHTMLElement htmlElement, bool toLeft, bool isTextChanged)
      {
        _parent = parent;
        _browser = browser;
        _markupServices = browser.Document as IMarkupServices;
        IHTMLDocument2 document = _markupServices as IHTMLDocument2;
        _urlPath = Common.ConvertUriToPath(document.url, false);
        _xmlDocument = xmlDocument;
        _htmlElement = htmlElement;
        // The toLeft argument is stored as _leftToRight; true for the first pointer, which walks
        // rightwards.
        _leftToRight = toLeft;
        _isTextChanged = isTextChanged;
      }
      #endregion

      #region Methods

      /// <summary>
      /// Aligns both edges to neighbouring elements and resolves each edge's XML anchor. When both
      /// resolve to the same anchor, or one contains the other, and a ReplaceContent covers both,
      /// the change collapses into one single action on this edge. Returns true when both anchors
      /// were found.
      /// </summary>
      public bool Normalize(SyncElement element)
      {
        IHTMLElement newHtmlElement1;
        IHTMLElement newHtmlElement2;
        // An edge replaced here is marked as text-changed, so it will replace content rather than
        // insert siblings.
        Common.GetNeighbourHTMLElements(_htmlElement, element.HTMLElement, out newHtmlElement1, out newHtmlElement2);

        if (_htmlElement != newHtmlElement1)
        {
          Common.ReleaseComObject(_htmlElement);
          _htmlElement = newHtmlElement1;
          _isTextChanged = true;
        }

        if (element.HTMLElement != newHtmlElement2)
        {
          Common.ReleaseComObject(element.HTMLElement);
          element.HTMLElement = newHtmlElement2;
          element.IsTextChanged = true;
        }

        // Both edges on the same element with different text flags are both cleared, so the
        // element is handled through sibling insertion.
        if (CompareByElements(element) == ElementComparePosition.Equal && element.IsTextChanged != this._isTextChanged)
        {
          this._isTextChanged = false;
          element.IsTextChanged = false;
        }

        bool isSynchronized = MoveToElement() && element.MoveToElement();

        ElementComparePosition htmlElementInSyncComparePosition = Common.CompareElements(_markupServices,
          HTMLElementInSync, element.HTMLElementInSync);

        // For a Child result, this edge copies the other edge's state so the single replacement
        // happens on the outer node.
        switch (htmlElementInSyncComparePosition)
        {
          case ElementComparePosition.Equal:
            {
              if (this._createMethod == CreateElementMethod.ReplaceContent)
              {
                _isSingleAction = true;
              }
              else
                if (element.CreateMethod == CreateElementMethod.ReplaceContent)
                {
                  _isSingleAction = true;
                  CopyFrom(element);
                }
            }
            break;
          case ElementComparePosition.Parent:
            {
              if (this._createMethod == CreateElementMethod.ReplaceContent)
              {
                _isSingleAction = true;
              }
            }
            break;
          case ElementComparePosition.Child:
            {
              if (element.CreateMethod == CreateElementMethod.ReplaceContent)
              {
                CopyFrom(element);
                _isSingleAction = true;
              }
            }
            break;
        }

        return isSynchronized;
      }

      public IHTMLElement HTMLElement
      {
        get
        {
          return _htmlElement;
        }
        set
        {
          _htmlElement = value;
        }
      }

      /// <summary>
      /// Falls back to _htmlElement, which is the anchor when content is replaced in place.
      /// </summary>
      public IHTMLElement HTMLElementInSync
      {
        get
        {
          if (_htmlElementInSync != null)
          {
            return _htmlElementInSync;
          }
          return _htmlElement;
        }
      }

      public XmlNode XmlNodeInSync
      {
        get
        {
          return _xmlNode;
        }
      }

      public bool IsTextChanged
      {
        get
        {
          return _isTextChanged;
        }
        set
        {
          _isTextChanged = value;
        }
      }

      public bool IsSingleAction
      {
        get
        {
          return _isSingleAction;
        }
      }

      public CreateElementMethod CreateMethod
      {
        get
        {
          return _createMethod;
        }
      }

      public ElementComparePosition CompareByElements(SyncElement syncElement)
      {
        return Common.CompareElements(_markupServices, _htmlElement, syncElement.HTMLElement);
      }

      public ElementComparePosition CompareBySyncElements(SyncElement syncElement)
      {
        return Common.CompareElements(_markupServices, HTMLElementInSync, syncElement.HTMLElementInSync);
      }

      /// <summary>
      /// Repeats creating or updating an XML node and then advancing to the next HTML sibling. It
      /// stops after a single action, when the siblings run out or when the bound edge is passed.
      /// Nothing happens if this edge already lies beyond the bound.
      /// </summary>
      public void Synchronize(SyncElement boundElement, bool canChangeHTMLDocument)
      {
        if (!MoveToElement(boundElement))
        {
          return;
        }

        Assert(_createMethod != CreateElementMethod.Undefined);
        bool cond = true;
        XmlElement xmlElement;
        while (cond)
        {
          xmlElement = _createMethod == CreateElementMethod.ReplaceContent ? UpdateXmlElement(canChangeHTMLDocument) : CreateXmlElementWithChilds(canChangeHTMLDocument);
          // MoveToElement(xmlElement) mirrors intervening text nodes and advances the edge;
          // MoveToElement(boundElement) then checks the new position against the other edge.
          cond = !_isSingleAction && MoveToElement(xmlElement) && MoveToElement(boundElement);
        }
      }

      public void Dispose()
      {
        ReleaseObjects();
      }

      /// <summary>
      /// Fresh interface references are obtained through QueryInterface after releasing the old
      /// ones, so each SyncElement can release its own references in Dispose. The XML node is
      /// shared.
      /// </summary>
      private void CopyFrom(SyncElement syncElement)
      {
        _createMethod = syncElement._createMethod;
        ReleaseObjects();
        _htmlElement = syncElement._htmlElement == null ? null : Common.QueryInterface(syncElement._htmlElement, typeof(IHTMLElement).GUID) as IHTMLElement;
        _htmlElementInSync = syncElement._htmlElementInSync == null ? null : Common.QueryInterface(syncElement._htmlElementInSync, typeof(IHTMLElement).GUID) as IHTMLElement;
        _xmlNode = syncElement._xmlNode;
      }

      /// <summary>
      /// Creates an XML element with the HTML tag in lower case and the namespace of the document
      /// element. It places the element relative to _xmlNode according to _createMethod, then maps
      /// the HTML content and copies the attributes.
      /// </summary>
      private XmlElement CreateXmlElementWithChilds(bool canChangeHTMLDocument)
      {
        XmlElement newXmlElement = _xmlDocument.CreateElement(_htmlElement.tagName.ToLower(), _xmlDocument.DocumentElement.NamespaceURI);
        XmlNode parentNode = _xmlNode.ParentNode;
        Assert(parentNode != null);
        switch (_createMethod)
        {
          case CreateElementMethod.LeftInside:
            _xmlNode.PrependChild(newXmlElement);
            break;
          case CreateElementMethod.RightInside:
            _xmlNode.AppendChild(newXmlElement);
            break;
          // LeftNeighbour means the anchor is the previous HTML sibling, so the new node goes
          // right after its XML counterpart; RightNeighbour is the mirror case.
          case CreateElementMethod.LeftNeighbour:
            if (parentNode != null)
            {
              parentNode.InsertAfter(newXmlElement, _xmlNode);
            }
            break;
          case CreateElementMethod.RightNeighbour:
            if (parentNode != null)
            {
              parentNode.InsertBefore(newXmlElement, _xmlNode);
            }
            break;
        }
        _parent._editor.XMLValidator.SetHTMLElementToXmlNode(_htmlElement, newXmlElement, _urlPath);
        Common.CopyAttributesFromHTMLtoXml(_htmlElement, newXmlElement, _urlPath, null);
        return newXmlElement;
      }

      /// <summary>
      /// Rebuilds the existing XML node's content from the anchor HTML element instead of inserting
      /// a new one.
      /// </summary>
      private XmlElement UpdateXmlElement(bool canChangeHTMLDocument)
      {
        _parent._editor.XMLValidator.SetHTMLElementToXmlNode(HTMLElementInSync, _xmlNode, _urlPath);
        return _xmlNode as XmlElement;
      }

      /// <summary>
      /// Chooses the anchor and placement for this edge. Changed text replaces the element's own
      /// content. Otherwise the sibling on the inward side is used. When there is no sibling, the
      /// parent is used with LeftInside or RightInside. When the sibling is not an element, the
      /// parent's content is replaced. A missing XML counterpart throws SyncException.
      /// </summary>
      private bool MoveToElement()
      {
        if (_htmlElement == null)
        {
          return false;
        }
        if (_htmlElementInSync != null)
        {
          Common.ReleaseComObject(_htmlElementInSync);
          _htmlElementInSync = null;
        }

        _createMethod = CreateElementMethod.Undefined;
        XmlElement xmlElementInSync = null;

        if (_isTextChanged)
        {
          _createMethod = CreateElementMethod.ReplaceContent;
        }
        else
        {
          IHTMLDOMNode htmlDomNodeInSync = _htmlElement as IHTMLDOMNode;
          IHTMLDOMNode htmlDomNode = _leftToRight ? htmlDomNodeInSync.previousSibling : htmlDomNodeInSync.nextSibling;
          // For example, with <p><b/><i/></p>, left edge i and leftToRight set, the previous
          // sibling b is an element, so the new XML goes after b's node.
          if (htmlDomNode == null || (htmlDomNode.nodeType != NODE_TYPES.ELEMENT))
          {
            _htmlElementInSync = _htmlElement.parentElement;
            _createMethod = htmlDomNode == null ? (_leftToRight ? CreateElementMethod.LeftInside : CreateElementMethod.RightInside) : CreateElementMethod.ReplaceContent;
          }
          else
          {
            _htmlElementInSync = htmlDomNode as IHTMLElement;
            _createMethod = _leftToRight ? CreateElementMethod.LeftNeighbour : CreateElementMethod.RightNeighbour;
          }
        }

        if (Common.TryGetXmlElement(_xmlDocument, out xmlElementInSync, this.HTMLElementInSync))
        {
          _xmlNode = xmlElementInSync;
          _xmlId = xmlElementInSync.GetAttribute(Const.IDs.ID);
          return true;
        }
        else
        {
          Assert(false);
          return false;
        }
      }

      /// <summary>
      /// Advances the edge to the next HTML sibling that isn't a text node. Each text node passed
      /// over is copied as an XML text node chained after the last inserted node, or before it when
      /// moving leftwards. That last node becomes the anchor for a neighbour insertion. Returns
      /// false and clears the edge when the siblings run out.
      /// </summary>
      private bool MoveToElement(XmlElement xmlElement)
      {
        XmlNode node = xmlElement;
        IHTMLDOMNode htmlNode = _htmlElement as IHTMLDOMNode;
        bool found = false;
        while (!found)
        {
          IHTMLDOMNode nextNode = _leftToRight ? htmlNode.nextSibling : htmlNode.previousSibling;
          Common.ReleaseComObject(htmlNode);
          htmlNode = nextNode;

          if (nextNode == null)
          {
            break;
          }

          // Text nodes with a null value are skipped without creating XML.
          if (nextNode.nodeType == NODE_TYPES.TEXT)
          {
            if (nextNode.nodeValue != null)
            {
              XmlNode t = _xmlDocument.CreateNode(XmlNodeType.Text, "text", "");
              t.Value = (string)nextNode.nodeValue;
              XmlNode parentNode = node.ParentNode;
              Assert(parentNode != null);
              if (_leftToRight)
              {
                parentNode.InsertAfter(t, node);
              }
              else
              {
                parentNode.InsertBefore(t, node);
              }
              node = t;
            }
          }
          else
          {
            found = true;
          }
        }
        if (found)
        {
          _htmlElement = htmlNode as IHTMLElement;
          if (_htmlElementInSync != null)
          {
            Common.ReleaseComObject(_htmlElementInSync);
            _htmlElementInSync = null;
          }
          _xmlNode = node;
          _createMethod = _leftToRight ? CreateElementMethod.LeftNeighbour : CreateElementMethod.RightNeighbour;
          return true;
        }
        if (htmlNode != null)
        {
          Common.ReleaseComObject(htmlNode);
        }
        _htmlElement = null;
        _htmlElementInSync = null;
        return false;
      }

      /// <summary>
      /// Reports whether this edge is still on its own side of the bound. On the same element it
      /// adopts the bound's ReplaceContent target, so the final step updates that node instead of
      /// inserting. Any other comparison result throws SyncException.
      /// </summary>
      private bool MoveToElement(SyncElement boundElement)
      {
        ElementComparePosition pos = Common.CompareElements(_markupServices, _htmlElement, boundElement.HTMLElement);
        switch (pos)
        {
          case ElementComparePosition.Left:
            return _leftToRight;
          case ElementComparePosition.Equal:
            {
              if (boundElement.CreateMethod == CreateElementMethod.ReplaceContent)
              {
                _xmlNode = boundElement.XmlNodeInSync;
                _createMethod = CreateElementMethod.ReplaceContent;
              }
              return true;
            }
          case ElementComparePosition.Right:
            return !_leftToRight;
          default:
            Assert(false);
            return false;
        }
      }

      /// <summary>
      /// Releases whichever COM references this edge holds.
      /// </summary>
      private void ReleaseObjects()
      {
        if (_htmlElement != null)
        {
          Common.ReleaseComObject(_htmlElement);
        }
        if (_htmlElementInSync != null)
        {
          Common.ReleaseComObject(_htmlElementInSync);
        }
      }
      #endregion
    }

    /// <summary>
    /// Selects which attribute GenerateUniqueAttributeValue makes unique; only name is supported.
    /// </summary>
    private enum UniqueAttributeMode
    {
      Name,
    }

    #endregion
  }
}
