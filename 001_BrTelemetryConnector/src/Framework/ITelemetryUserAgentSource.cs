/*
 * Declares the COM call that fills the user agent ids from the host's init data.
 */
using System;
using System.Runtime.InteropServices;

namespace Framework
{
	[ComImport]
	[Guid("5D9562F3-1F21-484A-9F1E-39F63B9A7B1E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITelemetryUserAgentSource
	{
		void InitUserAgent([In] STelemetryInitData initData);
	}
}
