/*
 * Defines the enums and structs exchanged with the COM host, each with a fixed GUID. Fields are
 * laid out sequentially with explicit packing, and strings marshal as BSTRs, so the order, types
 * and packing of fields must match what the host sends. Reordering or inserting a field shifts
 * every later offset. STelemetryInitData nests the connection, licence and account structs.
 * STelemetryRecordData carries an array of name and VARIANT pairs, which ClassInteface turns into
 * a dictionary.
 */
using BrTelemetryConnector;
using System;
using System.Runtime.InteropServices;
namespace Framework
{
    // Enums
    [Guid("F1F796DC-5A28-4B3F-8BC7-49351818C361")]
    public enum TelemetryLevel
    {
        /// <summary>
        /// The members take the implicit values 0, 1 and 2, and the host sends these numbers, so
        /// their order must not change.
        /// </summary>
        teleLicence,
        teleAnonymousTelemetry,
        teleNonAnonymousTelemetry
    }

    [Guid("E17BE42A-8329-4A1A-B679-5844848ED63A")]
    public enum TelemetryRecordType
    {
        /// <summary>
        /// Implicit values 0, 1 and 2 as well; reordering the members changes what the host's
        /// numbers mean.
        /// </summary>
        trtUndefined,
        trtInfrastructure,
        trtBusiness
    }

    // Structs
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("105D2D8F-1647-43A5-95D1-36CAD5DA3798")]
    public struct SActiveProductBasicInfo
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string strProductName;
        [MarshalAs(UnmanagedType.BStr)]
        public string strLicenceState;
        public int lLoggedUsersCount;
        public int lLicenceUnitLimit;
        public int lAccountingOfficeClientLimit;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("1ACEE311-15DC-4BB9-A73E-8B4C21BC8F7C")]
    public struct SDatabaseConnectionData
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string strServerName;

        [MarshalAs(UnmanagedType.BStr)]
        public string strDatabaseName;

        /// <summary>
        /// A four-byte integer flag; elsewhere in this code such b-prefixed fields are read as true
        /// when nonzero.
        /// </summary>
        public int bIntegratedSecurity;

        [MarshalAs(UnmanagedType.BStr)]
        public string strUser;

        [MarshalAs(UnmanagedType.BStr)]
        public string strPassword;

        [MarshalAs(UnmanagedType.BStr)]
        public string strTelemetryUser;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("26611034-9DD4-4E91-9C74-D905F4F4B406")]
    public struct SLicenceAndVersionData
    {
        public uint lMaskProgID;
        public int bIsDemo;
        public int bIsERP;

        [MarshalAs(UnmanagedType.BStr)]
        public string strLicenseNumber;

        [MarshalAs(UnmanagedType.BStr)]
        public string strProductName;

        [MarshalAs(UnmanagedType.BStr)]
        public string strProductVersion;

        [MarshalAs(UnmanagedType.BStr)]
        public string strProductVersionName;

        public LicensingType licType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("2A6F65B6-02F4-4F35-983D-A0B18CCB1A98")]
    public struct STelemetryClientAccountData
    {
        public ClientAccountState accountState;
        public int lAccountId;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("C30FF9ED-24DE-4798-8F51-5BC778929CB8")]
    public struct STelemetryInitData
    {
        /// <summary>
        /// Its strServerName is the only value TelemetryProvider uses to create the telemetry
        /// client.
        /// </summary>
        public SDatabaseConnectionData dbConnData;
        public SLicenceAndVersionData licenceAndVersionData;
        public TelemetryLevel telemetryLevelUserConsent;

        [MarshalAs(UnmanagedType.BStr)]
        public string strUserAgent;

        [MarshalAs(UnmanagedType.BStr)]
        public string strDatabaseGUID;

        public int lPodmiotUserId;
        public int lPrimaryScreenWidthPixels;
        public int lPrimaryScreenHeightPixels;

        public int lScreenScaling;

        public STelemetryClientAccountData clientAccountData;

        /// <summary>
        /// Copied into InstanceId on every event the provider sends.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string strDatabaseRegistrationId;
    }

    /// <summary>
    /// Packed to 8, like STelemetryRecordData, rather than the 4 used by the other structs; this
    /// sets where the VARIANT field starts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("5C888652-8253-4C40-878F-E710C04473E0")]
    public struct STelemetryProperty
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string strName;

        /// <summary>
        /// UnmanagedType.Struct marshals the object as a VARIANT, and ConversionData uses the
        /// resulting value as the dictionary value under strName.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public object vtValue;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("E6D947F1-7256-496F-BA39-9A604616ABC2")]
    public struct STelemetryRecordData
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string strRecordName;

        [MarshalAs(UnmanagedType.BStr)]
        public string strModule;

        [MarshalAs(UnmanagedType.BStr)]
        public string strArea;

        public DateTime dtTimestamp;
        public TelemetryRecordType eType;
        /// <summary>
        /// Each element's strName must be non-null and unique within the array, or building the
        /// dictionary throws.
        /// </summary>
        public STelemetryProperty[] arrProperties;
    }
}
