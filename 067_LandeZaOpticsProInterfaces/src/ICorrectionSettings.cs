/*
 * Correction settings held as a string-keyed dictionary of objects, with sync locking, begin,
 * change and end events, hashing, and serialization to a string.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.DataBinding.Base;
	using System;
	using System.Collections.Generic;

	public interface ICorrectionSettings : IDictionary<string, object>, ISyncLockBase, ICloneable
	{
		#region Events

		event SettingsChangedHandler SettingsChanged;

		event SettingsChangedHandler BeginSettingsChanged;

		event EndSettingsChangedHandler EndSettingsChanged;

		#endregion Events

		#region Properties
		bool UserModified { get; }

		bool HasOverrides { get; }

		#endregion Properties

		#region Public Methods
		/// <summary>
		/// This typed Clone has the same signature as ICloneable.Clone, so an implementer must
		/// implement one of the two explicitly.
		/// </summary>
		ICorrectionSettings Clone();

		long ComputeHash();

		long ComputeHash(IEnumerable<string> keysToHash);

		string SerializeCorrectionSettings();

		#endregion Public Methods
	}
}
