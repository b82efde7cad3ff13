using System.Collections.Generic;
using System.Runtime.Serialization;

using LandeZa.OpticsPro.Export.OpenWith.Interfaces;

using Solvanex.Export.Interfaces.Session;

namespace LandeZa.OpticsPro.Export.OpenWith.Session
{
    /// <summary>
    /// Represents an Open With export session.
    /// </summary>
    [DataContract]
    public class OpenWithSession : OpenWithSessionBase<IOpenWithItem>, IOpenWithSession, IExportSession
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWithSession" /> class.
        /// </summary>
        /// <param name="openWithItems">The items to export.</param>
        public OpenWithSession(IEnumerable<IOpenWithItem> openWithItems) : base(openWithItems)
        {
        }
    }
}
