/*
 * A shared holder for the output color profile name that IICCCorrection declares, with a plain
 * settable property and no logic of its own.
 */
using LandeZa.OpticsPro.Preview.Validators;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Preview;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Common;

namespace LandeZa.OpticsPro.Preview.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ICCCorrection : IICCCorrection
    {
        public string OutputICCProfile
        {
            get;
            set;
        }
    }
}
