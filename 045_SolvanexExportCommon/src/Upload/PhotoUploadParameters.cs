/*
 * Base for upload settings that requires a non-empty file path at construction and keeps it
 * read-only afterwards.
 */
using System;

using Solvanex.Export.Common.Interfaces.Upload;

namespace Solvanex.Export.Common.Upload
{
	/// <summary>
	/// Holds the settings and metadata for uploading a photo.
	/// </summary>
	public abstract class PhotoUploadParameters : IPhotoUploadParameters
	{
		#region life and death
		protected PhotoUploadParameters(string filePath)
		{
			// An empty string is rejected as well, with the same ArgumentNullException as null.
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException("filePath");
			}
			this.FilePath = filePath;
		}

		#endregion

		#region IPhotoUploadParameters Members

		public string FilePath
		{
			get;
			private set;
		}

		#endregion
	}
}
