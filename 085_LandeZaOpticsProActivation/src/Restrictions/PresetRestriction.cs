using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using LandeZaActivation;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// Tells which presets the licence allows, by the product and edition a preset requires
    /// (the restricted preset reader imports it).
    /// </summary>
    [ExportModuleType(typeof(IPresetRestriction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PresetRestriction : RestrictionBase<PresetRestriction>, IPresetRestriction
    {
        public PresetRestriction() : base(Services.Helper.ServiceLocator().GetModule<IActivationService>())
        {
        }

        public bool IsPresetAllowed(string productName, string productEdition)
        {
            return GetRestrictionData(() => LandeZaActivation.PresetRestriction.Instance.IsPresetAllowed(productName, productEdition));
        }
    }
}
