/*
 * Accepts a value whose string form names an existing directory. Null input or an exception during
 * the check counts as invalid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace PelveNex.DopCor.CmdLineOptions.ValidationAttributes
{
	internal class DirectoryExistsAttribute : ValidationAttribute
	{
		public override bool IsValid(object value)
		{
			if (value == null)
			{
				return false;
			}

			try
			{
				return Directory.Exists(value.ToString());
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
