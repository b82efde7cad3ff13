/*
 * Decides whether a film pack feature may be activated or upgraded, checking the feature's clock
 * first and then the state of the third pack found among the registered feature modules. The third
 * pack itself can be activated whenever it is not yet activated. For any other pack, an activated
 * third pack blocks activation unless that third pack is the Essential edition and the pack asked
 * about is the second one. Upgrade applies only to an activated Essential third pack.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Activation
{
    public static class FilmPackActivationConstraint
    {
        /// <summary>
        /// Looked up once, during static initialization, through the service locator; CanActivate
        /// searches this sequence for the third-pack module.
        /// </summary>
        private static readonly IEnumerable<IFilmPackFeature> FilmPackFeatures = Services.Helper.ServiceLocator().GetModules<IFilmPackFeature>();

        public static bool CanActivate(IFilmPackFeature feature)
        {
            if (feature == null)
            {
                throw new System.ArgumentNullException("feature");
            }
            // An invalid clock refuses activation before any feature state is examined.
            if (!feature.IsClockValid)
            {
                return false;
            }

            var canActivate = false;


            var filmPack3Feature = feature as IFilmPack3Feature;
            if (filmPack3Feature != null)
            {
                canActivate = !feature.IsActivated;
            }
            else
            {
                var filmPack3 = FilmPackFeatures.OfType<IFilmPack3Feature>().FirstOrDefault();

                if (filmPack3.IsActivated)
                {
                    // Example: third pack activated as Essential and second pack not yet activated
                    // gives true; the first pack in the same situation gives false.
                    canActivate = (filmPack3.Edition == Edition.Essential)
                        && (feature is Feature.FilmPack2Feature)
                        && !feature.IsActivated;
                }
                else
                {
                    canActivate = !feature.IsActivated;
                }
            }

            return canActivate;
        }

        public static bool CanUpgrade(IFilmPack3Feature feature)
        {
            if (feature == null)
            {
                throw new System.ArgumentNullException("feature");
            }
            if (!feature.IsClockValid)
            {
                return false;
            }

            // Upgrade is offered only from an activated Essential edition, e.g. an activated
            // Expert edition returns false.
            return (feature.IsActivated ) && (feature.Edition == Edition.Essential);

        }
    }

}
