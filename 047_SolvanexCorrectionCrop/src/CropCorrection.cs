/*
 * Holds the settings of one crop correction: an on/off flag, auto or manual mode, the aspect
 * ratio, a manual and an auto crop rectangle, and output size, resolution, rotation and
 * interpolation. It is exported as a single shared instance, and its values are read and written
 * by property name through a settings controller.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System.ComponentModel.Composition;
using System.Drawing;

namespace Solvanex.Correction.Crop
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class CropCorrection : ICropCorrection, IBaseCorrection, ICorrectionDescriptor<ICropCorrection>
	{
		/// <summary>
		/// Default-value attribute whose value is the rectangle at the origin with width and height
		/// 1.
		/// </summary>
		internal class CropRectDefaultValueAttribute : AppKitDefaultValueAttribute
		{
			public CropRectDefaultValueAttribute()
				: base(new RectangleF(0, 0, 1, 1))
			{
			}
		}

		public bool Active
		{
			get;
			set;
		}

		public bool CropAuto
		{
			get;
			set;
		}

		public float CropRatio
		{
			get;
			set;
		}
        
		public RectangleF CropRectangle
		{
			get;
			set;
		}

        /// <summary>
        /// The view model reads this as a feedback value in auto mode, and copies it into
        /// CropRectangle when the user switches to manual mode.
        /// </summary>
        public RectangleF CropRectangleAuto
		{
			get;
			set;
		}

		public float OutputSize
		{
			get;
			set;
		}

		public float OutputWidth
		{
			get;
			set;
		}

		public float OutputHeight
		{
			get;
			set;
		}

        public OutputSizeUnit OutputSizeUnit
		{
			get;
			set;
		}

		public float OutputResolution
		{
			get;
			set;
		}

		public OutputResolutionUnit OutputResolutionUnit
		{
			get;
			set;
		}

		public ImageRotation OutputRotation
		{
			get;
			set;
		}

		public OutputInterpolation OutputInterpolation
		{
			get;
			set;
		}

		public CropCorrection()
		{
		}
	}
}
