/*
 * Lists the outcomes an image save can report, each with the description that
 * LocalizedEnumConverter provides for SaveImageException messages. The short base type matches the
 * cast used when those exceptions are serialized.
 */
namespace PelveNex.DopCor.OutputSettings
{
	using System.ComponentModel;

	using PelveNex.LocalizationHelpers;

	/// <summary>
	/// Status code raised when saving an image.
	/// </summary>
	[Localizable(true)]
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum SaveImageStatusCode : short
	{
		/// <summary>
		/// Has no description, so SaveImageException treats zero as no code and falls back to its
		/// plain message.
		/// </summary>
		Undefined = 0,

		[LocalizableEnum("Unknown")]
		Unknown = 1,

		[LocalizableEnum("A file with the same name already exists")]
		FileAlreadyExists = 2,

		[LocalizableEnum("Not enough disk space")]
		NotEnoughDiskSpace = 3,

		[LocalizableEnum("Invalid format type")]
		InvalidFormat = 4,

		[LocalizableEnum("ICC file {0} could not be found")]
		CouldNotFindCustomICC = 5,

		[LocalizableEnum("The processed image could not be retrieved")]
		CouldNotRetrieveTarget = 6,
	}
}
