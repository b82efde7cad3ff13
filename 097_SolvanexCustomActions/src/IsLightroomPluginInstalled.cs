using System.Runtime.InteropServices;
using Microsoft.Deployment.WindowsInstaller;


namespace Solvanex.CustomActions
{
	public class IsLightroomPluginInstalled
	{
		const string LightroomPluginInstalledPropertyName = "ISLIGHTROOMPLUGININSTALLED";

		/// <summary>
		/// Mirrors the install states that MsiQueryProductState returns. The native function
		/// returns an int, which is marshalled straight to these values.
		/// </summary>
		enum INSTALLSTATE
		{
			INSTALLSTATE_NOTUSED = -7,  // component disabled
			/// <summary>
			/// The configuration data for the product is corrupt. 
			/// Contact your support personnel.
			/// </summary>
			INSTALLSTATE_BADCONFIG = -6,   // configuration data corrupt
			/// <summary>
			/// The installation is suspended or in an inconsistent state.
			/// Contact your support personnel.
			/// </summary>
			INSTALLSTATE_INCOMPLETE = -5,   // installation suspended or in progress
			/// <summary>
			/// The feature does not have an advertised or being-advertised state. -- Or -- The component ID is unknown.
			/// Contact your support personnel.
			/// </summary>
			INSTALLSTATE_SOURCEABSENT = -4, // install source absent
			/// <summary>
			/// Reserved Internal Use Only.
			/// </summary>
			INSTALLSTATE_MOREDATA = -3,
			/// <summary>
			/// An invalid parameter was passed to the function.
			/// </summary>
			INSTALLSTATE_INVALIDARG = -2,
			/// <summary>
			/// The product code, feature identifier (ID), or component identifier (ID) is unknown.
			/// To get this state, the product must be installed per-machine or per-user.
			/// </summary>
			INSTALLSTATE_UNKNOWN = -1,   // unrecognized product or feature
			/// <summary>
			/// One of the install files has been deleted or is corrupt. 
			/// The configuration data still exists in the registry. Use 
			/// the Detect Product function to recache the local installation and repair the files.
			/// </summary>
			INSTALLSTATE_BROKEN = 0,   // broken
			/// <summary>
			/// The feature is advertised but not installed.
			/// </summary>
			INSTALLSTATE_ADVERTISED = 1,   // advertised feature
			/// <summary>
			/// This shares the value 1 with INSTALLSTATE_ADVERTISED, so a returned 1 cannot be told
			/// apart by name.
			/// </summary>
			INSTALLSTATE_REMOVED = 1,   // component being removed (action state, not settable)
			/// <summary>
			/// The product, feature, or component is not installed.
			/// </summary>
			INSTALLSTATE_ABSENT = 2,   // uninstalled (or action state absent but clients remain)
			/// <summary>
			/// The product, component, or feature is installed locally.
			/// </summary>
			INSTALLSTATE_LOCAL = 3,   // installed on local drive
			/// <summary>
			/// The source location for the product, feature, or component is selected to supply feature or component functionality. 
			/// This state indicates that the source is selected either because it is installed locally or it is configured 
			/// to supply functionality on demand. 
			/// </summary>
			INSTALLSTATE_SOURCE = 4,   // run from source, CD or net
			/// <summary>
			/// The default install state for a feature or component. The effect of selecting this state is to allow the 
			/// feature or component to be installed or not, based on the use of the REINSTALLMODE and INSTALLLEVEL properties.
			/// </summary>
			INSTALLSTATE_DEFAULT = 5,   // use default, local or source
		}

		/// <summary>
		/// The product code is passed as a string in the form of a braced GUID.
		/// </summary>
		[DllImport("msi.dll", EntryPoint = "MsiQueryProductState", SetLastError = true)]
		static extern INSTALLSTATE MsiQueryProductState(string product);

		[CustomAction]
		public static ActionResult IsLightroomPluginInstalledCustomAction(Session session)
		{
			// Only INSTALLSTATE_DEFAULT (5) counts as installed. Every other state sets the
			// property to "0", including ADVERTISED, ABSENT, UNKNOWN and INVALIDARG.
			bool isInstalled = MsiQueryProductState(session["LightroomInstallerCode"]) == INSTALLSTATE.INSTALLSTATE_DEFAULT;

			// Written as "1" or "0" so that installer conditions can test the property directly.
			session[LightroomPluginInstalledPropertyName] = isInstalled ? "1" : "0";

			return ActionResult.Success;
		}
	}
}
