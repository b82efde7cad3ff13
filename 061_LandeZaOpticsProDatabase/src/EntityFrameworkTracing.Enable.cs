using System.Data.Entity;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database
{
    public partial class EntityFrameworkTracing
    {
        /// <summary>
        /// Wraps the open catalogue context (without owning it, so DisableTracing leaves it open)
        /// and sends the SQL it runs to the database log.
        /// </summary>
        private void EnableTracing()
        {
            dbContext = new DbContext(DOPDB.EDMContext, false);
            dbContext.Database.Log = message => Log.Helper.Database().Debug(message);
        }
    }
}
