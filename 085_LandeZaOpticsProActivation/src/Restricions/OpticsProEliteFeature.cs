/*
 * Reports whether the elite tier is available by reading a shared feature object, which the
 * constructor requires to be non-null. It counts as active when that feature is in demo mode or
 * its edition is Elite. The constructor subscribes to the feature's Reloaded event, and each
 * reload raises IsActivatedChanged whether or not the result actually changed. The composition
 * container hands out one shared instance.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace LandeZa.OpticsPro.Activation.Restricions
{
    [PartCreationPolicy( CreationPolicy.Shared )]
    internal class OpticsProEliteFeature : IOpticsProEliteFeature
    {
        #region fields

        private readonly IOpticsProFeature opticsProFeature;

        #endregion

        #region constructor/destructor

        [ImportingConstructor]
        public OpticsProEliteFeature( IOpticsProFeature opticsProFeature )
        {
            if( opticsProFeature == null )
            {
                throw new ArgumentNullException( "opticsProFeature" );
            }

            this.opticsProFeature = opticsProFeature;

            RegisterEvents();
        }

        #endregion

        #region events

        /// <summary>
        /// Backing delegate for IsActivatedChanged, replaced as a whole rather than modified in
        /// place, so readers always see a complete handler list.
        /// </summary>
        private Action isActivatedChanged;

        public event Action IsActivatedChanged
        {
            add
            {
                Action lastHandler;
                var expected = isActivatedChanged;

                do
                {
                    lastHandler = expected;
                    var newHandler = (Action)(lastHandler + value);
                    // If another thread swapped the delegate after it was read, CompareExchange
                    // returns that newer value and the loop retries with it, so no concurrent
                    // subscription is lost.
                    expected = Interlocked.CompareExchange(ref isActivatedChanged, newHandler, lastHandler);
                }
                while (expected != lastHandler);
            }
            remove
            {
                Action lastHandler;
                var expected = isActivatedChanged;

                do
                {
                    lastHandler = expected;
                    var newHandler = (Action)(lastHandler - value);
                    expected = Interlocked.CompareExchange(ref isActivatedChanged, newHandler, lastHandler);
                }
                while (expected != lastHandler);
            }
        }

        #endregion

        #region IOpticsProEliteFeature Members

        public bool IsActivated
        {
            // Recomputed on every read from the feature's current state, so it reflects a reload
            // as soon as that feature has updated.
            get { return opticsProFeature.IsDemo || opticsProFeature.Edition == Edition.Elite; }
        }

        #endregion

        #region private methods

        private void RegisterEvents()
        {
            // The feature now holds a reference to this instance through its handler list.
            opticsProFeature.Reloaded += OnOpticsProFeatureReloaded;
        }

        private void OnOpticsProFeatureReloaded( IFeature feature )
        {
            RaiseIsActivatedChanged();
        }

        #endregion

        #region private methods

        private void RaiseIsActivatedChanged()
        {
            // Copying to a local keeps a handler removed between the null check and the call from
            // turning into a null invocation.
            var handler = isActivatedChanged;
            if( handler != null )
            {
                handler();
            }
        }

        #endregion
    }
}
