/*
 * Chooses one IPlatformSpecificFileSystem implementation in the static constructor and exposes it
 * through System. Mono gets the Linux one; otherwise the Windows major version, 6 or above,
 * decides.
 */
using System;

namespace Melmedex.Utilities
{
	/// <summary>
	/// PlatformSpecificFileSystem provides access to the platform-specific instance of the IPlatformSpecificFileSystem.
	/// </summary>
	public static class PlatformSpecificFileSystem
	{
		static PlatformSpecificFileSystem()
		{
			if(Type.GetType("Mono.Runtime") == null)
			{
				if(Environment.OSVersion.Version.Major >= 6)
					system = new Windows6PlusSpecificFileSystem();
				else
					system = new Windows5MinusSpecificFileSystem();
			}
			else
			{
				system = new LinuxSpecificFileSystem();
			}
		}
				
		public static IPlatformSpecificFileSystem System
		{
			get 
			{
				return system;
			}
		}				

		private static IPlatformSpecificFileSystem system;
	}

}
