namespace LandeZa.OpticsPro.Interfaces
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.ComponentModel.Composition.Hosting;
	using System.Windows;
	

	/// <summary>
	/// Wraps a WPF IDataObject from a drop, along with the parent application path and a
	/// background-thread flag. It can be converted to IDropData or to a sequence of strings.
	/// </summary>
	public interface IDropCommandData
	{
		#region Properties

		string ParentApplicationPath { get; }

        bool UseBackgroundThread { get; }

        IDataObject DataObject { get; }

		#endregion Properties


		#region Methods

		IDropData ToDropData();

		IEnumerable<string> ToFiles();

		#endregion Methods
	}
}
