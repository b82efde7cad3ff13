/*
 * Accepts a value only if the preset service reads its string form as a file into a non-null
 * result. Null input, a null result or any exception count as invalid.
 */
namespace PelveNex.DopCor.CmdLineOptions.ValidationAttributes
{
	using System.ComponentModel.DataAnnotations;

	using LandeZa.OpticsPro.Interfaces.Presets;
	using PelveNex.Extensibility;

	internal class DictionaryValidAttribute : ValidationAttribute
	{
		public override bool IsValid(object value)
		{
			if (value == null)
			{
				return false;
			}

			var presetService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IPresetService>();
			try
			{
				return presetService.ReadFromFile(value.ToString()) != null;
			}
			catch
			{
				return false;
			}
		}
	}
}
