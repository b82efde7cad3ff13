// Stand-in for Microsoft.Search.Interop's CSearchManagerClass (the Windows Search service's COM
// class). No Windows Search service runs here: creating it fails with the COMException that COM
// gives for a class that isn't registered, as where the service is missing or disabled.
using System.Runtime.InteropServices;

namespace Microsoft.Search.Interop
{
    public class CSearchManagerClass : ISearchManager
    {
        /// <summary>REGDB_E_CLASSNOTREG: the class is not registered.</summary>
        private const int ClassNotRegistered = unchecked((int)0x80040154);

        public CSearchManagerClass()
        {
            throw new COMException("The Windows Search service is not available.", ClassNotRegistered);
        }

        public ISearchCatalogManager GetCatalog(string pszCatalog)
        {
            throw new COMException("The Windows Search service is not available.", ClassNotRegistered);
        }
    }
}
