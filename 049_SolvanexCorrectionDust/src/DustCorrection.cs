/*
 * Holds the dust correction's settings, an on/off flag and the list of dust targets, as a shared
 * part. It also defines an attribute whose default value is an empty target list.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Aspects.Dependencies;
using PostSharp.Patterns.Model;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

namespace Solvanex.Correction.Dust
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class DustCorrection : IDustCorrection, ICorrectionDescriptor<IDustCorrection>
	{
		#region IDustCorrection Members

		public bool Active
		{
			get;
			set;
		}

		public List<DustTarget> Targets
		{
			get;
			set;
		}

		#endregion
	}

	public class DustDefaultValueAttribute : AppKitDefaultValueAttribute
	{
		/// <summary>
		/// Each use of this attribute builds its own empty list, so a new default never starts with
		/// earlier entries.
		/// </summary>
		public DustDefaultValueAttribute()
			: base(new List<DustTarget>())
		{
		}
	}
}
