/*
 * Extends IFramEndpoints with one read-only IFramEndpointConfig per named external service, plus
 * Load and Save. No property has a setter, so Load and Save are the only members here that act on
 * the settings.
 */
using Framework;

namespace ZenleZa.Fram.Framework.Endpoints
{
    public interface IFramEndpointsEx : IFramEndpoints
    {
        IFramEndpointConfig TelemetryConnector { get; }

        IFramEndpointConfig OnlineParameters { get; }

        IFramEndpointConfig ClientAccount { get; }

        IFramEndpointConfig ClientAccountBase { get; }

        IFramEndpointConfig ClientAccountFrontendBase { get; }

        IFramEndpointConfig Storage { get; }

        IFramEndpointConfig ServiceBus { get; }

        IFramEndpointConfig LicenseServer { get; }

        IFramEndpointConfig FastPayments { get; }

        IFramEndpointConfig OfficeSite { get; }

        /// <summary>
        /// Used by its name as it stands; the interface says nothing about it beyond its type.
        /// </summary>
        IFramEndpointConfig Deimos { get; }

        IFramEndpointConfig KSeF { get; }

        /// <summary>
        /// A separate entry from KSeF, so the two can be configured independently; nothing here
        /// links them.
        /// </summary>
        IFramEndpointConfig KSeF2 { get; }

        IFramEndpointConfig ECBFxRates { get; }

        IFramEndpointConfig GusConnector { get; }

        IFramEndpointConfig ViesConnector { get; }

        IFramEndpointConfig PortalPodatkowy { get; }

        IFramEndpointConfig JpkConnector { get; }

        /// <summary>
        /// JPK has a general connector entry and one entry for each upload step (init, finish,
        /// status), so each step's endpoint can differ.
        /// </summary>
        IFramEndpointConfig JpkConnectorInitUpload { get; }

        IFramEndpointConfig JpkConnectorFinishUpload { get; }

        IFramEndpointConfig JpkConnectorStatus { get; }

        /// <summary>
        /// A second status entry alongside JpkConnectorStatus, configured on its own.
        /// </summary>
        IFramEndpointConfig JpkConnectorStatusStaraBramka { get; }

        IFramEndpointConfig EsfConnector { get; }

        /// <summary>
        /// The ESF connector follows the same split as JPK: a general entry plus init, finish and
        /// status.
        /// </summary>
        IFramEndpointConfig EsfConnectorInit { get; }

        IFramEndpointConfig EsfConnectorFinish { get; }

        IFramEndpointConfig EsfConnectorStatus { get; }

        IFramEndpointConfig SMS { get; }

        IFramEndpointConfig EDeklaracje { get; }

        IFramEndpointConfig BankowoscElektroniczna { get; }

        IFramEndpointConfig PushNotifications { get; }

        IFramEndpointConfig eAbonament { get; }

        IFramEndpointConfig eArchiwizacja { get; }

        IFramEndpointConfig eArchiwizacjaTransfer { get; }

        IFramEndpointConfig Portfel { get; }

        IFramEndpointConfig DocumentsGateway { get; }
        IFramEndpointConfig InsMonitor { get; }
        /// <summary>
        /// Takes no arguments and returns nothing; where settings come from and how failures
        /// surface is left to the implementation.
        /// </summary>
        void Load();
        /// <summary>
        /// Also parameterless; pairs with Load.
        /// </summary>
        void Save();
    }
}
