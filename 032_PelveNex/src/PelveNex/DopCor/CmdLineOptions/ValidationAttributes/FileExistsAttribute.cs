/*
 * Accepts a value whose string form names an existing file. Null input or an exception during the
 * check counts as invalid.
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
