/*
 * Exported shared module exposing correction engine settings together with an integer hash code
 * named for a blacklist; both are read-only.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.CorrectionEngine.Interfaces.Initialization;
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using PelveNex.LocalizationHelpers;

	[ExportModuleType]
	public interface ICorrectionEngineConfiguration : ISharedModule
	{
		#region Properties

		ICorrectionEngineSettings CorrectionEngineSettings { get; }

		int BlackListHashCode { get; }

		#endregion Properties
	}
}
