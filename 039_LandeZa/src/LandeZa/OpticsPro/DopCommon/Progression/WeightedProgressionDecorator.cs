/*
 * Wraps an IProgression with a weight, forwarding every read to the wrapped instance and
 * re-raising its three change events as its own. The sender passed on is the wrapped progression,
 * not the decorator. Subscriptions are made in the constructor and released by Dispose; until then
 * the wrapped progression holds a reference to the decorator.
 */
using System;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace LandeZa.OpticsPro.DopCommon.Progression {
    public class WeightedProgressionDecorator : IWeightedProgression {

        #region Constructor

        /// <summary>
        /// weight is stored as given, with no range check.
        /// </summary>
        public WeightedProgressionDecorator(IProgression progression, double weight) {
            if (progression == null) {
                throw new ArgumentNullException("progression");
            }

            Decorated = progression;
            Weight    = weight;
            RegisterEvents();
        }

        #endregion

        #region IDisposable
        
        /// <summary>
        /// Only detaches from the wrapped progression and does not dispose it; a second call has no
        /// effect, because removing a handler that is not attached does nothing.
        /// </summary>
        public void Dispose() {
            UnregisterEvents();
        }
        
        #endregion
        
        #region IWeightedProgress


        public IProgression Decorated { get; private set; }

        public double Weight { get; private set; }

        #endregion 

        #region IProgression

        /// <summary>
        /// All four IProgression members read straight through, so they always reflect the wrapped
        /// progression's present state.
        /// </summary>
        public double Current {
            get {
                return Decorated.Current;
            }
        }

        public double Maximum {
            get {
                return Decorated.Maximum;
            }
        }

        public ProgressionStatus Status {
            get {
                return Decorated.Status;
            }
        }

        public Exception Error {
            get {
                return Decorated.Error;
            }
        }


        public event ProgressionChangedHandler ProgressionCurrentChanged;
        public event ProgressionChangedHandler ProgressionMaximumChanged;
        public event ProgressionStatusChangedHandler ProgressionStatusChanged;

        #endregion 

        #region Events

        private void RegisterEvents() {
            Decorated.ProgressionCurrentChanged += RaiseProgressionCurrentChanged;
            Decorated.ProgressionMaximumChanged += RaiseProgressionMaximumChanged;
            Decorated.ProgressionStatusChanged += RaiseProgressionStatusChanged;
        }

        private void UnregisterEvents() {
            Decorated.ProgressionCurrentChanged -= RaiseProgressionCurrentChanged;
            Decorated.ProgressionMaximumChanged -= RaiseProgressionMaximumChanged;
            Decorated.ProgressionStatusChanged -= RaiseProgressionStatusChanged;
        }

        /// <summary>
        /// Copies the event field before testing it for null, so an unsubscribe on another thread
        /// cannot leave it null between the check and the call.
        /// </summary>
        private void RaiseProgressionCurrentChanged(IProgression sender, double value) {
            var handler = ProgressionCurrentChanged;
            if (handler != null) {
                handler(sender, value);
            }
        }

        private void RaiseProgressionMaximumChanged(IProgression sender, double value) {
            var handler = ProgressionMaximumChanged;
            if (handler != null) {
                handler(sender, value);
            }
        }

        private void RaiseProgressionStatusChanged(IProgression sender, ProgressionStatus status) {
            var handler = ProgressionStatusChanged;
            if (handler != null) {
                handler(sender, status);
            }
        }

        #endregion 
    }
}
