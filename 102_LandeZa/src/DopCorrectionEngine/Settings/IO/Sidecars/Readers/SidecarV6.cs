/*
 * Models a version 6 sidecar as a single source that holds exactly one input item.
 * SourceV6.BuildSourceFromParamDictionary reads a profile id, ranking, rotation and process flag
 * from the settings dictionary. It wraps the whole dictionary as that item's correction settings
 * and stamps the item with the sidecar's date. SidecarV6 then carries the resulting source.
 * Setters on the item and source types are internal, so only this assembly fills them in.
 */
using System;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;

using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace DopCorrectionEngine.Settings.IO.Sidecars.Readers
{
	/// <summary>
	/// BuildSourceFromParamDictionary leaves Albums and Name unset, so items it creates have null
	/// in both.
	/// </summary>
	internal class InputItemV6 : IInputItem
	{
		#region IInputItem members

		public string Albums { get; internal set; }

		public DateTime CreationDate { get; internal set; }

		public DateTime ModificationDate { get; internal set; }

		public string Name { get; internal set; }

		public IOutputItemRef[] Outputs { get; internal set; }

		public int ProcessingStatus { get; internal set; }

		public int Rank { get; internal set; }

		public int Rotation { get; internal set; }

		public ICorrectionSettings CorrectionSettings { get; internal set; }

		public ImageType ImageType
		{
			// The type is fixed at Undefined whatever the settings hold.
			get { return ImageType.Undefined; }
		}

		public int ShouldProcess { get; internal set; }

		public Guid Uuid { get; internal set; }

		#endregion IInputItem members
	}

	public class SidecarV6 : ISidecar
	{
		#region ISidecar members

		public string Software { get; set; }

		public DateTime Date { get; set; }

		public ISource FileSource { get; set; }

		/// <summary>
		/// sidecar's version. Current: 6.0
		/// </summary>
		public string Version { get; set; }

		#endregion ISidecar members
	}

	internal class SourceV6 : ISource
	{
		#region fields

		private static readonly Lazy<ICorrectionSettingsService> settingsService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetLazyModule<ICorrectionSettingsService>(null);

		#endregion fields

		#region ISource members

		public string CafId { get; internal set; }

		/// <summary>
		/// Returns the Items array itself, so both views share the same elements.
		/// </summary>
		public IInputItem[] InputItems
		{
			get { return Items; }
		}

		public InputItemV6[] Items { get; internal set; }

		public Guid Uuid { get; internal set; }

		#endregion ISource members

		#region static methods

		///params values needed :
		/// "OutputProfileID"
		/// "OutputRanking"
		/// "UserRotation"
		/// "OutputYNP" ShouldProcess
		public static ISource BuildSourceFromParamDictionary(Dictionary values, DateTime sidecarDate)
		{
			SourceV6 source = new SourceV6();

			object caf;
			// A missing key and a key stored with null are treated alike: CafId stays null.
			values.TryGetValue("OutputProfileID", out caf);
			if (caf != null)
			{
				source.CafId = caf.ToString();
			}

			object valRanking;
			int ranking = -1;
			values.TryGetValue("OutputRanking", out valRanking);
			if (valRanking != null)
			{
				// Convert.ToInt32 throws for values it cannot convert. The same holds for the
				// rotation and YNP reads below, and the caller must handle it.
				ranking = Convert.ToInt32(valRanking);
			}

			object valRotation;
			int rotation = -1;
			values.TryGetValue("UserRotation", out valRotation);
			if (valRotation != null)
			{
				rotation = Convert.ToInt32(valRotation);
			}

			object valYNP;
			int ynp = -1;
			values.TryGetValue("OutputYNP", out valYNP);
			if (valYNP != null)
			{
				ynp = Convert.ToInt32(valYNP);
			}

			// A missing key yields 0, not the -1 the locals start with, because each property
			// tests the raw value for null. ProcessingStatus is always 1, Outputs is empty, and a
			// new Guid is drawn on every call, so reading the same sidecar twice gives different
			// Uuids.
			var item = new InputItemV6
			{
				CorrectionSettings = new LandeZa.OpticsPro.CorrectionEngine.Settings.CorrectionSettings(values, null)
				{
					Version = "1.0"
				},
				CreationDate = sidecarDate,
				ModificationDate = sidecarDate,
				ProcessingStatus = 1,
				Rank = (valRanking != null) ? ranking : 0,
				Rotation = (valRotation != null) ? rotation : 0,
				ShouldProcess = (valYNP != null) ? ynp : 0,
				Uuid = Guid.NewGuid(),
				Outputs = new IOutputItemRef[0],
			};

			// The source always holds exactly this one item.
			source.Items = new[]
			{
				item
			};

			return source;
		}

		#endregion static methods
	}
}
