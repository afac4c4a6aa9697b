/*
 * Declares the COM interface the connector implements. Because it derives from IUnknown, its
 * vtable follows declaration order, so the members must not be reordered.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Framework
{
	[ComImport]
	[Guid("8C787BCC-B1B9-4D91-ACE6-75D1F2A132FD")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITelemetryConnector
	{
		[DispId(0x60020000)]
		IFramLogger Logger { [param: In, MarshalAs(UnmanagedType.Interface)] set; }

		void Init([In] STelemetryInitData initData);
		void Finish();
		void CollectDataOnStart();
		void CollectDataOnClose();
		/// <summary>
		/// Both int flags count as true when they are non-zero.
		/// </summary>
		void AddActiveProductInfo([In] SActiveProductBasicInfo activeProductInfo, [In] SAccountingOfficeAdditionalLicenceInfo accountingOfficeInfo, [In] int bClearPreviousData, [In] int bHasActiveSubscription);
		int ProductIdFromFramProgramId([In] uint progId);
		void SendRecord([In] STelemetryRecordData recordsetData);
	}
}
