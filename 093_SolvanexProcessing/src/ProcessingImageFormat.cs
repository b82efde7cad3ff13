using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Processing;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Processing
{
	/// <summary>
	/// Holds a snapshot of the source's format metadata taken at construction.
	/// </summary>
	internal class ProcessingImageFormat : IProcessingImageFormat
	{
		#region Fields

		private readonly long dimensions;
		private readonly bool isRaw;
		private readonly bool isMultiFrame;

		private readonly PixelFormat pixelFormat;

		#endregion


		#region Constructors

		public ProcessingImageFormat([NotNull] IDopMetadataHolder metadataHolder)
		{
			// Metadata is checked up front so that the field reads below cannot fail partway
			// through.
			if (metadataHolder.Metadata == null)
			{
				throw new System.ArgumentException("Metadata must not be null");
			}

			// If the image size is missing, Dimensions is 0, so callers must treat 0 as unknown.
			dimensions = metadataHolder.Metadata.ImageSize ?? 0;
			isRaw = metadataHolder.Metadata.IsRaw;
			isMultiFrame = metadataHolder.Metadata.IsMultiFrame;
			pixelFormat = metadataHolder.Metadata.PixelFormat;
		}

		#endregion


		#region IProcessingImageFormat members

		/// <summary>
		///     Gets the dimensions length of the image (width x height).
		/// </summary>
		public long Dimensions
		{
			get { return dimensions; }
		}

		/// <summary>
		///     Gets a value indicating whether is a RAW image or not.
		/// </summary>
		public bool IsRaw
		{
			get { return isRaw; }
		}

		/// <summary>
		///     Gets a value indicating whether the image is a multiframe image or not.
		/// </summary>
		public bool IsMultiFrame
		{
			get { return isMultiFrame; }
		}

		/// <summary>
		///		Gets the image pixel format (Bpp, composite image, raw)
		/// </summary>
		public PixelFormat PixelFormat
		{
			get { return pixelFormat; }
		}

		#endregion
	}
}
