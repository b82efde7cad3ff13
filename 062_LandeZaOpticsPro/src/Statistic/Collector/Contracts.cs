/*
 * Declares the activation states reported by the statistics collector, and each member carries its
 * own name as a Description.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ServiceModel;
using System.Xml.Serialization;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.Statistic.Collector
{
	public enum ActivationStatus
	{
		[Description("Undefined")] Undefined,
		[Description("Demo")] Demo,
		[Description("DemoExpired")] DemoExpired,
		[Description("Activated")] Activated,
		[Description("NotActivated")] NotActivated
	}

	public enum FilmPackActivationStatus
	{
		[Description("NotActivated")] NotActivated,
		/// <summary>
		/// Activated is 3, the same number as ActivationStatus.Activated, so 1 and 2 have no member
		/// here.
		/// </summary>
		[Description("Activated")] Activated = 3,
	}

	public enum FilmPackSegmentedActivationStatus
	{
		[Description("NotActivated")] NotActivated,
		[Description("Demo")] Demo,
		[Description("DemoExpired")] DemoExpired,
		[Description("Essential")] Essential,
		[Description("Elite")] Elite,
	}
}
