namespace ZenleZa.Fram.Framework.Signing
{
    /// <summary>
    /// Common type of the certificate wrappers, so either kind can be handed on as one value.
    /// </summary>
    public interface IX509Certificate2Facade
    {
    }
}
