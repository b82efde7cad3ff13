/*
 * Reference-counted cache of previews, one list per priority, matched by item. GetPreview reuses
 * or creates an entry and increments its counter; ReleasePreview decrements it and removes and
 * disposes the preview at zero. Dispose disposes every remaining preview but leaves the lists
 * filled. The store does no locking itself; PreviewService wraps each call in its lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;

namespace LandeZa.OpticsPro.Preview
{
	internal class PreviewsStore : IDisposable
	{
		#region Attributes

		private readonly Dictionary<PreviewPriority, List<PreviewInfo>> previews = new Dictionary<PreviewPriority, List<PreviewInfo>>();

		#endregion

		#region Constructor

		public PreviewsStore()
		{
			// Pre-filling every defined priority lets the methods index the dictionary without
			// checking for a missing key.
			foreach (PreviewPriority previewPriority in Enum.GetValues(typeof(PreviewPriority)))
			{
				previews.Add(previewPriority, new List<PreviewInfo>());
			}
		}

		#endregion

		#region Properties

		public int Count
		{
			get
			{
				return previews.Sum(item => item.Value.Count);
			}
		}

		#endregion

		#region Functions

		public IPreview GetPreview(PreviewPriority previewPriority, IDopItem item, IQuickPreviewFactory quickPreviewFactory)
		{
			// == on interface types compares references, so only the same item object matches;
			// SingleOrDefault would throw if two entries matched.
			var existingPreview = (from e in previews[previewPriority] where e.Item == item select e).SingleOrDefault();

			// An item with no Source gets no entry, and null is returned.
			if (existingPreview == null && item.Source != null)
			{
				existingPreview = new PreviewInfo(previewPriority, item, quickPreviewFactory);
				previews[previewPriority].Add(existingPreview);
			}

			if (existingPreview != null)
			{
				existingPreview.UsageCounter++;
				return existingPreview.Preview;
			}

			return null;
		}

		public void ReleasePreview(IPreview preview)
		{
			var wantedPreview = (from e in previews.SelectMany(e => e.Value) where e.Preview == preview select e).SingleOrDefault();

			if (wantedPreview == null)
			{
				throw new NotSupportedException("Preview is already released");
			}

			wantedPreview.UsageCounter--;

			// Example: two GetPreview calls for one item raise the counter to 2; the first release
			// leaves 1, the second reaches 0 and disposes.
			if (wantedPreview.UsageCounter == 0)
			{
				previews[wantedPreview.PreviewPriority].Remove(wantedPreview);
				((Preview) preview).Dispose();
			}
		}

		public void Dispose()
		{
			foreach (var preview in previews.SelectMany(e => e.Value))
			{
				((Preview) preview.Preview).Dispose();
			}
		}

		#endregion

		#region PreviewInfo

		private class PreviewInfo
		{
			public PreviewInfo(PreviewPriority previewPriority, IDopItem item, IQuickPreviewFactory quickPreviewFactory)
			{
				PreviewPriority = previewPriority;
				Item = item;
				Preview = new Preview(item, previewPriority, quickPreviewFactory);
			}

			public IDopItem Item { get; private set; }

			public IPreview Preview { get; private set; }

			public PreviewPriority PreviewPriority { get; private set; }

			public uint UsageCounter { get; set; }
		}

		#endregion
	}
}
