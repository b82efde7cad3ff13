/*
 * Accepts a value only when its string form is a readable file that
 * FileOutputSettingsCollection.FromXmlV6 parses into a non-null collection. A null value, or any
 * exception while opening or parsing, gives false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using LandeZa.OpticsPro.OutputSettings;

namespace PelveNex.DopCor.CmdLineOptions.ValidationAttributes
{
  internal class OutputSettingsValidAttribute : ValidationAttribute
  {
    public override bool IsValid(object value)
    {
      if (value == null)
      {
        return false;
      }

      try
      {
        var collection = FileOutputSettingsCollection.FromXmlV6(new StreamReader(value.ToString()));
        return collection != null;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
