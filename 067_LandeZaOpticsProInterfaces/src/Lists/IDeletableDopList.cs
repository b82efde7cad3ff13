namespace LandeZa.OpticsPro.Interfaces.Lists {
    /// <summary>
    /// A list that can itself be deleted.
    /// </summary>
    public interface IDeletableDopList : IDopList {
        /// <summary>
        /// Deletes this list
        /// </summary>
        void Delete();
    }
}
