/*
 * Describes a fixed endpoint hierarchy. A static table maps each parent endpoint to its direct
 * child endpoints, and feAll is given every value of the enum. GetDependencies reads that table,
 * and IncludeInConfig marks which endpoints are left out of the configuration listing.
 * ConfigDescription supplies the label that IFramEndpointConfigExtensions.Format writes above each
 * entry. The table is built once in the static constructor, and this class does not change it
 * afterwards.
 */
using Framework;
using System.Collections.Generic;

namespace ZenleZa.Fram.Framework.Endpoints
{
    public static class FramEndpointExtensions
    {
        /// <summary>
        /// The table is one level deep: apart from feAll, no child listed here has an entry of its
        /// own, so a lookup on a child falls through to EmptyDependencies.
        /// </summary>
        private static readonly Dictionary<FramEndpoint, List<FramEndpoint>> EndpointDependencies;
        /// <summary>
        /// A single shared instance is returned for every endpoint without an entry, so callers get
        /// an empty sequence instead of null.
        /// </summary>
        private static readonly List<FramEndpoint> EmptyDependencies;
        
        static FramEndpointExtensions()
        {
            EndpointDependencies = new Dictionary<FramEndpoint, List<FramEndpoint>>
            {
                {
                    FramEndpoint.feClientAccount, new List<FramEndpoint>
                    {
                        FramEndpoint.feClientAccountBase,
                        FramEndpoint.feClientAccountFrontendBase,
                        FramEndpoint.feStorage,
                        FramEndpoint.feServiceBus,
                        FramEndpoint.feLicenseServer,
                        FramEndpoint.feFastPayments,
                        FramEndpoint.feOfficeSite,
                        FramEndpoint.feDeimos,
                        FramEndpoint.feKSeF,
                        FramEndpoint.feECBFxRates,
                        FramEndpoint.fePushNotifications,
                        FramEndpoint.feSMS,
                        FramEndpoint.feDocumentsGateway
                    }
                },
                {
                    FramEndpoint.feJpkConnector, new List<FramEndpoint>
                    {
                        FramEndpoint.feJpkConnectorInitUpload,
                        FramEndpoint.feJpkConnectorFinishUpload,
                        FramEndpoint.feJpkConnectorStatus
                    }
                },
                {
                    FramEndpoint.feEsfConnector, new List<FramEndpoint>
                    {
                        FramEndpoint.feEsfConnectorInit,
                        FramEndpoint.feEsfConnectorFinish,
                        FramEndpoint.feEsfConnectorStatus
                    }
                },
                {
                    FramEndpoint.feeArchiwizacja, new List<FramEndpoint>
                    {
                        FramEndpoint.feeArchiwizacjaTransfer
                    }
                }
            };

            // Add all dependencies of "feAll" endpoint
            EmptyDependencies = new List<FramEndpoint>();
            // feAll is filled after the literal table, from Enum.GetValues. Every enum member,
            // feAll itself included, lands in its list, and a member added to the enum later joins
            // it with no change here.
            EndpointDependencies.Add(FramEndpoint.feAll, new List<FramEndpoint>());

            foreach (FramEndpoint endpoint in System.Enum.GetValues(typeof(FramEndpoint)))
            {
                EndpointDependencies[FramEndpoint.feAll].Add(endpoint);
            }
        }

        /// <summary>
        /// Returns the stored list itself, one level only. For example, feJpkConnector yields its
        /// three Jpk children, while feJpkConnectorStatus has no key and yields the empty list.
        /// </summary>
        public static IEnumerable<FramEndpoint> GetDependencies(this FramEndpoint endpoint)
        {
            if (EndpointDependencies.ContainsKey(endpoint))
            {
                return EndpointDependencies[endpoint];
            }

            return EmptyDependencies;
        }

