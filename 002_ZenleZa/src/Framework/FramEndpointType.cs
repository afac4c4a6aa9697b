/*
 * Environment kinds for endpoints, parsed from files without the fet prefix.
 */
namespace Framework
{
    public enum FramEndpointType
    {
        fetProd,
        fetTest,
        fetDev,
        fetStage,
        fetCrashTest,
    }
}
