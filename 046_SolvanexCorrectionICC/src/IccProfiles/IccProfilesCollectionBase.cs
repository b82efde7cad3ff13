/*
 * Keeps a de-duplicated, persisted list of ICC profiles whose files can be found. The derived
 * class supplies SerializedProfiles, an XML string written by DataContractSerializer. Construction
 * reads that string back, and every collection change writes the whole list to it again. Profiles
 * whose file is not found are dropped at construction and again on each Reload.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using PelveNex.Helpers;
using PostSharp.Patterns.Worksharing;

namespace Solvanex.Correction.ICC.IccProfiles {
	public abstract class IccProfilesCollectionBase<TProfile> : ObservableCollection<TProfile> where TProfile : IccProfile, new() {
		#region Constructors

		/// <summary>
		/// Initialize reads the derived SerializedProfiles while this base constructor runs, so
		/// that property must already work before any derived constructor body.
		/// </summary>
		protected IccProfilesCollectionBase() {
			Initialize();
		}

		#endregion Constructors

		#region Protected members

		protected abstract string SerializedProfiles { get; set; }

		/// <summary>
		/// Duplicates, judged by IccProfile path equality, are skipped silently, so adding an
		/// existing path raises no change.
		/// </summary>
		protected override void InsertItem(int index, TProfile item) {
			if (!Contains(item)) {
				base.InsertItem(index, item);
			}
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			base.OnCollectionChanged(e);
			Serialize();
		}

		#endregion Protected members

		#region Internal members

		[SynchronizationLockMethod]
		internal void Initialize() {
			// Deserialize returns a fully read list, so the Serialize calls triggered by each Add
			// cannot disturb it.
			foreach (TProfile iccProfile in Deserialize()) {
				Add(iccProfile);
			}

			ValidateProfiles();
		}

		[SynchronizationLockMethod]
		internal void Reload() {
			ValidateProfiles();
		}

		#endregion Internal members

		#region Private members

		private void ValidateProfiles() {
			// A snapshot is iterated because Remove changes the collection.
			foreach (TProfile iccProfile in this.ToArray()) {
				if (iccProfile == null || !FileHelper.Instance.TryExists(iccProfile.FilePath)) {
					Remove(iccProfile);
				}
			}
		}

		private IEnumerable<TProfile> Deserialize() {
			if (string.IsNullOrEmpty(SerializedProfiles)) {
				return Enumerable.Empty<TProfile>();
			}

			var ser = new DataContractSerializer(typeof (List<TProfile>));
			try {
				using (var reader = new XmlTextReader(new StringReader(SerializedProfiles))) {
					reader.DtdProcessing = DtdProcessing.Prohibit;
					reader.XmlResolver = null;
					return (List<TProfile>) ser.ReadObject(reader);
				}
			}
			catch {
				return Enumerable.Empty<TProfile>();
			}
		}

		private void Serialize() {
			var ser = new DataContractSerializer(typeof(List<TProfile>));
			using (var mstream = new MemoryStream()) {
				var values = new List<TProfile>(this);
				ser.WriteObject(mstream, values);
				mstream.Position = 0;
				using (var sr = new StreamReader(mstream)) {
					SerializedProfiles = sr.ReadToEnd();
				}
			}
		}

		#endregion Private members
	}
}
