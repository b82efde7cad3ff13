/*
 * A handle whose only member, Cancel, cancels the processing it represents.
 */
namespace Solvanex.Viewer.Interfaces.Processing
{
    public interface IProcessingToken
    {
        void Cancel();
    }
}
