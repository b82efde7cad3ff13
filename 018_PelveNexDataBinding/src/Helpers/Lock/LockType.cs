/*
 * Names the two lock kinds: Null and ReaderWriterLockSlim.
 */
namespace PelveNex.DataBinding.Helpers.Lock
{
    public enum LockType
    {
        Null,
        ReaderWriterLockSlim
    }
}
