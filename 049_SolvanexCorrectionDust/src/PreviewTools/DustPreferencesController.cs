/*
 * Holds the dust tool's display preferences and raises an event after each change. ShowPaths and
 * PathDiameter are stored in the user settings, but TemporarilyShowPaths lives only in memory.
 * Callers must call SavePreferences for stored changes to persist.
 */
using Solvanex.Correction.Dust.Interfaces;
using Solvanex.Correction.Dust.Properties;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using System;

using System.Windows;
using GalaSoft.MvvmLight.Command;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Dust.PreviewTools
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class DustPreferencesController : IDustPreferencesController
	{
		public event Action ShowPathsChanged;
		public event Action TemporarilyShowPathsChanged;
		public event Action PathDiameterChanged;

		public bool ShowPaths
		{
			get { return Settings.Default.ShowPaths; }
			set
			{
				Settings.Default.ShowPaths = value;
				// The event is raised even when the new value equals the old one.
				RaiseEventChanged(ShowPathsChanged);
			}
		}

		public bool TemporarilyShowPaths
		{
			get { return temporarilyShowPaths; }
			set
			{
				temporarilyShowPaths = value;
				RaiseEventChanged(TemporarilyShowPathsChanged);
			}
		}

		public int PathDiameter
		{
			get { return Settings.Default.PathDiameter; }
			set
			{
				// Clamps to the range 1 to 100: setting 150 stores 100 and setting 0 stores 1.
				// Wheel steps that go past a limit therefore stop at it.
				Settings.Default.PathDiameter = MathHelper.Clamp(value, MinimumPathDiameter, MaximumPathDiameter);
				RaiseEventChanged(PathDiameterChanged);
			}
		}

		public int MinimumPathDiameter { get { return 1; } }

		public int MaximumPathDiameter { get { return 100; } }

		public void SavePreferences()
		{
			Settings.Default.Save();
		}

		/// <summary>
		/// Takes the delegate as a parameter, so the null check and the call use one captured
		/// value.
		/// </summary>
		private void RaiseEventChanged(Action handler)
		{
			if (handler != null)
				handler();
		}

		#region Members

		private bool temporarilyShowPaths = false;

		#endregion
	}
}
