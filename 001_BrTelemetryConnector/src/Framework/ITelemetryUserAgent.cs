/*
 * Declares the COM interface that exposes the three ids InitUserAgent fills. Each property takes a
 * get slot and a set slot in declaration order, so neither properties nor accessors may be
 * reordered.
 */
using System;
using System.Runtime.InteropServices;

namespace Framework
{
	[ComImport]
	[Guid("C9E60937-4CD7-4C80-BDDB-962DF19688FF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITelemetryUserAgent
	{
		[DispId(0x60020000)]
		string LicenceMachineId
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(0x60020002)]
		string LicenceDatabaseId
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(0x60020004)]
		string LocalUserId
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
