using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.CreativeVignetting.Feature
{
	/// <summary>
	/// Creative vignetting feature
	/// </summary>
	[ExportModuleType]
	public interface ICreativeVignettingFeature : IRestrictedFeature, ISharedModule, IModuleBase, IExtension
	{
		/// <summary>
		/// Gets a value indicating whether this instance is tool activable.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is tool activable; otherwise, <c>false</c>.
		/// </value>
		bool IsToolActivable
		{
			// Read only. Implementations derive this from licence state, separately from
			// IRestrictedFeature.IsActivated. It can be false while the correction itself is
			// activated.
			get;
		}
	}
}
