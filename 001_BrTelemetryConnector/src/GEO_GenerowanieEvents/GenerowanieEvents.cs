/*
 * Declares the COM-visible data the host fills in for telemetry events. It holds a context-type
 * enum, a context item made of type, name and id, and one struct for each event kind: navigation,
 * application continuation, user activity and server request. Every layout is sequential and
 * strings travel as BSTRs, so the field order and packing are the binary contract with the native
 * side. Reordering or inserting fields breaks that contract. Navigation and server-request events
 * each carry an array of context items.
 */
using System;
using System.Runtime.InteropServices;

namespace GEO_GenerowanieEvents
{
    // Enums
    [Guid("5CA53150-5870-4655-9288-C1A35510695C")]
    public enum ContextType
    {
        /// <summary>
        /// Values follow declaration order: ctPodmiot is 0, ctTowar is 1 and ctEwidencja is 2.
        /// Inserting a member shifts every later number.
        /// </summary>
        ctPodmiot,
        ctTowar,
        ctEwidencja
    }

    // Structs
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("B983BF19-BC4A-4671-A69D-A041E8B5984C")]
    public struct SContextItem
    {
        public ContextType contextType;

        [MarshalAs(UnmanagedType.BStr)]
        public string name;

        public int id;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("B17CF3D3-7F57-4149-9942-D011F292C351")]
    public struct SNavigationEvent
    {
        public int lScreenId;

        [MarshalAs(UnmanagedType.BStr)]
        public string strScreenName;

        [MarshalAs(UnmanagedType.BStr)]
        public string strUrl;

        public ContextType ctNavigationType;
        public int lEntityId;
        /// <summary>
        /// Has no MarshalAs, so the default array marshalling for struct fields applies.
        /// </summary>
        public SContextItem[] arrContextItems;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("DFB20CCF-EB36-4B22-B573-9D87DFAFAE40")]
    public struct SApplicationContinuationEvent
    {
        /// <summary>
        /// Holds the GUID as text; the example passes Guid.NewGuid().ToString().
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string guidToolId;

        [MarshalAs(UnmanagedType.BStr)]
        public string strToolName;

        [MarshalAs(UnmanagedType.BStr)]
        public string strToolData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("71086088-B1EE-48F6-A7F0-A0C924411FD4")]
    public struct SUserActivityEvent
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string strActivityKey;

        [MarshalAs(UnmanagedType.BStr)]
        public string strActivityType;

        /// <summary>
        /// Is an int flag rather than a bool; the example sets 1 for true.
        /// </summary>
        public int bIsActiveWindow;
    }

    /// <summary>
    /// Pack = 8 because of the DATE field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("5D6086FD-5D61-400D-B409-FAEE334292BD")]
    public struct SServerRequestSent
    {
        public SContextItem[] arrNavigationEntities;
        /// <summary>
        /// Is an int flag like bIsActiveWindow.
        /// </summary>
        public int bBusinessEventOccured;
        public int lEntityId;

        [MarshalAs(UnmanagedType.BStr)]
        public string strRequestName;

        [MarshalAs(UnmanagedType.BStr)]
        public string strRequestParameters;

        [MarshalAs(UnmanagedType.BStr)]
        public string strRequestPath;

        [MarshalAs(UnmanagedType.BStr)]
        public string strRequestTag;

        public DateTime dtRequestTime;
        public int lServerActionsCount;
    }
}
