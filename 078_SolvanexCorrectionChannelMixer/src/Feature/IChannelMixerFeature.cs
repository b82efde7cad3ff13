using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.ChannelMixer.Feature
{
    /// <summary>
    /// The channel mixer restriction, implemented by <see cref="ChannelMixerFeature"/>: activated
    /// by an Elite FilmPack 3, 4 or 5 licence or an unexpired Elite FilmPack 5 trial. Read by the
    /// palette, which it hides, and by ChannelMixerValidator, which switches the mixer off without it.
    /// </summary>
    [ExportModuleType]
    public interface IChannelMixerFeature : IRestrictedFeature
    {
    }
}
