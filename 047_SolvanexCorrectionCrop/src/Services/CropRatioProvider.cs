using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Solvanex.Correction.Crop.Interfaces;
using Solvanex.Correction.Crop.ViewModel;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PelveNex.Helpers;

namespace Solvanex.Correction.Crop.Services
{
	/// <summary>
	/// Crop ratio provider.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class CropRatioProvider : ICropRatioProvider
	{
		/// <summary>
		/// Define the smallest non-zero crop ratio possible.
		/// </summary>
		private const float MinimumCropRatio = 0.01f;

        /// <summary>
        /// define the maximum crop ratio possible
        /// </summary>
        private const float MaximumCropRatio = 100f;

        /// <summary>
		/// Define the crop ratio comparison precision.
		/// </summary>
		private const float Epsilon = 0.01f;

		/// <summary>
		/// Collection of crop ratio.
		/// </summary>
		private readonly List<CropRatioItem> items;

		/// <summary>
		/// Current ratio.
		/// </summary>
		private CropRatioItem currentRatio;

		/// <summary>
		/// Lock used to synchronize access to <see cref="items"/> collection.
		/// </summary>
		private readonly object locker = new object();

		/// <summary>
		/// Constructor.
		/// </summary>
		public CropRatioProvider()
		{
            // The order here is the order the list shows; the two non-numeric modes always come
            // first.
            items = new List<CropRatioItem>
                    {
                        new CropRatioItem(CropRatioMode.Unconstraint),
                        new CropRatioItem(CropRatioMode.PreserveAspectRatio),
                        new CropRatioItem(CropRatioMode.BuildIn, 16, 9),
                        new CropRatioItem(CropRatioMode.BuildIn, 5, 4),
                        new CropRatioItem(CropRatioMode.BuildIn, 5, 2),
                        new CropRatioItem(CropRatioMode.BuildIn, 2, 1),
                        new CropRatioItem(CropRatioMode.BuildIn, 3, 2),
                        new CropRatioItem(CropRatioMode.BuildIn, 4, 3),
                        new CropRatioItem(CropRatioMode.BuildIn, 1, 1)
                    };

            // Single throws unless exactly one PreserveAspectRatio entry exists, so the list above
            // must keep exactly one.
            CurrentRatio = items.Single(x => x.Mode == CropRatioMode.PreserveAspectRatio);
		}

		#region ICropRatioProvider Members

		/// <summary>
		/// Occurs when the <see cref="CurrentRatio"/> changed.
		/// </summary>
		public event Action CurrentRatioChanged;

		/// <summary>
		/// Occurs when the <see cref="Items"/> collection changed.
		/// </summary>
		public event Action ItemsChanged;


		/// <summary>
		/// Gets or sets the current crop ratio.
		/// </summary>
		public CropRatioItem CurrentRatio
		{
			get { return currentRatio; }

			set
			{
				// A ratio equal to the current one or to its inverse is not a change, so turning
				// 3:2 into 2:3 raises no event.
				if (currentRatio == null || !currentRatio.IsEqualOrInverse(value))
				{
					currentRatio = value;
					RaiseEvent(CurrentRatioChanged);
				}
			}
		}

		/// <summary>
		/// Gets the maximum crop ratio allowed.
		/// </summary>
		public float MaximumRatio
		{
			get { return MaximumCropRatio; }
		}

		/// <summary>
		/// Gets the minimum crop ratio allowed.
		/// </summary>
		public float MinimumRatio
		{
			get { return MinimumCropRatio; }
		}

		/// <summary>
		/// Gets the collection of existing crop ratio.
		/// </summary>
		public IEnumerable<CropRatioItem> Items
		{
			get { return items; }
		}

		/// <summary>
		/// Gets or create a new ratio based on a value.
		/// </summary>
		/// <param name="cropRatio">Ratio value.</param>
		/// <returns>A crop ratio item.</returns>
		public CropRatioItem GetOrCreateRatio(float cropRatio)
		{
			// Synchronize access to collection.
			lock (locker)
			{
				// The closest entry is chosen first; First never returns null here because the
				// list is never empty.
				CropRatioItem item = items.OrderBy(x => x.Distance(cropRatio)).First();
				// Within Epsilon, 1.333 matches 4:3 and 0.75 matches its inverse, so no new entry
				// is made for them.
				if (item == null || !item.IsEqualOrInverse(cropRatio, Epsilon))
				{
					// A value with no close match becomes a user-defined fraction, e.g. 1.8 gives
					// 9:5.
					Fraction fraction = Fraction.ToFraction(cropRatio);
					item = new CropRatioItem(CropRatioMode.UserDefined, fraction.Numerator, fraction.Denominator);
					UpdateCropRatioItems(item);
				}

				return item;
			}
		}

		/// <summary>
		/// Gets or create a new ratio from a text.
		/// </summary>
		/// <param name="text">Text value.</param>
		/// <returns>Crop ratio item.</returns>
		public CropRatioItem GetRatioFromText(string text)
		{
			// Names are compared as exact strings, so text with other spacing or case creates a
			// new entry.
			CropRatioItem item = items.FirstOrDefault(x => x.DisplayName == text);
			if (item == null)
			{
				item = CropRatioItem.FromText(text, MinimumRatio, MaximumRatio);
				UpdateCropRatioItems(item);
			}

			return item;
		}

		/// <summary>
		/// Gets a ratio as a formatted text.
		/// </summary>
		/// <param name="ratio">Ratio.</param>
		/// <returns>Formatted text.</returns>
		public string GetRatioAsText(float ratio)
		{
			const float limiteValue = 0.01f;

			// NaN, infinity, values near zero and values at or above the maximum give an empty
			// string instead of a label.
			if (!float.IsNaN(ratio) && !float.IsInfinity(ratio) && MathHelper.IsDifferentThan(ratio, 0, limiteValue) && ratio < MaximumRatio)
			{
				// When the current ratio is numeric, its label, or that of its inverse, is always
				// used, even if the value differs from it.
				if (CurrentRatio.CropRatio > 0)
				{
					// Preset ratio and normal ratio are inverse if this result is different to 1
					return !MathHelper.IsEqualTo(ratio / currentRatio.CropRatio - 1, 0, limiteValue) ? CurrentRatio.Inverse().DisplayName : CurrentRatio.DisplayName;
				}

				var cropRatio = Items.FirstOrDefault(x => x.IsEqualOrInverse(ratio, limiteValue));
				if (cropRatio != null)
				{
					// Preset ratio and normal ratio are inverse if this result is different to 1
					if (MathHelper.IsDifferentThan(ratio / cropRatio.CropRatio - 1, 0, limiteValue) && cropRatio.CropRatio > 0)
					{
						cropRatio = cropRatio.Inverse();
					}
					return cropRatio.DisplayName;
				}

				// A ratio with no matching entry is shown with two decimals, e.g. 1.85.
				return string.Format("{0:N2}", ratio);
			}

			return string.Empty;
		}

		#endregion

		#region Non-public members

		/// <summary>
		/// When the ratio is not in the <see cref="Items"/> collection it is added and collection is notified.
		/// </summary>
		/// <param name="item">New crop ratio.</param>
		private void UpdateCropRatioItems(CropRatioItem item)
		{
			// Synchronize access to list.
			lock (locker)
			{
				// Quick test to evaluate if list have already this item loaded from user preference.
				if (items.All(c => c.DisplayName != item.DisplayName))
				{
					// New ratio must be added to list and all UserDefined must be removed to prevent extra items growing.
					items.Where(e => e.Mode == CropRatioMode.UserDefined).ToArray().ForEach(x => items.Remove(x));

					// Add item to the list.
					items.Add(item);

					// Collection changed.
					RaiseEvent(ItemsChanged);
				}
			}
		}

		#endregion

		#region Non-public methods

		/// <summary>
		/// Notify the user of something using an event delegate.
		/// </summary>
		/// <param name="action">action to notify.</param>
		private void RaiseEvent(Action action)
		{
			// Copying the delegate first keeps a handler removed by another thread from being
			// called after the null check.
			Action handler = action;
			if (handler != null)
			{
				handler();
			}
		}

		#endregion
	}
}
