/*
 * Parameter bundle holding a destination path and the file sources that a copy or move command
 * acts on.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using System.Collections.Generic;

	public interface ICopyMoveFilesCommandParam
	{
		#region Properties

		string DestinationPath { get; }

		IEnumerable<IDopFileSource> Items { get; }

		#endregion Properties
	}
}
