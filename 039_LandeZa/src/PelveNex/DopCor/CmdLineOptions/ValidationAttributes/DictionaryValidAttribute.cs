/*
 * Accepts a value only when its string form is a path that the preset service reads into a
 * non-null preset. A null value, or any exception while locating the service or reading the file,
 * counts as invalid.
 */
using System.ComponentModel.DataAnnotations;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.Extensibility;

namespace PelveNex.DopCor.CmdLineOptions.ValidationAttributes
{
  internal class DictionaryValidAttribute : ValidationAttribute
  {
    public override bool IsValid(object value)
    {
      if (value == null)
      {
        return false;
      }


      var presetService = ServiceLocatorHelperExtension
      .ServiceLocator(Services.Helper)
      .GetModule<IPresetService>();

      try
      {
        var preset = presetService.ReadFromFile(value.ToString());
        return preset != null;
      }
      catch
      {
        return false;
      }
    }
  }
}
