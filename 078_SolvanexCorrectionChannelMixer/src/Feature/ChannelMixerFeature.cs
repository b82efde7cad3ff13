/*
 * Decides whether the channel mixer is unlocked by combining the activation state of three film
 * pack features supplied through MEF. IsActivated is recomputed from those features on each read
 * rather than cached, so it follows their current state.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace Solvanex.Correction.ChannelMixer.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ChannelMixerFeature : IChannelMixerFeature
    {
        private readonly IFilmPack3Feature filmPack3Feature;
        private readonly IFilmPack4Feature filmPack4Feature;
        private readonly IFilmPack5Feature filmPack5Feature;

        [ImportingConstructor]
        internal ChannelMixerFeature(IFilmPack3Feature filmPack3Feature,
            IFilmPack4Feature filmPack4Feature,
            IFilmPack5Feature filmPack5Feature)
        {
            // All three features are required; a null argument throws before any field is
            // assigned.
            if (filmPack3Feature == null)
                throw new ArgumentNullException("filmPack3Feature");

            if (filmPack4Feature == null)
                throw new ArgumentNullException("filmPack4Feature");

            if (filmPack5Feature == null)
                throw new ArgumentNullException("filmPack5Feature");

            this.filmPack3Feature = filmPack3Feature;
            this.filmPack4Feature = filmPack4Feature;
            this.filmPack5Feature = filmPack5Feature;
        }

        #region IChannelMixerFeature Members

        public bool IsActivated
        {
            get
            {
                // True if any pack is activated in the Elite edition, or if pack 5 is an unexpired
                // Elite demo. For example, pack 4 activated in a non-Elite edition with the other
                // two packs inactive gives false.
                return
                (filmPack3Feature.IsActivated && filmPack3Feature.Edition == Edition.Elite)
                || (filmPack4Feature.IsActivated && filmPack4Feature.Edition == Edition.Elite)
                || (filmPack5Feature.IsActivated && filmPack5Feature.Edition == Edition.Elite)
                 || (filmPack5Feature.IsDemo && !filmPack5Feature.IsExpired && filmPack5Feature.Edition == Edition.Elite) ;
            }
        }

        public event Action IsActivatedChanged;

        #endregion
    }
}
