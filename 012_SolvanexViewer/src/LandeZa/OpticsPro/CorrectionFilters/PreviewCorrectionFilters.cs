/*
 * Supplies three fixed preview overrides (an output profile and both clipping indicators turned
 * off) in two forms: an OverrideFilter built once and exposed as CorrectionFilter, and direct
 * writes into a caller's settings through ApplyFilters.
 */
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Filter;

using System;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.CorrectionFilters
{
	public class PreviewCorrectionFilters : ICorrectionFilter
	{
		private readonly IDictionary<string, object> filters;

		public PreviewCorrectionFilters(string filterName)
		{
			filters = new Dictionary<string, object>
			{
				{"OutputICCProfile",		  "AdobeRGB"	},
				{"ClippingHighlightActive",   false			},
				{"ClippingShadowActive",      false			}
			};
			var filter = new OverrideFilter();
			foreach (var pair in filters)
			{
				filter.SetOverride(pair.Key, pair.Value);
			}

			Name = filterName;
			CorrectionFilter = filter;
		}

		public object CorrectionFilter { get; private set; }

		public string Name { get; private set; }

		public void ApplyFilters(IDictionary<string, object> correctionSettings)
		{
			if (correctionSettings == null)
			{
				throw new ArgumentNullException("correctionSettings");
			}

			// Writing by indexer overwrites keys that already exist and adds missing ones, while
			// any other settings stay as they were.
			foreach (var pair in filters)
			{
				correctionSettings[pair.Key] = pair.Value;
			}
		}

		public object Clone()
		{
			return new PreviewCorrectionFilters(Name);
		}
	}
}
