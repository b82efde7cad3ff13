/*
 * Gives a user control a guarded prepare/unprepare cycle, where the public Prepare and UnPrepare
 * calls run the subclass hooks only when the IsPrepared flag actually changes state, so repeated
 * calls are no-ops.
 */
using System.Windows.Controls;
using System.Windows;

namespace LandeZa.OpticsPro.Controls
{
    public abstract class PreparableUserControl : System.Windows.Controls.UserControl
    {
        private bool _isPrepared;

        protected abstract void PrepareRequest();
        protected abstract void UnPrepareRequest();

        public bool IsPrepared => _isPrepared;

        public PreparableUserControl()
        {
        }

        ~PreparableUserControl()
        {
        }

        public void Prepare()
        {
            if (_isPrepared)
                return;

            // The flag is set before the hook runs, so a PrepareRequest that throws still leaves
            // the control marked prepared.
            _isPrepared = true;
            PrepareRequest();
        }

        public void UnPrepare()
        {
            if (!_isPrepared)
                return;

            // The hook runs while IsPrepared is still true, and the flag is cleared only after it
            // returns, so a throwing hook leaves the control prepared.
            UnPrepareRequest();
            _isPrepared = false;
        }
    }
}
