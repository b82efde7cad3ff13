/*
 * Pairs a CanCancel flag with Cancel, so callers can check the flag before requesting
 * cancellation.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public interface ICancellable
    {
        #region Properties

        bool CanCancel { get; }

        #endregion Properties


        #region Public Methods

        void Cancel();

        #endregion Public Methods
    }
}
