/*
 * Accepts a value whose string form is a path that opens and parses as a V6 XML output settings
 * collection. Null input, an open failure or a parse error counts as invalid.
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
				return FileOutputSettingsCollection.FromXmlV6(new StreamReader(value.ToString())) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
