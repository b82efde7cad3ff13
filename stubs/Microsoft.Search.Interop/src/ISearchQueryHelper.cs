// Stand-in for Microsoft.Search.Interop's ISearchQueryHelper (Windows Search COM interop): how to
// reach a catalogue through OLE DB.
namespace Microsoft.Search.Interop
{
    public interface ISearchQueryHelper
    {
        /// <summary>
        /// The OLE DB connection string of the catalogue.
        /// </summary>
        string ConnectionString { get; }
    }
}
