/*
 * Imports the Win32 WNetGetConnection function from mpr.dll, which returns the network name mapped
 * to a local device name.
 */
using System.Text;
using System.Runtime.InteropServices;

static class NetworkNative
{
    [DllImport("mpr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi, SetLastError = true)]
    public static extern int WNetGetConnection(string localName, System.Text.StringBuilder remoteName, ref int length);
}
