/*
 * Mirrors the Win32 RECT; sequential layout keeps the four ints in native order for interop.
 */
using System.Runtime.InteropServices;

namespace ZenleZa.Fram.Framework.Win32.Consts
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
