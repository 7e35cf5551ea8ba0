/*
 * Builds and edits a single Page element: its Guid, its Image as base64 text and its OCR
 * container. Setters go through a find-or-create helper, so when a page lacks Image, Guid or OCR,
 * that child is appended the first time it is written.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Xml.Linq;

    /// <summary>
    /// One page of a document: &lt;Page&gt; with its Guid, its image as base64 in Image (the
    /// repository stores it apart under the page guid) and its recognized data in OCR.
    /// </summary>
    public static class DocumentPageWrapper
    {
        public static XElement CreatePage(string guid, Image image)
        {
            // Image is created empty here so that SetImage fills it in place and the children stay
            // in Guid, Image, OCR order.
            XElement page = new XElement(DocumentWraper.XN_PAGE, new XElement("Guid", guid), new XElement("Image"), new XElement(DocumentWraper.XN_OCR));
            SetImage(page, image);
            return page;
        }

        public static string GetGuid(XElement page)
        {
            XElement guid = page == null ? null : page.Element("Guid");
            return guid == null ? String.Empty : guid.Value;
        }

        public static void SetGuid(XElement page, string guid)
        {
            Element(page, "Guid").Value = guid ?? String.Empty;
        }

        public static XElement GetPageImage(XElement page)
        {
            return page.Element("Image");
        }

        /// <summary>
        /// A null image empties the page's image.
        /// </summary>
        public static void SetImage(XElement page, Image image)
        {
            if (image == null)
            {
                Element(page, "Image").Value = String.Empty;
                return;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // Whatever format the image came in, it is stored re-encoded as PNG.
                image.Save(stream, ImageFormat.Png);
                Element(page, "Image").Value = Convert.ToBase64String(stream.ToArray());
            }
        }

        public static void SetImage(XElement page, Bitmap image)
        {
            // The cast selects the Image overload; without it, this call would resolve to itself.
            SetImage(page, (Image)image);
        }

        public static void SetImage(XElement page, Stream image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The stream's bytes from its current position to the end are stored unchanged,
                // with no re-encoding, so the caller's format is kept.
                image.CopyTo(stream);
                Element(page, "Image").Value = Convert.ToBase64String(stream.ToArray());
            }
        }

        public static void ClearOCRData(XElement page)
        {
            // Creates OCR when it is missing, then empties it.
            Element(page, DocumentWraper.XN_OCR).RemoveNodes();
        }

        private static XElement Element(XElement page, string name)
        {
            XElement element = page.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                page.Add(element);
            }
            return element;
        }
    }
}
