/*
 * Accepts a value only when its string form names an existing file. A null value, or any exception
 * from the check, gives false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace PelveNex.DopCor.CmdLineOptions.ValidationAttributes
{
  internal class FileExistsAttribute : ValidationAttribute
  {
    public override bool IsValid(object value)
    {
      if (value == null)
      {
        return false;
      }

      try
      {
        return File.Exists(value.ToString());
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
