/*
 * Scans through a Scanner whose pages come from PNG files in a temporary folder named by
 * EZTWAIN_SOURCE_DIR, then checks what the end-of-scan event delivers. xUnit builds a new instance
 * per test, so each test gets its own empty folder, set in the constructor and cleared and deleted
 * in Dispose. Scan counts the events and collects every frame size of each delivered image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Elredor.ContamaticaUtils;
using Xunit;

namespace Accounting.Tests
{
    /// <summary>
    /// Scans through the EZTwain stand-in (stubs/EZTwain), whose device is the folder named by
    /// EZTWAIN_SOURCE_DIR.
    /// </summary>
    public class ScannerTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix keeps each test's folder apart from others in the temp directory.
        /// </summary>
        private readonly string source = Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N"));

        public ScannerTests()
        {
            Directory.CreateDirectory(source);
            Environment.SetEnvironmentVariable("EZTWAIN_SOURCE_DIR", source);
        }

        public void Dispose()
        {
            // The variable is cleared first; the folder is then deleted together with its page
            // files.
            Environment.SetEnvironmentVariable("EZTWAIN_SOURCE_DIR", null);
            Directory.Delete(source, true);
        }

        /// <summary>
        /// Writes one solid-colour PNG of the given size, which the tests expect back as one
        /// scanned page.
        /// </summary>
        private void AddPage(string name, int width, int height, Color color)
        {
            using (Bitmap page = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(page))
                    g.Clear(color);
                page.Save(Path.Combine(source, name), ImageFormat.Png);
            }
        }

        /// <summary>
        /// The handler counts events and asserts 300 dpi. The count is copied only after Acquire
        /// returns, so it includes only events raised before then.
        /// </summary>
        private static List<Size> Scan(out int events)
        {
            List<Size> pages = new List<Size>();
            int count = 0;
            Scanner scanner = new Scanner(null);
            scanner.EndScanEvent += stream =>
            {
                count++;
                using (Image image = Image.FromStream(stream))
                {
                    int frames = image.GetFrameCount(FrameDimension.Page);
                    for (int i = 0; i < frames; i++)
                    {
                        image.SelectActiveFrame(FrameDimension.Page, i);
                        pages.Add(image.Size);
                    }
                    Assert.Equal(300, (int)image.HorizontalResolution);
                }
            };
            scanner.Acquire(false, true, 0);
            events = count;
            return pages;
        }

        [Fact]
        public void ScanDeliversTheFeederPagesAsOneMultipageImage()
        {
            AddPage("page1.png", 40, 30, Color.Red);
            AddPage("page2.png", 20, 10, Color.Blue);

            int events;
            List<Size> pages = Scan(out events);

            // Two files give one event whose image has two frames, sized as page1 then page2.
            Assert.Equal(1, events);
            Assert.Equal(new[] { new Size(40, 30), new Size(20, 10) }, pages);
        }

        [Fact]
        public void ScanWithAnEmptyFeederDeliversNothing()
        {
            int events;
            // With no files the handler never runs, so its 300-dpi check is not reached either.
            Scan(out events);

            Assert.Equal(0, events);
        }
    }
}
