using System.ComponentModel;

namespace ZenleZa.Fram.Framework.Utils
{
    public static class FramErrors
    {
        /// <summary>
        /// The system's message for an HRESULT of the Win32 facility (0x8007xxxx); any other
        /// HRESULT gives an empty string.
        /// </summary>
        public static string FormatMessage(int hresult)
        {
            if (((uint)hresult & 0xFFFF0000) != 0x80070000)
            {
                return string.Empty;
            }

            return new Win32Exception(hresult & 0xFFFF).Message;
        }
    }
}
