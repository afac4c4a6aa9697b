/*
 * COM-visible task close actions with explicit numeric values 0 through 3.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [Guid("33DC81C7-A5E7-4E83-9283-F099DD678A9E")]
    public enum FramTaskCloseAction
    {
        ftcWait = 0,
        ftcCancel = 1,
        ftcBlockClosing = 2,
        ftcShowWindow = 3
    }

}
