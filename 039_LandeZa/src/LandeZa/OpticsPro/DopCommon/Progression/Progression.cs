/*
 * Holds a mutable progress state: a current value bounded by a maximum, a status and an error. An
 * event is raised after each effective change, synchronously on the thread that set the value.
 * Once Status reaches Finished it never changes again. Assigning Error stores the exception and
 * also switches Status to Error.
 */
namespace LandeZa.OpticsPro.DopCommon.Progression {
    using System;
    using PelveNex.Helpers;
    using PelveNex.Logger.Extension;
    using Interfaces.Progression;

    public class Progression : IProgression {

        /// <summary>
        /// The initial values are stored unchecked, so an initialCurrent above maximum is accepted
        /// here.
        /// </summary>
        public Progression(double initialCurrent = 0, double maximum = 100, bool raiseOnErrors = true) {
            current      = initialCurrent;
            this.maximum = maximum;
            this.raiseOnErrors = raiseOnErrors;
        }

        public virtual double Current {
            get {
                return current;
            }

            set {
                // Values equal within MathHelper.IsEqualTo are ignored and raise no event; with
                // raiseOnErrors false an overshoot is clamped, so Maximum 100 and value 150 store
                // 100.
                if (!MathHelper.IsEqualTo(value, current)) {
                    if (raiseOnErrors &&  value > Maximum) {
                        throw new ArgumentOutOfRangeException("value", "Current can't be greater than Maximum");
                    }

                    current = Math.Min(value, Maximum);
                    RaiseProgressionChanged(ProgressionCurrentChanged, value);
                }
            }
        }

        public virtual double Maximum {
            get {
                return maximum;
            }

            set {
                if (!MathHelper.IsEqualTo(value, maximum)) {
                    // This check applies regardless of raiseOnErrors, so Current has to be lowered
                    // before Maximum can go below it.
                    if (value < Current) {
                        throw new ArgumentOutOfRangeException("value", "Maximum can't be less than Current");
                    }

                    maximum = value;
                    RaiseProgressionChanged(ProgressionMaximumChanged, value);
                }
            }
        }

        public virtual ProgressionStatus Status {
            get {
                return status;
            }

            set {
                if (value != status) {
                    // Finished is terminal: later assignments, including one made through Error,
                    // return without logging or raising an event.
                    if (Status == ProgressionStatus.Finished) {
                        return;
                    }
                    if (value == ProgressionStatus.Error) {
                        Log.Helper.DopCommon().Error(Error, "Error in progression");
                    }
                    status = value;
                    RaiseProgressionStatusChanged(value);
                }
            }
        }

        public Exception Error {
            get {
                return error;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                // Stored before Status changes so that the Status setter logs this exception; if
                // Status is already Error, no new log entry or event follows.
                error = value;
                Status = ProgressionStatus.Error;
            }
        }

        public event ProgressionChangedHandler ProgressionCurrentChanged;
        public event ProgressionChangedHandler ProgressionMaximumChanged;
        public event ProgressionStatusChangedHandler ProgressionStatusChanged;

        /// <summary>
        /// The caller passes the event field's current delegate, so the null check and the call use
        /// the same instance.
        /// </summary>
        private void RaiseProgressionChanged(ProgressionChangedHandler handler, double value) {
            if (handler != null) {
                handler(this, value);
            }
        }

        private void RaiseProgressionStatusChanged(ProgressionStatus value) {
            var handler = ProgressionStatusChanged;
            if (handler != null) {
                handler(this, value);
            }
        }

        private readonly bool raiseOnErrors;
        private double maximum;
        private double current;
        private ProgressionStatus status;
        private Exception error;
    }
}
