/*
 * Represents an ICC profile by its file path, with equality defined on that path so that
 * collections can detect duplicates. The generic subclass adds a per-type Empty singleton, which
 * prints as the localized ImportICCProfile text instead of a path.
 */
using System;
using System.Runtime.Serialization;
using Solvanex.Correction.ICC.Properties;
using PelveNex;
using PelveNex.Helpers;
using PelveNex.Uri;
using PostSharp.Patterns.Worksharing;

namespace Solvanex.Correction.ICC.IccProfiles {
	[DataContract]
	public class IccProfile<T> : IccProfile where T : IccProfile, new() {
		public static T Empty {
			get { return SingletonProviderBase<T>.Instance; }
		}

		public override string ToString() {
			if (Equals(Empty)) {
				return Resources.ImportICCProfile;
			}

			return base.ToString();
		}
	}

	[DataContract]
	public abstract class IccProfile : IEquatable<IccProfile> {
		[DataMember]
		[SynchronizationLockMethod]
		public string FilePath { get; set; }

		#region IEquatable members

		[SynchronizationLockMethod]
		public sealed override bool Equals(object obj) {
			return Equals(obj as IccProfile);
		}

		[SynchronizationLockMethod]
		public virtual bool Equals(IccProfile other) {
			if (other == null) { return false; }

			// Two profiles with no path are equal, and if only one has a path they differ;
			// otherwise both paths are compared as DopUri values with the iccprofile scheme.
			if (string.IsNullOrEmpty(FilePath) && string.IsNullOrEmpty(other.FilePath)) { return true; }

			return !string.IsNullOrEmpty(FilePath) && !string.IsNullOrEmpty(other.FilePath) &&
			       new DopUri("iccprofile", FilePath).Equals(new DopUri("iccprofile", other.FilePath));
		}

		#endregion IEquatable members
	}
}
