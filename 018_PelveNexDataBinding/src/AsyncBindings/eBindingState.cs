/*
 * In AsyncBindingList, BeginLoading and EndLoading pass straight on to Loading and Idle.
 */
namespace PelveNex.DataBinding.AsyncBindings
{
    public enum eBindingState
    {
        Undefined,
        Idle,
        BeginLoading,
        Loading,
        EndLoading
    }
}
