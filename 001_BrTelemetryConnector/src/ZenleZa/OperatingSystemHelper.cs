using System;
using System.Runtime.InteropServices;

namespace ZenleZa
{
	/// <summary>
	/// Each flag is computed once per process on first read and cached; later changes to the
	/// reported OS version are not seen.
	/// </summary>
	public static class OperatingSystemHelper
	{
		/// <summary>
		/// Passed to the shell helper below, which reports whether any server edition of Windows is
		/// running.
		/// </summary>
		private const int OS_ANYSERVER = 29;
		/// <summary>
		/// The function is exported only by ordinal, so it is bound by ordinal number rather than
		/// by name.
		/// </summary>
		[DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")]
		static extern bool IsOS(int os);

		/// <summary>
		/// Shared by every edition check below, so the native call runs at most once per process.
		/// </summary>
		private static readonly Lazy<bool> _isServer = new Lazy<bool>(() => IsOS(OS_ANYSERVER));


		/// <summary>
		/// Gets a value indicating whether the current system is running Windows XP.
		/// </summary>
		public static bool IsXP => _isXP.Value;
		private static readonly Lazy<bool> _isXP = new Lazy<bool>(() =>
		{
			var os = Environment.OSVersion;
			// Version 5.1 and 5.2 both count here, and the server flag separates the client
			// editions from Server 2003.
			if (os.Platform == PlatformID.Win32NT && os.Version.Major == 5)
			{
				if (os.Version.Minor == 1 || os.Version.Minor == 2)
					return !_isServer.Value;
			}
			return false;
		});


		/// <summary>
		/// Gets a value indicating whether the current system is running Windows Server 2003.
		/// </summary>
		public static bool IsServer2003 => _isServer2003.Value;

		private static readonly Lazy<bool> _isServer2003 = new Lazy<bool>(() =>
		{
			var os = Environment.OSVersion;
			// Only 5.2 with the server flag set qualifies; a 5.2 client edition is reported by the
			// XP check instead.
			return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 2 && _isServer.Value;
		});


		/// <summary>
		/// Gets a value indicating whether the current system is running Windows Vista.
		/// </summary>
		public static bool IsVista => _isVista.Value;
		private static readonly Lazy<bool> _isVista = new Lazy<bool>(() =>
		{
			var os = Environment.OSVersion;
			// Version 6.0 is shared by the client and server editions, so the server flag is what
			// tells them apart.
			return os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 0 && !_isServer.Value;
		});


		/// <summary>
		/// Gets a value indicating whether the current system is running Windows Server 2008 or Windows Server 2008 R2.
		/// </summary>
		public static bool IsServer2008 => _isServer2008.Value;

		private static readonly Lazy<bool> _isServer2008 = new Lazy<bool>(() =>
		{
			var os = Environment.OSVersion;
			if (os.Platform == PlatformID.Win32NT && os.Version.Major == 6)
			{
				// Versions 6.0 and 6.1 both qualify, so this is true for either server release;
				// the R1 check below narrows it to 6.0.
				if (os.Version.Minor == 0 || os.Version.Minor == 1)
					return _isServer.Value;
			}
			return false;
		});


		/// <summary>
		/// Gets a value indicating whether the current system is running Windows Server 2008 R1.
		/// </summary>
		public static bool IsServer2008R1 => _isServer2008R1.Value;

		private static readonly Lazy<bool> _isServer2008R1 = new Lazy<bool>(() =>
		{
			var os = Environment.OSVersion;
			return os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 0 && _isServer.Value;
		});


		/// <summary>
		/// Gets a value indicating whether the current system is running Windows 7.
		/// </summary>
		public static bool IsWindows7 => _isWindows7.Value;

		private static readonly Lazy<bool> _isWindows7 = new Lazy<bool>(() =>
		{
			var os = Environment.OSVersion;
			// Version 6.1 without the server flag; a 6.1 server edition is reported by the 2008
			// check.
			return os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 1 && !_isServer.Value;
		});

		/// <summary>
		/// Gets a value indicating whether the current system is running any version of Windows Server.
		/// </summary>
		public static bool IsServer => _isServer.Value;
	}
}
