// Stand-in for CSharpTest.Net.Collections.CreatePolicy / CachePolicy (CSharpTest.Net.BPlusTree, not
// served here).
namespace CSharpTest.Net.Collections
{
    /// <summary>
    /// Whether opening a tree creates its file.
    /// </summary>
    public enum CreatePolicy
    {
        Never,
        Always,
        IfNeeded
    }

    /// <summary>
    /// Node caching of the real tree; the stand-in keeps records in memory whatever the policy.
    /// </summary>
    public enum CachePolicy
    {
        None,
        Recent,
        All
    }
}
