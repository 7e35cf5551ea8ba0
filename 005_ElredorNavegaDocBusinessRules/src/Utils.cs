/*
 * Static helpers in the global namespace: opening a PDF from a stream with PDFRender4NET, the temp
 * folder path, running an external program, and turning an exception chain into XML. None of them
 * keep state, so they can be called in any order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using O2S.Components.PDFRender4NET;

/// <summary>
/// Process, temp-folder and PDF helpers DocumentsImportBR calls through global::Utils.
/// </summary>
public static class Utils
{
    public static PDFFile CreatePDFFile(Stream pdf_stream)
    {
        return PDFFile.Open(pdf_stream);
    }

    public static string GetTempDir()
    {
        // Example: a temp path ending in a separator, such as C:\Temp\, comes back as C:\Temp, so
        // callers add their own separator.
        return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
    }

    /// <summary>Starts exe with args; waits for it (and collects its output into log) when wait_for_exit.</summary>
    public static bool ExecProcess(string exe, string args, bool wait_for_exit, bool show_window, ref string log)
    {
        try
        {
            ProcessStartInfo info = new ProcessStartInfo(exe, args);
            info.UseShellExecute = false;
            info.CreateNoWindow = !show_window;
            // Output is captured only when waiting. When not waiting, the method returns true as
            // soon as the process starts and leaves log unchanged.
            info.RedirectStandardOutput = wait_for_exit;
            using (Process process = Process.Start(info))
            {
                if (wait_for_exit)
                {
                    // All output is read before WaitForExit so the child cannot block on a full
                    // output pipe.
                    log = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            // Any failure, such as an executable that is not found, ends here: false, with the
            // message in log.
            log = ex.Message;
            return false;
        }
    }

    public static XElement ExceptionToXElement(Exception ex)
    {
        XElement result = new XElement("exception",
            new XElement("type", ex.GetType().FullName),
            new XElement("message", ex.Message),
            new XElement("stacktrace", ex.StackTrace));
        // Each InnerException nests as a child exception element, so the innermost one ends up
        // deepest.
        if (ex.InnerException != null)
            result.Add(ExceptionToXElement(ex.InnerException));
        return result;
    }
}
