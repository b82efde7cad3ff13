using System;
namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// CorrectionStep Enumeration
	/// </summary>
	[Flags]
	public enum CorrectionStep
	{
		/// <summary>
		/// Only prepare : Load data, not Process
		/// </summary>
		Prepare = 1,
		/// <summary>
		/// Only Execute : Process Data, not Prepare
		/// </summary>
		Execute = 2,
		/// <summary>
		/// Both : Prepare and Execute
		/// </summary>
		All = 3,
	}
}
