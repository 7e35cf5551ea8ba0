// Stand-in for O2S.Components.PDFRender4NET.PDFFile (O2S PDFRender4NET, not served): the members
// the business rules call, rendering pages with Docnet.Core (pdfium).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;

namespace O2S.Components.PDFRender4NET
{
    public class PageRenderingErrorEventArgs : EventArgs
    {
        public PageRenderingErrorEventArgs(string error_message)
        {
            ErrorMessage = error_message;
        }

        public string ErrorMessage { get; private set; }
    }

    public class PDFFile : IDisposable
    {
        private byte[] m_bytes;
        private int m_page_count;

        public event EventHandler<PageRenderingErrorEventArgs> PageRenderingError;

        public static PDFFile Open(Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            PDFFile result = new PDFFile();
            result.m_bytes = buffer.ToArray();
            using (var reader = DocLib.Instance.GetDocReader(result.m_bytes, new PageDimensions(1.0)))
                result.m_page_count = reader.GetPageCount();
            return result;
        }

        public int PageCount
        {
            get { return m_page_count; }
        }

        /// <summary>Renders page page_index (0-based) at dpi dots per inch on a white background.</summary>
        public Bitmap GetPageImage(int page_index, float dpi)
        {
            try
            {
                using (var reader = DocLib.Instance.GetDocReader(m_bytes, new PageDimensions(dpi / 72.0)))
                using (var page = reader.GetPageReader(page_index))
                {
                    int width = page.GetPageWidth();
                    int height = page.GetPageHeight();
                    byte[] bgra = page.GetImage();
                    using (Bitmap raw = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                    {
                        BitmapData data = raw.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                        for (int y = 0; y < height; y++)
                            Marshal.Copy(bgra, y * width * 4, data.Scan0 + y * data.Stride, width * 4);
                        raw.UnlockBits(data);
                        Bitmap result = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                        result.SetResolution(dpi, dpi);
                        using (Graphics g = Graphics.FromImage(result))
                        {
                            g.Clear(Color.White);
                            g.DrawImage(raw, 0, 0, width, height);
                        }
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                if (PageRenderingError != null)
                    PageRenderingError(this, new PageRenderingErrorEventArgs(ex.Message));
                throw;
            }
        }

        public void Dispose()
        {
            m_bytes = null;
        }
    }
}
