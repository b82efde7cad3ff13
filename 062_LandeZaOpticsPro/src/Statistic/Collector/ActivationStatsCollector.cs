/*
 * Reports the licence state of several optional product features as analytics values: a single
 * shared instance receives one feature object per product through its importing constructor, and
 * each tagged read-only property turns the current flags of one feature into a string or status
 * enum. No value is cached; every read asks the feature objects again, so results follow the live
 * licence state. Only the first property also depends on the assemblies validator.
 */
namespace LandeZa.OpticsPro.Statistic.Collector
{
	using System;
	using System.ComponentModel.Composition;
	using Solvanex.Analytics.Attributes;
	using LandeZa.OpticsPro.Activation.Interfaces;
	using LandeZa.OpticsPro.Modules;
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;

	/// <summary>
	/// Shared creation policy means the container hands every importer the same instance.
	/// </summary>
	[ExportModuleTypeAttribute]
	[AnalyticsObject]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ActivationStatsCollector : ISharedModule
	{
		private readonly AssembliesValidatorModule assembliesValidator;
		private readonly IOpticsProFeature opticsProFeature;
		/// <summary>
		/// The two film pack contracts share one interface, so the named imports in the constructor
		/// decide which export lands in which field.
		/// </summary>
		private readonly IFilmPackFeature filmPack1Feature;
		private readonly IFilmPackFeature filmPack2Feature;
		private readonly IFilmPack3Feature filmPack3Feature;
		private readonly IFilmPack4Feature filmPack4Feature;
		private readonly IFilmPack5Feature filmPack5Feature;
		private readonly IViewPointFeature viewPoint1Feature;
		private readonly IViewPoint2Feature viewPoint2Feature;

		[ImportingConstructor]
		public ActivationStatsCollector(
			AssembliesValidatorModule assembliesValidator,
			IOpticsProFeature opticsProFeature,
			[Import("FilmPack1Feature")] IFilmPackFeature filmPack1Feature,
			[Import("FilmPack2Feature")] IFilmPackFeature filmPack2Feature,
			IFilmPack3Feature filmPack3Feature,
			IFilmPack4Feature filmPack4Feature,
			IFilmPack5Feature filmPack5Feature,
			[Import("ViewPoint1Feature")]  IViewPointFeature viewPoint1Feature,
			IViewPoint2Feature viewPoint2Feature)
		{
			// Every dependency is checked here, so the getters below dereference the fields
			// without null checks.
			if (assembliesValidator == null) throw new ArgumentNullException("assembliesValidator");
			if (opticsProFeature == null) throw new ArgumentNullException("opticsProFeature");
			if (filmPack1Feature == null) throw new ArgumentNullException("filmPack1Feature");
			if (filmPack2Feature == null) throw new ArgumentNullException("filmPack2Feature");
			if (filmPack3Feature == null) throw new ArgumentNullException("filmPack3Feature");
			if (filmPack4Feature == null) throw new ArgumentNullException("filmPack4Feature");
			if (filmPack5Feature == null) throw new ArgumentNullException("filmPack5Feature");
			if (viewPoint1Feature == null) throw new ArgumentNullException("viewPoint1Feature");
			if (viewPoint2Feature == null) throw new ArgumentNullException("viewPoint2Feature");

			this.assembliesValidator = assembliesValidator;
			this.opticsProFeature = opticsProFeature;
			this.filmPack1Feature = filmPack1Feature;
			this.filmPack2Feature = filmPack2Feature;
			this.filmPack3Feature = filmPack3Feature;
			this.filmPack4Feature = filmPack4Feature;
			this.filmPack5Feature = filmPack5Feature;
			this.viewPoint1Feature = viewPoint1Feature;
			this.viewPoint2Feature = viewPoint2Feature;
		}
		[AnalyticsDynamicPayloadValueAttribute("DOPActivationKey4Digits", null, null, null)]
		public string DOPActivationKey4Digits
		{
			get
			{
				// A failed assembly check yields an empty string, which differs from the "0000"
				// sent when the assemblies are valid but the product is not activated.
				if (!assembliesValidator.AreAssembliesValid)
				{
					return string.Empty;
				}

				// Keeps only the first four characters of the activation code; Substring throws if
				// the code is shorter than four characters, so an activated product must expose at
				// least that many.
				return opticsProFeature.IsActivated ? opticsProFeature.ActivationCode.Substring(0, 4) : "0000";
			}
		}

		[AnalyticsDynamicPayloadValueAttribute("FPV1ActivationState", null, null, null)]
		public FilmPackActivationStatus FPV1ActivationState
		{
			get
			{
				return filmPack1Feature.IsActivated ? FilmPackActivationStatus.Activated : FilmPackActivationStatus.NotActivated;
			}
		}

		[AnalyticsDynamicPayloadValueAttribute("FPV2ActivationState", null, null, null)]
		public FilmPackActivationStatus FPV2ActivationState
		{
			get
			{
				return filmPack2Feature.IsActivated ? FilmPackActivationStatus.Activated : FilmPackActivationStatus.NotActivated;
			}
		}

		[AnalyticsDynamicPayloadValueAttribute("FPV3ActivationState", null, null, null)]
		public FilmPackSegmentedActivationStatus FPV3ActivationState
		{
			get
			{
				// Not activated wins over edition: an unactivated feature reports NotActivated
				// whatever its Edition says.
				if (filmPack3Feature.IsActivated)
				{
					// Any edition other than Elite, including values besides Essential, is
					// reported as Essential.
					return filmPack3Feature.Edition == Edition.Elite
							   ? FilmPackSegmentedActivationStatus.Elite
							   : FilmPackSegmentedActivationStatus.Essential;
				}

				return FilmPackSegmentedActivationStatus.NotActivated;
			}
		}

		[AnalyticsDynamicPayloadValueAttribute("FPV4ActivationState", null, null, null)]
		public FilmPackSegmentedActivationStatus FPV4ActivationState
		{
			get
			{
				if (filmPack4Feature.IsActivated)
				{
					return filmPack4Feature.Edition == Edition.Elite
							   ? FilmPackSegmentedActivationStatus.Elite
							   : FilmPackSegmentedActivationStatus.Essential;
				}

				return FilmPackSegmentedActivationStatus.NotActivated;
			}
		}

		[AnalyticsDynamicPayloadValueAttribute("FPV5ActivationState", null, null, null)]
		public FilmPackSegmentedActivationStatus FPV5ActivationState
		{
			get
			{
				// The demo check comes first, so a feature flagged both demo and activated reports
				// Demo or DemoExpired, never an edition.
				if (filmPack5Feature.IsDemo)
				{
					return filmPack5Feature.IsExpired
							   ? FilmPackSegmentedActivationStatus.DemoExpired
							   : FilmPackSegmentedActivationStatus.Demo;
				}
				if (filmPack5Feature.IsActivated)
				{
					// Here the test is inverted compared with film packs 3 and 4: any edition
					// other than Essential reports Elite, so an edition that is neither maps to
					// Essential above but to Elite here.
					return filmPack5Feature.Edition == Edition.Essential
							   ? FilmPackSegmentedActivationStatus.Essential
							   : FilmPackSegmentedActivationStatus.Elite;
				}

				return FilmPackSegmentedActivationStatus.NotActivated;
			}
		}

		[AnalyticsDynamicPayloadValueAttribute("ViewPoint1ActivationState", null, null, null)]
		public ActivationStatus ViewPoint1ActivationState
		{
			get { return GetActivationStatus(viewPoint1Feature); }
		}

		[AnalyticsDynamicPayloadValueAttribute("ViewPoint2ActivationState", null, null, null)]
		public ActivationStatus ViewPoint2ActivationState
		{
			get { return GetActivationStatus(viewPoint2Feature); }
		}

		/// <summary>
		/// Shared by both viewpoint properties; it works on the general feature type and probes
		/// optional capabilities by casting.
		/// </summary>
		private ActivationStatus GetActivationStatus(IFeature feature)
		{
			var testable = feature as ITestableFeature;
			// A testable feature that is not in demo falls through to the activation check rather
			// than returning here.
			if (testable != null)
			{
				if (testable.IsDemo)
				{
					if (!testable.IsExpired)
					{
						return ActivationStatus.Demo;
					}

					return ActivationStatus.DemoExpired;
				}
			}
			// A feature implementing neither capability, or only a non-demo testable one, returns
			// Undefined.
			var activable = feature as IActivableFeature;
			if (activable != null)
			{
				return activable.IsActivated ? ActivationStatus.Activated : ActivationStatus.NotActivated;
			}

			return ActivationStatus.Undefined;
		}
	}
}
