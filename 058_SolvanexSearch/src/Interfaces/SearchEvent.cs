namespace Solvanex.Search.Interfaces
{
    /// <summary>
    /// Names of the analytics events recorded by the search.
    /// </summary>
    public static class SearchEvent
    {
        /// <summary>
        /// The user opened one of the search results.
        /// </summary>
        public const string ResultItemSelected = "Search result item selected";
    }
}
