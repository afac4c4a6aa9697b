/*
 * Win32 window message codes as int constants, for comparing against the message a window
 * procedure receives.
 */
namespace ZenleZa.Fram.Framework.Win32.Consts
{
    public static class Messages
    {
        public const int WM_DESTROY = 0x0002;
        public const int WM_SHOWWINDOW = 0x0018;
        public const int WM_GETDLGCODE = 0x0087;
        public const int WM_COMMANDHELP = 0x365;
    }
}
