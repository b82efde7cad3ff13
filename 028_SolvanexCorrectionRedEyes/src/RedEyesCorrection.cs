/*
 * Holds the red-eye correction settings: whether it is active, the locate mode, and the region and
 * pupil lists, each paired with a feedback list. PartCreationPolicy marks it as one shared MEF
 * instance.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility.Attributes;


namespace Solvanex.Correction.RedEyes
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class RedEyesCorrection : IRedEyesCorrection, ICorrectionDescriptor<IRedEyesCorrection>
    {
        public bool Active { get; set; }

        public RedEyeLocateMode Mode { get; set; }

        public List<IRedEyeRegion> Regions { get; set; }

        public List<IRedEyeRegion> RegionsFeedback { get; set; }

        public List<IPupil> Ellipses { get; set; }

        public List<IPupil> EllipsesFeedback { get; set; }
    }
}
