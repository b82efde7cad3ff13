using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using CorrectionType = LandeZa.OpticsPro.Interfaces.CorrectionType;

namespace LandeZa.OpticsPro.Activation
{
    /// <summary>
    /// Tells which correction palettes the licences allow: the FilmPack corrections need a valid
    /// licence (or running trial) of any FilmPack version, the ViewPoint corrections one of any
    /// ViewPoint version; the other types belong to OpticsPro itself and are always available.
    /// Exported through the interface, shared as the interface requires.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CorrectionTypeAvailabilityChecker : ICorrectionTypeAvailabilityChecker
    {
        #region Fields

        private readonly IActivableFeature filmPackAllFeature;
        private readonly IActivableFeature viewPointAllFeature;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public CorrectionTypeAvailabilityChecker([Import("FilmPackAllFeature")] IActivableFeature filmPackAllFeature,
                                                 [Import("ViewPointAllFeature")] IActivableFeature viewPointAllFeature)
        {
            if (filmPackAllFeature == null)
            {
                throw new ArgumentNullException("filmPackAllFeature");
            }
            if (viewPointAllFeature == null)
            {
                throw new ArgumentNullException("viewPointAllFeature");
            }

            this.filmPackAllFeature = filmPackAllFeature;
            this.viewPointAllFeature = viewPointAllFeature;
        }

        #endregion

        #region ICorrectionTypeAvailabilityChecker Members

        public bool IsAvailable(CorrectionType correctionType)
        {
            // The licences are read on every call (not cached), so a licence saved or a trial
            // expired since the last call is seen. A combination of types is available only when
            // every restricted type in it is.
            if ((correctionType & CorrectionType.FilmPack) != 0 && !this.filmPackAllFeature.IsValid)
            {
                return false;
            }

            if ((correctionType & CorrectionType.ViewPoint) != 0 && !this.viewPointAllFeature.IsValid)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
