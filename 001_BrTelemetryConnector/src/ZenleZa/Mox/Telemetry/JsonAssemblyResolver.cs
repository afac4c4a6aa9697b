using System;
using System.Linq;
using System.Reflection;

namespace ZenleZa.Mox.Telemetry
{
	public static class JsonAssemblyResolver
	{
		/// <summary>
		/// Plain field with no locking, so two threads calling Install at the same moment can each
		/// attach the handler.
		/// </summary>
		private static bool _installed = false;

		public static void Install()
		{
			// The guard stops the handler from being attached more than once, which would run the
			// same lookup twice per failed bind.
			if (!_installed) AppDomain.CurrentDomain.AssemblyResolve += Resolve;
			_installed = true;
		}

		static System.Reflection.Assembly Resolve(object sender, ResolveEventArgs e)
		{
			System.Reflection.Assembly assembly = null;

			var assemblyName = new System.Reflection.AssemblyName(e.Name);

			if (assemblyName.Name == "Newtonsoft.Json" && assemblyName.Version.Major == 6)
			{
				// Detached while loading, so a failure inside the Load call below cannot re-enter
				// this handler and loop; attached again afterwards for the next request.
				AppDomain.CurrentDomain.AssemblyResolve -= Resolve;

				assemblyName.Version = new Version(8, 0, 0, 0);

				// An assembly already in the domain is reused, which avoids loading a second copy
				// of the same identity.
				assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.FullName == assemblyName.FullName);

				if (assembly == null)
				{
					assembly = AppDomain.CurrentDomain.Load(assemblyName);
				}

				AppDomain.CurrentDomain.AssemblyResolve += Resolve;
			}

			return assembly;
		}
	}
}
