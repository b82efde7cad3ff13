using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace Solvanex.Correction.CreativeVignetting.Feature
{
	/// <summary>
	/// Creative vignetting feature class
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class CreativeVignettingFeature : ICreativeVignettingFeature
	{
		#region Fields
		/// <summary>
		/// The Film Pack 3 activation service.
		/// </summary>
		private readonly IFilmPack3Feature filmPack3Feature;

		/// <summary>
		/// The Film Pack 4 activation service.
		/// </summary>
		private readonly IFilmPack4Feature filmPack4Feature;

		/// <summary>
		/// The Film Pack 5 activation service.
		/// </summary>
		private readonly IFilmPack5Feature filmPack5Feature;
		#endregion // Fields

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CreativeVignettingFeature"/> class.
		/// </summary>
		/// <param name="filmPack3Feature">The film pack 3 feature.</param>
		/// <param name="filmPack4Feature">The film pack 4 feature.</param>
		/// <param name="filmPack5Feature">The film pack 5 feature.</param>
		[ImportingConstructor]
		internal CreativeVignettingFeature(IFilmPack3Feature filmPack3Feature, IFilmPack4Feature filmPack4Feature, IFilmPack5Feature filmPack5Feature)
		{
			// The three film pack services are required even when only one licence is held,
			// because every check reads all of them.
			if (filmPack3Feature == null)
			{
				throw new ArgumentNullException("filmPack3Feature");
			}

			if (filmPack4Feature == null)
			{
				throw new ArgumentNullException("filmPack4Feature");
			}

			if (filmPack5Feature == null)
			{
				throw new ArgumentNullException("filmPack5Feature");
			}

			this.filmPack3Feature = filmPack3Feature;
			this.filmPack4Feature = filmPack4Feature;
			this.filmPack5Feature = filmPack5Feature;
		}
		#endregion

		#region Events
		/// <summary>
		///     Occurs when [is activated changed].
		/// </summary>
		public event Action IsActivatedChanged;
		#endregion // Events

		#region Implementation of IRestrictedFeature
		/// <summary>
		/// Gets a value indicating whether this instance is activated.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is activated; otherwise, <c>false</c>.
		/// </value>
		public bool IsActivated
		{
			get
			{
				// Film Pack 3 unlocks the correction only in the ProDesktopWindows edition, while
				// a Film Pack 4 or 5 activation counts in any edition.
				var fp3Activated = filmPack3Feature.IsActivated && filmPack3Feature.Edition == Edition.Elite;
				var fp4Activated = filmPack4Feature.IsActivated;
				var fp5Activated = filmPack5Feature.IsActivated;
				// A Film Pack 5 trial counts only while it has not expired. No Film Pack 3 or 4
				// trial is checked, so a trial of those never unlocks the correction.
				var fp5Demo = filmPack5Feature.IsDemo && !filmPack5Feature.IsExpired;

				// The flags are read again on every get and nothing is cached, so the result
				// follows the current licence state.
				return fp3Activated || fp4Activated || fp5Activated || fp5Demo;
			}
		}
		#endregion // Implementation of IRestrictedFeature

		#region Implementation of ICreativeVignettingFeature
		/// <summary>
		/// Gets a value indicating whether this instance is tool activable.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is tool activable; otherwise, <c>false</c>.
		/// </value>
		public bool IsToolActivable
		{
			get
			{
				// The on-image tool is stricter than the correction itself. It needs the
				// ProDesktopWindows edition, and Film Pack 3 never enables it. For example, Film
				// Pack 3 Pro alone gives IsActivated true but IsToolActivable false.
				var fp4Activated = filmPack4Feature.IsActivated && filmPack4Feature.Edition == Edition.Elite;
				var fp5Activated = filmPack5Feature.IsActivated && filmPack5Feature.Edition == Edition.Elite;
				var fp5Demo = filmPack5Feature.IsDemo && !filmPack5Feature.IsExpired && filmPack5Feature.Edition == Edition.Elite;

				return fp4Activated || fp5Activated || fp5Demo;
			}
		}
		#endregion // Implementation of ICreativeVignettingFeature
	}
}