        /// <summary>
        /// Returns false for the first five children of feClientAccount and for all Jpk, Esf and
        /// e-archiwizacja children. It also returns false for feViesConnector and
        /// feJpkConnectorStatusStaraBramka, which have no parent in the table. The other eight
        /// children of feClientAccount, such as feKSeF or feSMS, return true and are listed on
        /// their own.
        /// </summary>
        public static bool IncludeInConfig(this FramEndpoint endpoint)
        {
            switch (endpoint)
            {
                case FramEndpoint.feClientAccountBase:
                case FramEndpoint.feClientAccountFrontendBase:
                case FramEndpoint.feStorage:
                case FramEndpoint.feServiceBus:
                case FramEndpoint.feLicenseServer:
                case FramEndpoint.feJpkConnectorInitUpload:
                case FramEndpoint.feJpkConnectorFinishUpload:
                case FramEndpoint.feJpkConnectorStatus:
                case FramEndpoint.feEsfConnectorInit:
                case FramEndpoint.feEsfConnectorFinish:
                case FramEndpoint.feEsfConnectorStatus:
                case FramEndpoint.feViesConnector:
                case FramEndpoint.feJpkConnectorStatusStaraBramka:
                case FramEndpoint.feeArchiwizacjaTransfer:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Gives the label that Format writes above an endpoint entry. None of the fourteen
        /// endpoints that IncludeInConfig excludes has a case here, so they fall to the
        /// placeholder.
        /// </summary>
        public static string ConfigDescription(this FramEndpoint endpoint)
        {
            switch (endpoint)
            {
                case FramEndpoint.feAll:
                    return "Wszystkie usługi";
                case FramEndpoint.feClientAccount:
                    return "Konto ZenleZa";
                case FramEndpoint.feFastPayments:
                    return "Szybkie płatności";
                case FramEndpoint.feOfficeSite:
                    return "Portal biura (fobos)";
                case FramEndpoint.feDeimos:
                    return "Portal dokumentów (deimos)";
                case FramEndpoint.feKSeF:
                    return "KSeF";
                case FramEndpoint.feKSeF2:
                    return "KSeF 2.0";
                case FramEndpoint.feECBFxRates:
                    return "Kursy walut ECB";
                case FramEndpoint.feTelemetryConnector:
                    return "Telemetria";
                case FramEndpoint.feOnlineParameters:
                    return "Parametry online";
                case FramEndpoint.feGusConnector:
                    return "GUS";
                case FramEndpoint.fePortalPodatkowy:
                    return "Rejestr podatników VAT (portal podatkowy)";
                case FramEndpoint.feJpkConnector:
                    return "JPK";
                case FramEndpoint.feEsfConnector:
                    return "e-sprawozdania";
                case FramEndpoint.feSMS:
                    return "Usługa SMS";
                case FramEndpoint.feEDeklaracje:
                    return "e-deklaracje";
                case FramEndpoint.feBankowoscElektroniczna:
                    return "Bankowość elektroniczna";
                case FramEndpoint.fePushNotifications:
                    return "Powiadomienia push";
                case FramEndpoint.feeAbonament:
                    return "e-abonament";
                case FramEndpoint.feeArchiwizacja:
                    return "e-archiwizacja";
                case FramEndpoint.feRejestracjaLicencji:
                    return "secure2.vendor.example (rejestracja licencji, aktywacja, zgłaszanie sugestii)";
                case FramEndpoint.feUslugiMaryny:
                    return "ws.vendor.example (kursy walut, parametry podatkowe, licencje Navireo, oddziały Navireo (Oddział+), rejestracja rozszerzeń licencji w GT, zmiana typu abonamentu w GT)";
                case FramEndpoint.feDocumentsGateway:
                    return "Gateway (portal dokumentów)";
                case FramEndpoint.feInsMail:
                    return "InsMail";
                // Any enum member without a case, including one added later, gets this placeholder
                // instead of an error.
                default:
                    return "<<<Brak uzupełnionego opisu usługi>>>";
            }
        }
    }
}
