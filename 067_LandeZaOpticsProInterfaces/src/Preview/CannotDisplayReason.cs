/*
 * Flag set of reasons an image cannot be displayed, each value carrying its English message text
 * for display through the declared localizing type converter.
 */
using System;
using System.ComponentModel;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Interfaces.Preview
{
	[Localizable(true)]
	[Flags]
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum CannotDisplayReason
	{
		/// <summary>
		/// As zero, Corrupted is the value left when no other bit is set, so a bitwise AND test for
		/// it always matches; compare for equality instead.
		/// </summary>
		[LocalizableEnum("This image cannot be displayed because of an unknown error. It may be corrupted or in an unsupported format. ")]
		Corrupted = 0,

		/// <summary>
		/// The remaining reasons are single bits from 1 to 64 and can combine, e.g. CorruptedExif |
		/// ImageSizeTooSmall gives 3.
		/// </summary>
		[LocalizableEnum("This image cannot be displayed since its EXIF data cannot be read or are corrupted. ")]
		CorruptedExif = (1 << 0),

		[LocalizableEnum("This image cannot be displayed since it is too small.")]
		ImageSizeTooSmall = (1 << 1),

		[LocalizableEnum("This image cannot be displayed since sRAW/mRAW images are not supported by LandeZa Optics Pro. ")]
		FormatsRawNotSupported = (1 << 2),

		[LocalizableEnum("This image cannot be displayed since it was taken with a body that is only supported by the Elite edition of LandeZa Optics Pro. ")]
		CameraBodyNotAllowed = (1 << 3),

		[LocalizableEnum("This image cannot be displayed since it was taken with a body that is not supported by LandeZa Optics Pro. ")]
		CameraBodyNotSupported = (1 << 4),

		[LocalizableEnum("This image cannot be displayed since the source file could not be found. ")]
		FileNotFound = (1 << 5),

		[LocalizableEnum("This image cannot be displayed since there is not enough memory available.")]
		NotEnoughMemory = (1 << 6),
	}
}
