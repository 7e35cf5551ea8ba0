/*
 * Acquires scanned pages into a temporary multipage TIFF and hands that file to subscribers as a
 * stream. The constructor checks two registry keys and, when either exists, builds the ActiveX
 * scan control and parents it to the given form. Acquire first tries to open that control and scan
 * through it. If the control is absent, fails to open or throws, Acquire falls back to the default
 * TWAIN source. Either way it then raises EndScanEvent with the open file, closes the stream,
 * closes the TWAIN source and deletes the temporary file.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using Weldaria.EZTwain;
using Microsoft.Win32;
using AxFiScnLib;
using Elredor.ContamaticaUtils.Properties;
using System.Diagnostics;

namespace Elredor.ContamaticaUtils
{
    public class Scanner
    {
        /// <summary>
        /// Handlers get a stream over the scanned file; Acquire closes the stream and deletes the
        /// file as soon as the handlers return, so they must read or copy it before returning.
        /// </summary>
        public delegate void EndScanEventHandler(Stream stream);

        /// <summary>
        /// Captured once when the Scanner is built; it is the parent window for the TWAIN calls and
        /// for StartScan.
        /// </summary>
        private IntPtr m_hWnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

        // FUJITU
        private bool fujitsuDriverInstalled;
        /// <summary>
        /// Stays null when the registry keys are missing or building the control throws; Acquire
        /// then reaches the TWAIN path through its catch blocks.
        /// </summary>
        private AxFiScn theFiScn;

        public Scanner(System.Windows.Forms.Form form)
        {
            EZTwain.SetVendorKey(@"YOUR_VENDOR_NAME", 0);

            // Both the plain key and the Wow6432Node key are checked, so a driver registered under
            // either registry view counts as installed.
            RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\FUJITSU\\ScanToFile");
            RegistryKey reg1 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\FUJITSU\\ScanToFile");

            fujitsuDriverInstalled = ((reg != null) || (reg1 != null));
            if (reg != null)
                reg.Close();
            if (reg1 != null)
                reg1.Close();

            if (fujitsuDriverInstalled)
            {
                // Attempt to open the object
                try
                {
                    this.theFiScn = new AxFiScn();
                    this.theFiScn.Enabled = true;
                    this.theFiScn.Location = new System.Drawing.Point(0, 0);
                    this.theFiScn.Name = "theFiScn";
                    // The control's saved state comes from the project resources; any failure here
                    // is swallowed and leaves the control unusable, which Acquire treats as a
                    // failed open.
                    this.theFiScn.OcxState = ((System.Windows.Forms.AxHost.State)(Resources.theFiScn_OcxState));
                    this.theFiScn.Size = new System.Drawing.Size(0, 0);
                    // Without a parent form, FindForm in Acquire returns null and OpenScanner
                    // throws, so every scan goes through TWAIN.
                    if (form != null)
                        form.Controls.Add(theFiScn);
                }
                catch
                {

                }
            }
        }

        public event EndScanEventHandler EndScanEvent;

        public void Acquire(bool showWindow, bool useDefaultSettings, int profile)
        {
            string fileName = string.Empty;
            FileStream stream = null;

            bool acquired = false;

            bool scanner_opened = false;
            int scanner_rt = 0;
            if (fujitsuDriverInstalled)
            {
                try
                {
                    scanner_rt = theFiScn.OpenScanner(theFiScn.FindForm().Handle.ToInt32());
                    // Return codes 2 and -1 mean the control did not open; any other value is
                    // taken as opened.
                    scanner_opened = !((scanner_rt == 2) || (scanner_rt == -1));
                }
                catch
                {
                    scanner_opened = false;
                }
            }

            try
            {
                if (scanner_opened)
                {
                    // A false result here keeps scanner_opened true, so TWAIN is not tried; only
                    // an exception switches to the fallback.
                    acquired = FujitsuAcquire(showWindow, out fileName, useDefaultSettings, profile);
                }
            }
            catch
            {
                scanner_opened = false;
            }

            if (!scanner_opened)
            {
                acquired = TwainAcquire(showWindow, out fileName);
            }

            if (acquired && (EndScanEvent != null))
            {
                // TwainAcquire returns true whenever the source opens, so the file can still be
                // missing at this point.
                if (File.Exists(fileName))
                {
                    stream = new FileStream(fileName, FileMode.Open);
                    EndScanEvent(stream);
                }
            }

            if (stream != null)
            {
                stream.Close();
                stream.Dispose();
                stream = null;
            }

            // Runs on every call, whichever path did the scan.
            EZTwain.CloseSource();

            // fileName is empty when nothing was acquired, and File.Exists is false for an empty
            // path, so nothing is deleted then.
            if (File.Exists(fileName))
                File.Delete(fileName);
        }

        /// <summary>
        /// Scans from the feeder at 300 DPI in RGB, duplex, with blank-page skipping and deskew,
        /// into a new .tif in the temp folder. Returns true as soon as the source opens, without
        /// checking the transfer; returns false with an empty fileName otherwise.
        /// </summary>
        private bool TwainAcquire(bool showWindow, out string fileName)
        {
            fileName = string.Empty;

            if (EZTwain.OpenDefaultSource())
            {
                EZTwain.SetHideUI(!showWindow);
                EZTwain.SetResolution(300);
                EZTwain.SetPixelType(Weldaria.EZTwain.EZTwain.TWPT_RGB);
                EZTwain.SelectFeeder(true);
                EZTwain.EnableDuplex(true);
                EZTwain.SetBlankPageMode(1);
                EZTwain.SetAutoDeskew(1);
                // -1 asks TWAIN for all available pages instead of a fixed count.
                EZTwain.SetXferCount(-1);
                EZTwain.SetAutoScan(true);
                EZTwain.SetMultiTransfer(true);

                fileName = Path.GetTempPath() + Guid.NewGuid().ToString() + ".tif";

                EZTwain.AcquireMultipageFile(m_hWnd, fileName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Points the control at a temp path named after a new GUID, writing a multipage TIFF, then
        /// applies either the numbered TWAIN template or a fixed black-and-white setup, and starts
        /// the scan.
        /// </summary>
        private bool FujitsuAcquire(bool showWindow, out string fileName, bool useDefaultSettings, int profile)
        {
            int rc = 0;

            string guid = Guid.NewGuid().ToString();
            fileName = Path.GetTempPath() + guid;

            theFiScn.ShowSourceUI = showWindow;
            theFiScn.CloseSourceUI = showWindow;
            theFiScn.ScanTo = (short)ScanToOptions.File;
            theFiScn.FileType = (short)ImageTypes.MultiPageTIFF;
            theFiScn.FileName = fileName;
            theFiScn.Overwrite = (short)OverwriteMode.Overwrite;

            // With a template, only the output settings above are fixed; all image settings come
            // from the selected profile.
            if (!useDefaultSettings)
            {
                theFiScn.SourceCurrentScan = true;
                theFiScn.SetTWAINTemplateSelect(profile);
            }
            else
            {
                theFiScn.Outline = (short)ScanningFilesOutlines.DoNotUse;
                theFiScn.ScanTo = (short)ScanToOptions.File;
                theFiScn.FileType = (short)ImageTypes.MultiPageTIFF;
                theFiScn.FileName = fileName;
                theFiScn.Overwrite = (short)OverwriteMode.Overwrite;
                theFiScn.CompressionType = (short)CompressionMethods.CCITTGroup4;
                theFiScn.JpegQuality = (short)JpegQualityOptions.AutomaticQuality;
                theFiScn.PixelType = (short)PixelTypes.BlackAndWhite;
                theFiScn.Resolution = (short)Resolutions.CustomResolution;
                theFiScn.CustomResolution = (short)300;
                theFiScn.PaperSupply = (short)PaperSupplyOptions.ADF;
                theFiScn.LongPage = false;
                theFiScn.NoiseRemoval = (short)NoiseRemoveLevels.Standard;
                theFiScn.MultiFeed = (short)MultiFeedDetectionLevels.Medium;
                theFiScn.SkipWhitePage = (short)SkipEmptyPageOption.UpToDuringFacingPage;
                theFiScn.SkipBlackPage = (short)EmptyBlackPageDetectionLevels.UpToDuringFrontAndBackPage;
                theFiScn.AutoBorderDetection = true;
                theFiScn.SourceCurrentScan = false;
                theFiScn.SilentMode = false;
                theFiScn.Indicator = true;
                theFiScn.OverScan = (short)OverScanDetectionLevels.Off;
            }

            // Return codes -1 and 1 count as failure; any other value counts as success.
            rc = theFiScn.StartScan(m_hWnd.ToInt32());

            if (rc == -1)
                return false;

            if (rc == 1)
                return false;

            // Controlla che il file di output con estensione .img esista
            string[] files = Directory.GetFiles(Path.GetTempPath(), guid + ".img");
            // When a GUID.img file exists it becomes the result; otherwise fileName stays the
            // extensionless path and Acquire skips the event if that file is missing.
            if (files.Length > 0)
                fileName = files[0];

            return true;
        }

        /// <summary>
        /// Shows the TWAIN source chooser; the choice matters for the fallback path, which opens
        /// the default source.
        /// </summary>
        public void SelectImageSource()
        {
            EZTwain.SelectImageSource(m_hWnd);
        }
    }
}
