/*
 * Keeps one process-wide table of endpoint configurations and lets callers choose an environment
 * type for each endpoint. The static constructor reads an embedded JSON resource that maps each
 * endpoint to a URL per environment type, builds one config per endpoint and links each config to
 * the configs it depends on. Load and LoadDefaults(path) then apply overrides from a text file of
 * name: type lines. Save writes back the feAll type plus each endpoint whose type differs from it.
 * All state is static, so every instance reads and changes the same configs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Framework;
using Newtonsoft.Json;

namespace ZenleZa.Fram.Framework.Endpoints
{
    public class FramEndpointsImpl : IFramEndpointsEx
    {
        #region Private

        /// <summary>
        /// Manifest name of the embedded JSON. If the resource is absent or empty, configs stays
        /// empty and every lookup returns null.
        /// </summary>
        private static readonly string DefaultEndpointsResource = "ZenleZa.Fram.Framework.DefaultEndpoints.json";
        /// <summary>
        /// Path of the text override file, shared by all instances. Load and Save use whatever path
        /// LoadDefaults(path) last set.
        /// </summary>
        public static string EndpointsFile;
        /// <summary>
        /// Maps endpoint to environment type to URL, as deserialized from the resource.
        /// </summary>
        private static Dictionary<FramEndpoint, Dictionary<FramEndpointType, string>> defaults = new Dictionary<FramEndpoint, Dictionary<FramEndpointType, string>>();
        /// <summary>
        /// Holds one config per endpoint key in defaults; lookups scan it linearly and take the
        /// first match.
        /// </summary>
        private static List<FramEndpointConfigImpl> configs = new List<FramEndpointConfigImpl>();

        /// <summary>
        /// Runs once before the type is first used, so the defaults exist before any instance reads
        /// a config.
        /// </summary>
        static FramEndpointsImpl()
        {
            LoadDefaults();
        }

        #endregion

        #region IFramEndpoints

        /// <summary>
        /// Returns an entry from the shared list, so changes made through the returned config are
        /// seen by every instance.
        /// </summary>
        public IFramEndpointConfig GetConfig(FramEndpoint endpoint)
        {
            return GetConfigImpl(endpoint);
        }

        #endregion

        #region IFramEndpointsEx

        /// <summary>
        /// Sets the shared override path and applies it at once. A path that does not exist leaves
        /// configs unchanged but still becomes the target of Save.
        /// </summary>
        public void LoadDefaults(string path)
        {
            EndpointsFile = path;
            ReadEndpointsFile();
        }

        #endregion

        #region IFramEnvironment

        /// <summary>
        /// Each property below forwards to GetConfig for one fixed endpoint and returns null when
        /// the resource had no entry for it.
        /// </summary>
        public IFramEndpointConfig TelemetryConnector
        {
            get { return GetConfig(FramEndpoint.feTelemetryConnector); }
        }

        public IFramEndpointConfig OnlineParameters
        {
            get { return GetConfig(FramEndpoint.feOnlineParameters); }
        }

        public IFramEndpointConfig ClientAccount
        {
            get { return GetConfig(FramEndpoint.feClientAccount); }
        }

        public IFramEndpointConfig ClientAccountBase
        {
            get { return GetConfig(FramEndpoint.feClientAccountBase); }
        }

        public IFramEndpointConfig ClientAccountFrontendBase
        {
            get { return GetConfig(FramEndpoint.feClientAccountFrontendBase); }
        }

        public IFramEndpointConfig Storage
        {
            get { return GetConfig(FramEndpoint.feStorage); }
        }

        public IFramEndpointConfig ServiceBus
        {
            get { return GetConfig(FramEndpoint.feServiceBus); }
        }

        public IFramEndpointConfig LicenseServer
        {
            get { return GetConfig(FramEndpoint.feLicenseServer); }
        }

        public IFramEndpointConfig FastPayments
        {
            get { return GetConfig(FramEndpoint.feFastPayments); }
        }

        public IFramEndpointConfig OfficeSite
        {
            get { return GetConfig(FramEndpoint.feOfficeSite); }
        }

        public IFramEndpointConfig Deimos
        {
            get { return GetConfig(FramEndpoint.feDeimos); }
        }

        public IFramEndpointConfig KSeF
        {
            get { return GetConfig(FramEndpoint.feKSeF); }
        }

        public IFramEndpointConfig KSeF2
        {
            get { return GetConfig(FramEndpoint.feKSeF2); }
        }

        public IFramEndpointConfig ECBFxRates
        {
            get { return GetConfig(FramEndpoint.feECBFxRates); }
        }

        public IFramEndpointConfig GusConnector
        {
            get { return GetConfig(FramEndpoint.feGusConnector); }
        }

        public IFramEndpointConfig ViesConnector
        {
            get { return GetConfig(FramEndpoint.feViesConnector); }
        }

        public IFramEndpointConfig PortalPodatkowy
        {
            get { return GetConfig(FramEndpoint.fePortalPodatkowy); }
        }

        public IFramEndpointConfig JpkConnector
        {
            get { return GetConfig(FramEndpoint.feJpkConnector); }
        }

        public IFramEndpointConfig JpkConnectorInitUpload
        {
            get { return GetConfig(FramEndpoint.feJpkConnectorInitUpload); }
        }

        public IFramEndpointConfig JpkConnectorFinishUpload
        {
            get { return GetConfig(FramEndpoint.feJpkConnectorFinishUpload); }
        }

        public IFramEndpointConfig JpkConnectorStatus
        {
            get { return GetConfig(FramEndpoint.feJpkConnectorStatus); }
        }

        public IFramEndpointConfig JpkConnectorStatusStaraBramka
        {
            get { return GetConfig(FramEndpoint.feJpkConnectorStatusStaraBramka); }
        }

        public IFramEndpointConfig EsfConnector
        {
            get { return GetConfig(FramEndpoint.feEsfConnector); }
        }

        public IFramEndpointConfig EsfConnectorInit
        {
            get { return GetConfig(FramEndpoint.feEsfConnectorInit); }
        }

        public IFramEndpointConfig EsfConnectorFinish
        {
            get { return GetConfig(FramEndpoint.feEsfConnectorFinish); }
        }

        public IFramEndpointConfig EsfConnectorStatus
        {
            get { return GetConfig(FramEndpoint.feEsfConnectorStatus); }
        }

        public IFramEndpointConfig SMS
        {
            get { return GetConfig(FramEndpoint.feSMS); }
        }

        public IFramEndpointConfig EDeklaracje
        {
            get { return GetConfig(FramEndpoint.feEDeklaracje); }
        }

        public IFramEndpointConfig BankowoscElektroniczna
        {
            get { return GetConfig(FramEndpoint.feBankowoscElektroniczna); }
        }

        public IFramEndpointConfig PushNotifications
        {
            get { return GetConfig(FramEndpoint.fePushNotifications); }
        }

        public IFramEndpointConfig RejestracjaLicencji
        {
            get { return GetConfig(FramEndpoint.feRejestracjaLicencji); }
        }

        public IFramEndpointConfig UslugiMaryny
        {
            get { return GetConfig(FramEndpoint.feUslugiMaryny); }
        }

        public IFramEndpointConfig eAbonament
        {
            get { return GetConfig(FramEndpoint.feeAbonament); }
        }

        public IFramEndpointConfig eArchiwizacja
        {
            get { return GetConfig(FramEndpoint.feeArchiwizacja); }
        }

        public IFramEndpointConfig eArchiwizacjaTransfer
        {
            get { return GetConfig(FramEndpoint.feeArchiwizacjaTransfer); }
        }

        public IFramEndpointConfig Portfel
        {
            get { return GetConfig(FramEndpoint.fePortfel); }
        }

        public IFramEndpointConfig DocumentsGateway
        {
            get { return GetConfig(FramEndpoint.feDocumentsGateway); }
        }

        public IFramEndpointConfig InsMail
        {
            get { return GetConfig(FramEndpoint.feInsMail); }
        }

        public IFramEndpointConfig InsMonitor
        {
            get { return GetConfig(FramEndpoint.feInsMonitor); }
        }

        /// <summary>
        /// Reapplies the override file at EndpointsFile; endpoints the file does not mention keep
        /// their current type.
        /// </summary>
        public void Load()
        {
            ReadEndpointsFile();
        }

        /// <summary>
        /// Overwrites EndpointsFile, so LoadDefaults(path) must have set a path first; a null path
        /// makes the write throw.
        /// </summary>
        public void Save()
        {
            SaveEndpointsFile();
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns the first config whose endpoint matches, or null if there is none.
        /// </summary>
        public static IFramEndpointConfig GetConfigImpl(FramEndpoint endpoint)
        {
            return configs.Where(c => c.Endpoint == endpoint).FirstOrDefault();
        }

        private static string GetResourceString(string resourceName)
        {
            // GetManifestResourceStream gives null for an unknown name, which leads to the null
            // return below.
            using (Stream stream = typeof(FramEndpointsImpl).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream != null)
                {
                    StreamReader reader = new StreamReader(stream);
                    return reader.ReadToEnd();
                }
            }

            return null;
        }

        private static void LoadDefaults()
        {
            string resourceJson = GetResourceString(DefaultEndpointsResource);
            if(String.IsNullOrEmpty(resourceJson))
                return;

            // Replaces the empty starting dictionary only when the resource has content.
            defaults = JsonConvert.DeserializeObject<Dictionary<FramEndpoint, Dictionary<FramEndpointType, string>>>(resourceJson);
            // configs must be fully assigned before the loop below, because GetConfigImpl searches
            // this static list to resolve dependencies.
            configs = defaults.Keys.Select(e => new FramEndpointConfigImpl(e, defaults[e])).ToList();
            configs.ForEach(c =>
            {
                // A dependency that is missing from the resource resolves to null and is passed to
                // AddDependency as null.
                foreach (var e in c.Endpoint.GetDependencies())
                    c.AddDependency(GetConfigImpl(e));
            });
        }

        private static void ReadEndpointsFile()
        {
            // File.Exists is false for a null or missing path, so nothing is read until a path is
            // set.
            if (!File.Exists(EndpointsFile))
                return;

            // Any exception, including a missing feAll config or an unreadable file, ends reading
            // quietly; lines applied before the failure stay applied.
            try
            {
                var imposedConfig = GetConfigImpl(FramEndpoint.feAll);
                // feAll is reset to prod first, so a file with no all line leaves it at prod
                // rather than at its previous type.
                imposedConfig.EndpointType = FramEndpointType.fetProd;

                foreach (var l in File.ReadLines(EndpointsFile))
                {
                    var line = l.Trim();
                    // Comment lines start with #. Blank lines split into a single part and are
                    // skipped by the length check.
                    if (line.StartsWith("#"))
                        continue;

                    // Exactly one colon is required. For example, ksef: test gives ksef and test,
                    // while a line with more colons is ignored.
                    var split = line.Split(':');
                    if (split.Length == 2)
                    {
                        try
                        {
                            // The prefix lengths drop fe and fet from the member names before
                            // comparing. An unknown name throws, and the inner catch skips that
                            // line.
                            var endpoint = ParseEnum<FramEndpoint>(split[0], 2);
                            var tpe = ParseEnum<FramEndpointType>(split[1], 3);
                            // Matches against the loaded configs, so a known enum name that is
                            // absent from the resource is skipped.
                            var config = configs.Where(e => e.Endpoint == endpoint).FirstOrDefault();
                            if (config == null)
                                continue;

                            config.EndpointType = tpe;
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        private void SaveEndpointsFile()
        {
            // The header documents the line format that ReadEndpointsFile parses.
            var header = "# nazwa endpointa: typ środowiska (prod/stage/dev/test)\n\n";
            var content = header;

            var configAll = GetConfig(FramEndpoint.feAll);
            content += configAll.Format();

            // If every config already has feAll's type, only the feAll line is needed; otherwise
            // each endpoint that differs gets its own line.
            if (!configs.All(c => c.EndpointType == configAll.EndpointType))
            {
                // Walks every enum value. IncludeInConfig filters which endpoints may be written,
                // and feAll is skipped because it is already written.
                foreach (FramEndpoint i in Enum.GetValues(typeof(FramEndpoint)))
                {
                    var config = GetConfig(i);
                    // For example, with feAll at prod and feKSeF at test, the file gets the feAll
                    // line plus one line for feKSeF.
                    if (i.IncludeInConfig() && i != FramEndpoint.feAll && config.EndpointType != configAll.EndpointType)
                        content += config.Format();
                }
            }
            // Replaces the whole file each time.
            File.WriteAllText(EndpointsFile, content);
        }

        /// <summary>
        /// Compares case-insensitively after trimming both sides. For FramEndpointType with
        /// prefixLength 3, fetStage becomes stage, so " Stage" matches. Throws when no member
        /// matches.
        /// </summary>
        private static EnumType ParseEnum<EnumType>(string stringValue, int prefixLength)
        {
            foreach (EnumType value in Enum.GetValues(typeof(EnumType)))
            {
                var current = value.ToString().Remove(0, prefixLength).ToLower().Trim();
                if (stringValue.ToLower().Trim() == current)
                    return value;
            }

            throw new Exception("enum not found");
        }
        #endregion
    }
}
