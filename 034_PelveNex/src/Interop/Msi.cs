using System.Runtime.InteropServices;
using System.Text;

namespace PelveNex.Interop
{
    /// <summary>
    /// Windows Installer functions of msi.dll (Windows only).
    /// </summary>
    public static class Msi
    {
        /// <summary>
        /// Install states that MsiQueryProductState returns.
        /// </summary>
        public enum INSTALLSTATE
        {
            INSTALLSTATE_NOTUSED = -7,
            INSTALLSTATE_BADCONFIG = -6,
            INSTALLSTATE_INCOMPLETE = -5,
            INSTALLSTATE_SOURCEABSENT = -4,
            INSTALLSTATE_MOREDATA = -3,
            INSTALLSTATE_INVALIDARG = -2,
            INSTALLSTATE_UNKNOWN = -1,
            INSTALLSTATE_BROKEN = 0,
            INSTALLSTATE_ADVERTISED = 1,
            INSTALLSTATE_REMOVED = 1,
            INSTALLSTATE_ABSENT = 2,
            INSTALLSTATE_LOCAL = 3,
            INSTALLSTATE_SOURCE = 4,
            /// <summary>
            /// Installed (locally or from source): the state of an installed product.
            /// </summary>
            INSTALLSTATE_DEFAULT = 5,
        }

        /// <summary>
        /// The product code is a braced GUID string.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern INSTALLSTATE MsiQueryProductState(string product);

        /// <summary>
        /// Reads a product property (e.g. "VersionString", "Language") into lpValueBuf; pcchValueBuf
        /// gives the buffer size and gets the length written. Returns 0 on success.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiGetProductInfo(string product, string property, [Out] StringBuilder lpValueBuf, ref int pcchValueBuf);
    }
}
