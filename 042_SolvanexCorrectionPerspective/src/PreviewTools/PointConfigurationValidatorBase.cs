/*
 * Shared base for point-configuration validators. Subclasses implement ValidatePointsConfiguration
 * and set IsValid, and ValidityChanged fires only when the stored value actually flips.
 */
using System;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    internal abstract class PointConfigurationValidatorBase : IPointsConfigurationValidator
    {
        /// <summary>
        /// Starts false, so a first result of true raises ValidityChanged and a first result of
        /// false does not.
        /// </summary>
        private bool isValid;
        private Action validityChanged;

        public abstract void ValidatePointsConfiguration();

        public event Action ValidityChanged
        {
            add
            {
                validityChanged += value;
            }
            remove
            {
                validityChanged -= value;
            }
        }

        public bool IsValid
        {
            get
            {
                return isValid;
            }
            protected set
            {
                // Setting the value it already holds does nothing, so repeated validations with
                // the same result raise no events.
                if (isValid != value)
                {
                    isValid = value;
                    RaiseValidityChanged();
                }
            }
        }

        public virtual void Dispose()
        {
            // Drops every subscriber, so nothing is notified after disposal.
            validityChanged = null;
        }

        protected virtual void RaiseValidityChanged()
        {
            // The delegate is copied to a local before the null check and the call, so a
            // subscriber removed in between does not cause a null call.
            Action handler = validityChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
