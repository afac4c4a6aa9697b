// Stand-in for the maker's telemetry client library (its data models): only the types and
// members the connector uses.
using System;

namespace ZenleZa.WebServices.Client.Telemetry.Models
{
    public enum TelemetryLevel
    {
        Licence,
        AnonymousTelemetry,
        NonAnonymousTelemetry
    }

    public enum LicensingType
    {
        Normal,
        AccountingOfficeClient,
        AccountingOfficeSelfUsage,
        NotApplicable
    }

    public enum ProductFamily
    {
        Erp,
        Office
    }

    /// <summary>
    /// The host's product mask, carried as its number.
    /// </summary>
    public enum ProductId
    {
    }

    public enum ZenlezaAccountConnectionStatus
    {
        Disconnected,
        Connected,
        ConnectedWithCompanyAccess
    }

    public class ZenlezaAccountInfo
    {
        public ZenlezaAccountConnectionStatus ConnectionStatus { get; set; }
        public int ZenlezaAccountId { get; set; }
    }

    public class KeyValuePair
    {
        public KeyValuePair(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public object Value { get; }
    }

    public class ActiveProductInfo
    {
        public ActiveProductInfo(string productName, string licenceState, DateTime? licenceValidTo, bool hasActiveSubscription,
            int loggedUsersCount, int licenceUnitLimit, int accountingOfficeClientLimit,
            KeyValuePair[] nonAnonymousProperties, KeyValuePair[] anonymousProperties)
        {
            ProductName = productName;
            LicenceState = licenceState;
            LicenceValidTo = licenceValidTo;
            HasActiveSubscription = hasActiveSubscription;
            LoggedUsersCount = loggedUsersCount;
            LicenceUnitLimit = licenceUnitLimit;
            AccountingOfficeClientLimit = accountingOfficeClientLimit;
            NonAnonymousProperties = nonAnonymousProperties;
            AnonymousProperties = anonymousProperties;
        }

        public string ProductName { get; }
        public string LicenceState { get; }
        public DateTime? LicenceValidTo { get; }
        public bool HasActiveSubscription { get; }
        public int LoggedUsersCount { get; }
        public int LicenceUnitLimit { get; }
        public int AccountingOfficeClientLimit { get; }
        public KeyValuePair[] NonAnonymousProperties { get; }
        public KeyValuePair[] AnonymousProperties { get; }
    }

    public class SferaInfo
    {
    }

    public class RequestAuthorization
    {
    }
}
