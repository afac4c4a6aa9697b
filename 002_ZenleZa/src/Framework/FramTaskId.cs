/*
 * Identifies kinds of background task across the COM boundary by explicit integer values, with
 * ftiAnonymous as 0.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [Guid("D0DC5E99-A899-4E0B-975B-33C980473DD6")]
    public enum FramTaskId
    {
        ftiAnonymous = 0,

        ftiKSeFSendPendingDocuments = 1,
        ftiGatewayReceive = 2,
        ftiKSeFReceiveStatuses = 3,
        ftiKSeFDownloadUPO = 4,
        ftiKSeFDownloadPendingUPO = 5,
        ftiKSeFSendDocuments = 6,

        ftiKSeFTokenCheck = 7,
        ftiKSeFTokenUpdate = 8,
        ftiKSeFTokenDelete = 9,

        ftiMIAutoSync = 10,
        ftiSMSAutoUpdate = 11,
        ftiExtensionsReport = 12,
        /// <summary>
        /// Value 13 is unused, so the numbers go straight from 12 to 14 and stay fixed by
        /// assignment rather than by position.
        /// </summary>
        ftiFXRates = 14,
        ftiFXRatesECB = 15,
        ftiTaxParams = 16,
        ftiKSeFEventLogCleanup = 17,
        ftiKSeFCertGenerate = 18,
        ftiTelemetryConsentTransfer = 19,
        ftiDatabaseRegistrationOperation = 20,
        ftiKSeFDocumentDispatcher = 21
    }
}
