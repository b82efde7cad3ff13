/*
 * Holds a step label and a progress count and raises ProgressionChanged with itself whenever
 * either is set internally; disposing drops every subscriber.
 */
using System;
using LandeZa.OpticsPro.Interfaces.Preview;

namespace LandeZa.OpticsPro.Preview
{
	internal class PreviewProgression : IProgression, IDisposable
	{
		private string step;

		private uint progression;

		public event ProgressionChangedHandler ProgressionChanged;

		#region Properties

		public string Step
		{
			get { return step; }
			internal set
			{
				step = value;
				OnProgressionChanged();
			}
		}

		public uint Progression
		{
			get { return progression; }
			internal set
			{
				progression = value;
				OnProgressionChanged();
			}
		}

		#endregion

		#region Functions

		private void OnProgressionChanged()
		{
			// Copying to a local means a handler removed between the null check and the call
			// cannot cause a null invocation.
			ProgressionChangedHandler handler = ProgressionChanged;
			if (handler != null) handler(this);
		}

		public void Dispose()
		{
			ProgressionChanged = null;
		}

		#endregion
	}
}
