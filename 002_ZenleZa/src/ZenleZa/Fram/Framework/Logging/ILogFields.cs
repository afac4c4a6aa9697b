/*
 * Collects named string fields; Add returns ILogFields, so calls can chain.
 */
namespace ZenleZa.Fram.Framework.Logging
{
    public interface ILogFields
    {
        ILogFields Add(string name, string value);
        string Aggregated { get; }
    }
}
