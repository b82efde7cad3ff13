/*
 * Backs the crop palette by reading and writing the crop settings through the correction settings
 * controller. The constructor takes a snapshot of the provider's ratios and subscribes to its
 * events. ControllerInitialized then seeds the provider's current ratio and creates the projection
 * context, and Cleanup undoes both. Choosing a ratio writes it inside a transaction and, in manual
 * mode, refits the stored rectangle to the image size before cropping. A reentrancy flag stops the
 * controller's change notification from overwriting the item the user picked.
 */
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Projection;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Crop.Interfaces;
using Solvanex.Correction.Crop.PreviewTools;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.UI.Interfaces;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Solvanex.Correction.Crop.ViewModel
{
	internal class CropViewModel : CorrectionToolPaletteViewModelBase<ICropCorrection>
	{
		/// <summary>
		/// Compared against the property names passed to ControllerValueChanged.
		/// </summary>
		private static readonly string CropAutoPropertyName = PropertyChangedExtension.GetPropertyNameFromExpression<ICropCorrection>(c => c.CropAuto);
		private static readonly string CropRatioPropertyName = PropertyChangedExtension.GetPropertyNameFromExpression<ICropCorrection>(c => c.CropRatio);
		
		/// <summary>
		/// Built once per type from every CropMode value.
		/// </summary>
		private static readonly IEnumerable<CropMode> CropModesCache = GenerateCropModesCache();
		private readonly ICropRatioProvider cropRatioProvider;

		/// <summary>
		/// Set only while the CropRatio setter runs. It blocks nested assignments and stops
		/// ControllerValueChanged from replacing the chosen item with one rebuilt from the stored
		/// float.
		/// </summary>
		private bool isChangingCropRatio;
		/// <summary>
		/// Created in ControllerInitialized, then unsubscribed and disposed in Cleanup.
		/// </summary>
		private IProjectionContext projectionContext;

		
		internal CropViewModel(ICropRatioProvider cropRatioProvider, IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool) :
			base(previewToolViewModelFactory, previewTool)
		{
			if (cropRatioProvider == null)
			{
				throw new ArgumentNullException("cropRatioProvider");
			}

			this.cropRatioProvider = cropRatioProvider;
			// Kept as the same collection instance, so bindings survive while
			// OnAvailableCropRatioChanged edits it in place.
			AvailableCropRatios = new ObservableCollection<CropRatioItem>(this.cropRatioProvider.Items);

			RegisterEvents();
		}

		internal CropViewModel(ICorrectionSettingsController controller, ICropRatioProvider cropRatioProvider, IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool)
			: this(cropRatioProvider, previewToolViewModelFactory, previewTool)
		{
			InitializeController(controller);
		}

		public override void Cleanup()
		{
			base.Cleanup();
			UnregisterEvent();
			CleanupProjectionContext();
		}

		public override bool Active
		{
			get
			{
				return this.Controller.GetValueOrDefault<ICropCorrection, bool>(c => c.Active);
			}
			set
			{
				this.Controller.SetValue<ICropCorrection>(c => c.Active, value);
			}
		}

		public CropMode CropMode
		{
			get
			{
				return this.Controller.GetValueOrDefault<ICropCorrection, bool>(c => c.CropAuto) ? CropMode.Auto : CropMode.Manual;
			}
			// Switching to manual copies the auto rectangle into CropRectangle while user-modified
			// notification is suspended, so manual editing starts from the auto result. The
			// finally block re-enables notification even if the write fails. Switching to auto
			// removes the stored manual rectangle. CropAuto is written last, then IsGlobalAuto is
			// refreshed.
			set
			{
				var cropAuto = (value == CropMode.Auto);
				if (!cropAuto)
				{
					object rect;
					if (this.Controller.TryGetFeedbackValue<ICropCorrection>(c => c.CropRectangleAuto, out rect))
					{
						try
						{
							((CorrectionSettings) Controller.Source.SourceSettings).DisableUserModifiedNotification();
							this.Controller.SetValue<ICropCorrection>(c => c.CropRectangle, rect, true, false);
						}
						finally
						{
							((CorrectionSettings) Controller.Source.SourceSettings).EnableUserModifiedNotification();
						}
					}
				}
				else
				{
					this.Controller.RemoveValue<ICropCorrection>(c => c.CropRectangle);
				}

				this.Controller.SetValue<ICropCorrection>(c => c.CropAuto, cropAuto);
				UpdateGlobalAuto();
			}
		}

		public CropRatioItem CropRatio
		{
			get
			{
				var ratio = this.Controller.GetValueOrDefault<ICropCorrection, float>(c => c.CropRatio);
				return this.cropRatioProvider.GetOrCreateRatio(ratio);
			}

			set
			{
				// Ignores nested calls, null, an item with no associated source, and ratios that
				// equal the current one or its inverse. So picking 3/2 while 2/3 is current
				// changes nothing.
				if (!this.isChangingCropRatio && (value != null) && (this.Controller.Source.AssociatedItem != null) && !this.CropRatio.IsEqualOrInverse(value))
				{
					try
					{
						this.isChangingCropRatio = true;
						// The transaction groups the ratio write and the rectangle refit into one
						// change.
						using (this.Controller.OpenTransaction())
						{
							this.Controller.SetValue<ICropCorrection>(c => c.CropRatio, value.CropRatio);
							this.cropRatioProvider.CurrentRatio = value;

							// In auto mode the rectangle is left alone, because it comes from the
							// auto feedback value.
							if (this.CropMode == CropMode.Manual)
							{
								this.UpdateCropRectangle(value.CropRatio);
							}
						}
					}
					finally
					{
						this.isChangingCropRatio = false;
					}
				}
			}
		}

		public string CropRatioText
		{
			get
			{
				return cropRatioProvider.CurrentRatio.DisplayName;
			}

			// Both change notifications are raised even when the CropRatio setter ignores the
			// parsed value (null, the same ratio, or its inverse). This pushes the combo box back
			// to the current state.
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					var ratio = this.cropRatioProvider.GetRatioFromText(value);
					this.CropRatio = ratio;

					RaisePropertyChanged(() => this.AvailableCropRatios);
					RaisePropertyChanged(() => this.CropRatio);
				}
			}
		}

		/// <summary>
		/// Auto mode uses the feedback value, and manual mode uses the stored value or Empty.
		/// Either one becomes Empty if its width or height is negative.
		/// </summary>
		public RectangleF CropRectangle
		{
			get
			{
				var cropRectangle = RectangleF.Empty;

				if (this.CropMode == CropMode.Auto)
				{
					object rect;
					if (this.Controller.TryGetFeedbackValue<ICropCorrection>(c => c.CropRectangleAuto, out rect))
					{
						cropRectangle = (RectangleF)rect;
					}
				}
				else
				{
					if (Controller.HasValue<ICropCorrection>(a => a.CropRectangle))
					{
						cropRectangle = (RectangleF)Controller.GetValue<ICropCorrection>(a => a.CropRectangle);
					}
					else
					{
						cropRectangle = RectangleF.Empty;
					}
				}

				if ((cropRectangle.Width < 0) || (cropRectangle.Height < 0))
				{
					return RectangleF.Empty;
				}

				return cropRectangle;
			}
		}

		public ObservableCollection<CropRatioItem> AvailableCropRatios
		{
			get;
			private set;
		}

		public IEnumerable<CropMode> AvailableCropModes
		{
			get
			{
				return CropModesCache;
			}
		}

		/// <summary>
		/// The base call goes first so that Controller is set before CropRatio and the projection
		/// context read from it.
		/// </summary>
		public override void ControllerInitialized(ICorrectionSettingsController newController)
		{
			base.ControllerInitialized(newController);
			
			this.cropRatioProvider.CurrentRatio = CropRatio;
			SetupProjectionContext();
		}

		protected override void ControllerValueChanged(Type correctionType, string propertyName)
		{
			base.ControllerValueChanged(correctionType, propertyName);
			
			if (correctionType == typeof(ICropCorrection))
			{
				if (propertyName == CropAutoPropertyName)
				{
					RaisePropertyChanged(() => this.CropMode);
					UpdateGlobalAuto();
				}
				else if (propertyName == CropRatioPropertyName)
				{
					// Skipped during the view model's own write, because that setter already
					// stored the exact item the user chose.
					if (!this.isChangingCropRatio)
					{
						var ratio = this.Controller.GetValueOrDefault<ICropCorrection, float>(c => c.CropRatio);
						this.cropRatioProvider.CurrentRatio = this.cropRatioProvider.GetOrCreateRatio(ratio);
					}
				}
			}
		}

		private void OnProjectionContextChanged()
		{
		}

		private void UpdateGlobalAuto()
		{
			this.IsGlobalAuto = (this.CropMode == CropMode.Auto);
		}
		
		/// <summary>
		/// Converts the point (1, 1) at the "Crop" stage and reads X and Y as width and height. It
		/// returns Size.Empty when the conversion fails.
		/// </summary>
		private Size GetImageSizeBeforeCrop()
		{
			Point result;

			if (this.projectionContext.TryConvertToAbsoluteCoordinates("Crop", new Point(1.0, 1.0), out result))
			{
				return new Size(result.X, result.Y);
			}
			else
			{
				return Size.Empty;
			}
		}

		/// <summary>
		/// Does nothing if the image size is unknown. Otherwise it adjusts the ratio for the
		/// projection, rebuilds the rectangle as if it were dragged from the bottom-right handle by
		/// a zero vector, and writes it only when position or size moved by more than 0.0001.
		/// </summary>
		private void UpdateCropRectangle(float ratio)
		{
			var rect = this.Controller.GetValueOrDefault<ICropCorrection, RectangleF>(c => c.CropRectangle);
			var lastSize = GetImageSizeBeforeCrop();

			if (lastSize != Size.Empty)
			{
				ratio = CropHelper.ComputeRatio(ratio, this.projectionContext);
				var lastRec = new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
				var rec = CropHelper.BuildRect(lastRec, ratio, lastSize.Width, lastSize.Height, new Vector(0, 0),
					CropToolContext.CropHandle.HandleBottomRight);
				
				if (lastRec.Location.IsDifferentThan(rec.Location, 0.0001) || ((Point)lastRec.Size).IsDifferentThan((Point)rec.Size, 0.0001))
				{
					var cropRect = new RectangleF((float)rec.X, (float)rec.Y, (float)rec.Width, (float)rec.Height);
					this.Controller.SetValue<ICropCorrection>(c => c.CropRectangle, cropRect);
				}
			}
		}

		
		/// <summary>
		/// Registered in the constructor and removed in Cleanup, so the provider holds no reference
		/// to a view model that has been cleaned up.
		/// </summary>
		private void RegisterEvents()
		{
			this.cropRatioProvider.CurrentRatioChanged += OnCurrentRatioChanged;
			this.cropRatioProvider.ItemsChanged += OnAvailableCropRatioChanged;
		}
		
		private void UnregisterEvent()
		{
			this.cropRatioProvider.CurrentRatioChanged -= OnCurrentRatioChanged;
			this.cropRatioProvider.ItemsChanged -= OnAvailableCropRatioChanged;
		}

		private void OnCurrentRatioChanged()
		{
			RaisePropertyChanged(() => CropRatio);
		}

		/// <summary>
		/// Additions are computed before removals and appended at the end. Matching uses Equals,
		/// which compares mode and ratio.
		/// </summary>
		private void OnAvailableCropRatioChanged()
		{
			var itemsToAdd = this.cropRatioProvider.Items.Except(this.AvailableCropRatios).ToArray();
			this.AvailableCropRatios.Except(this.cropRatioProvider.Items).ToArray().ForEach(x => this.AvailableCropRatios.Remove(x));
			itemsToAdd.ForEach(x => this.AvailableCropRatios.Add(x));
		}

		private void SetupProjectionContext()
		{
			this.projectionContext = new CorrectionProjectionContext(this.Controller);
			this.projectionContext.Changed += OnProjectionContextChanged;
		}
		
		private void CleanupProjectionContext()
		{
			this.projectionContext.Changed -= OnProjectionContextChanged;
			if (this.projectionContext is IDisposable)
			{
				((IDisposable) this.projectionContext).Dispose();
			}
		}

		private static IEnumerable<CropMode> GenerateCropModesCache()
		{
			return Enum.GetValues(typeof(CropMode)).Cast<CropMode>();
		}
	}
}
