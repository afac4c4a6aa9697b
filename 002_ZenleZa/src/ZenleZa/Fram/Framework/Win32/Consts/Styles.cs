/*
 * Win32 window style bits as int constants, ORed together to build a window's style value.
 */
namespace ZenleZa.Fram.Framework.Win32.Consts
{
    public static class Styles
    {
        public const int WS_MAXIMIZEBOX = 0x00010000;
        public const int WS_MINIMIZEBOX = 0x00020000;
        public const int WS_CLIPCHILDREN = 0x02000000;
        public const int WS_CLIPSIBLINGS = 0x04000000;
        public const int WS_VISIBLE = 0x10000000;
        /// <summary>
        /// Example: WS_CHILD | WS_VISIBLE gives 0x50000000.
        /// </summary>
        public const int WS_CHILD = 0x40000000;
    }
}
