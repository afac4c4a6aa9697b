/*
 * Command codes for the Win32 HtmlHelp API, typed uint to match its command parameter.
 */
using System;

namespace ZenleZa.Fram.Framework.Win32.Consts
{
    [Flags]
    public enum HTMLHelpCommand : uint
    {
        HH_DISPLAY_TOPIC = 0x0000,
        HH_DISPLAY_TOC = 0x0001,
        HH_DISPLAY_INDEX = 0x0002,
        HH_DISPLAY_SEARCH = 0x0003,
        /// <summary>
        /// Values skip numbers; each matches its HtmlHelp header constant.
        /// </summary>
        HH_DISPLAY_TEXT_POPUP = 0x000E,
        HH_HELP_CONTEXT = 0x000F,
        HH_CLOSE_ALL = 0x0012,
    }
}
