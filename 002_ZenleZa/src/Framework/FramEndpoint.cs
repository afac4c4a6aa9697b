/*
 * Identifies each remote endpoint the endpoint registry can configure. FramEndpointsImpl parses
 * these names from a text file after removing their two-character prefix, so feKSeF is written as
 * ksef and feAll as all.
 */
namespace Framework
{
    public enum FramEndpoint
    {
        // IMPORTANT! Tylko uzupełnianie enuma z kolejnymi wartościami

        feAll = -1,
        feClientAccount = 0,
        feClientAccountBase,
        feClientAccountFrontendBase,
        feStorage,
        feServiceBus,
        feLicenseServer,
        feFastPayments,
        feOfficeSite,
        feDeimos,
        /// <summary>
        /// Value 9 is skipped, and every member after this one takes the next number from 10
        /// upward, so feTelemetryConnector is 11.
        /// </summary>
        feECBFxRates = 10,
        feTelemetryConnector,
        feOnlineParameters,
        feGusConnector,
        feViesConnector,
        fePortalPodatkowy,
        feJpkConnector,
        feJpkConnectorInitUpload,
        feJpkConnectorFinishUpload,
        feJpkConnectorStatus,
        feJpkConnectorStatusStaraBramka,
        feEsfConnector,
        feEsfConnectorInit,
        feEsfConnectorFinish,
        feEsfConnectorStatus,
        feSMS,
        feEDeklaracje,
        feBankowoscElektroniczna,
        fePushNotifications,
        feRejestracjaLicencji,
        feUslugiMaryny,
        feeAbonament,
        feeArchiwizacja,
        feeArchiwizacjaTransfer,
        fePortfel,
        feKSeF,
        feDocumentsGateway,
        feInsMail,
        feKSeF2,
        feInsMonitor,
    }
}
