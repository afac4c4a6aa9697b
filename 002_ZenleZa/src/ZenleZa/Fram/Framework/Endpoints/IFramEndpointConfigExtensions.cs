/*
 * Tests an endpoint config's environment type, with fetTest and fetCrashTest both counting as
 * test. Format renders the config as a two-line text block for a configuration listing.
 */
using Framework;
using ZenleZa.Fram.Framework.FeatureFlags;

namespace ZenleZa.Fram.Framework.Endpoints
{
    public static class IFramEndpointConfigExtensions
    {
        public static bool IsProd(this IFramEndpointConfig config)
        {
            return config.EndpointType == FramEndpointType.fetProd;
        }

        public static bool IsStage(this IFramEndpointConfig config)
        {
            return config.EndpointType == FramEndpointType.fetStage;
        }

        public static bool IsTest(this IFramEndpointConfig config)
        {
            return (config.EndpointType == FramEndpointType.fetTest) || (config.EndpointType == FramEndpointType.fetCrashTest); 
        }

        public static bool IsDev(this IFramEndpointConfig config)
        {
            return config.EndpointType == FramEndpointType.fetDev;
        }

        public static string Format(this IFramEndpointConfig config)
        {
            // Drops the two-letter enum prefix and the three-letter type prefix. For example,
            // feKSeF set to fetProd gives "# KSeF", then "KSeF: Prod", then a blank line.
            return string.Format("# " + config.Endpoint.ConfigDescription() + "\n" + config.Endpoint.ToString().Remove(0, 2) + ": " + config.EndpointType.ToString().Remove(0, 3) + "\n\n");
        }
    }
}
