/*
 * Base for splash screen entries that each report one feature's licence state. A subclass supplies
 * the feature, either directly or by picking it with GetHighestActivatedFeature, and its own
 * Order. The base provides the name, visibility and a status line, and raises Changed whenever the
 * feature fires Reloaded so the splash can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensions;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    public abstract class FeatureSplashContentBase<T> : ISplashScreenContent where T : class, IFeature
    {
        private readonly T feature;

        protected FeatureSplashContentBase(T feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            this.feature = feature;

            RegisterEvents();
        }

        /// <summary>
        /// Reads the feature exported under <paramref name="featureName"/>.
        /// </summary>
        protected FeatureSplashContentBase(string featureName)
            : this(Services.Helper.ServiceLocator().GetModule<T>(featureName))
        {
        }

        public event Action Changed;

        public abstract int Order { get; }

        public virtual string DisplayName
        {
            get
            {
                return feature.DisplayNameAndVersion;
            }
        }

        public virtual bool Visible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The status line is chosen in a fixed order: an invalid clock wins, then an activated
        /// feature shows its activation code, then a demo shows its expiry or days left; anything
        /// else gives null.
        /// </summary>
        public virtual string Description
        {
            get
            {
                if (!feature.IsClockValid)
                {
                    return Resources.ClockTampering_InvalidLicense;
                }

                var activableFeature = feature as IActivableFeature;

                if (activableFeature != null && activableFeature.IsActivated)
                {
                    return activableFeature.ActivationCode;
                }

                var testableFeature = feature as ITestableFeature;
                if (testableFeature != null && testableFeature.IsDemo)
                {
                    if (testableFeature.IsExpired)
                    {
                        return Resources.DemoExpired;
                    }
                    // More than one day uses the plural resource; a count of 1, 0 or a negative
                    // number uses the singular one.
                    if (testableFeature.RemainingDays > 1)
                    {
                        return string.Format(Resources.DemoRemainingDays, testableFeature.RemainingDays);
                    }

                    return string.Format(Resources.DemoRemainingDay, testableFeature.RemainingDays);
                }

                return null;
            }
        }

        protected T Feature
        {
            get
            {
                return feature;
            }
        }

        /// <summary>
        /// Returns the newest activated feature, or else the newest feature overall. With versions
        /// 1.0 activated and 2.0 not, 1.0 is returned; with neither activated, 2.0 is returned.
        /// Null or empty input throws.
        /// </summary>
        protected static T GetHighestActivatedFeature(IEnumerable<T> features)
        {
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }

            if (features.IsEmpty())
            {
                throw new ArgumentException("features");
            }

            var orderedFeatures = features.OrderByDescending(x => x.Version);

            // OfType keeps the descending order, and the cast back to T succeeds because every
            // element came from the T sequence.
            var feature = orderedFeatures.OfType<IActivableFeature>().FirstOrDefault(x => x.IsActivated) as T;

            if (feature == null)
            {
                feature = orderedFeatures.First();
            }

            return feature;
        }

        protected virtual void RaiseChanged()
        {
            // Copying the delegate to a local keeps the null check and the call on the same value
            // if a handler unsubscribes in between.
            var handler = Changed;
            if (handler != null)
            {
                handler();
            }
        }

        private void RegisterEvents()
        {
            feature.Reloaded += f => RaiseChanged();
        }
    }
}
