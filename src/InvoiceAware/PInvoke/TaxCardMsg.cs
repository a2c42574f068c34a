/*
 * Declares the user32 calls and the COPYDATASTRUCT used to pass a byte buffer to another window
 * with WM_COPYDATA. The struct's field order dwData, cbData, lpData matches the native layout.
 */
using System;
using System.Runtime.InteropServices;
using Aisino.FTaxBase;
using PInvoke;
using System.CodeDom.Compiler;

namespace InvoiceAware.PInvoke
{
    class Win32
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Ansi)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Ansi)]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);
    }
}

namespace PInvoke
{
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public uint cbData;
        public IntPtr lpData;
    }

    [Flags]
    public enum WinMsg : int
    {
        WM_USER = 1024,
        WM_COPYDATA = 74,
    }
}
