/*
 * Enum with a single member whose value is set explicitly to 3.
 */
namespace ZenleZa.Fram.Framework.Utils
{
    public enum PracInstinctContext
    {
        PRLK_UP = 3
    }
}
