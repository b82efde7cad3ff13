using System;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.FeatureSplashContents;
using LandeZa.OpticsPro.Activation.Restrictions;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;

namespace DopActivation.Tests
{
    /// <summary>The program's product description (062 in the program): version 9.</summary>
    public class TestProductDescription : IDopProductDescription
    {
        public string CompanyName { get { return "LandeZa"; } }
        public string CompanyNameLegacy { get { return "LandeZa"; } }
        public string CompanyNameRegistry { get { return "LandeZa"; } }
        /// <summary>
        /// The display strings below spell out this same version.
        /// </summary>
        public Version ProductVersion { get { return new Version(9, 1, 0, 42); } }
        public string ProductName { get { return "OpticsPro"; } }
        public string ProductMajorVersion { get { return "9"; } }
        public string ProductNameAndMajorVersion { get { return "OpticsPro 9"; } }
        public string ProductNameAndDisplayVersion { get { return "OpticsPro 9.1"; } }
        public string ProductFullVersion { get { return "9.1.0.42"; } }
        public string ProductDisplayVersion { get { return "9.1"; } }
        /// <summary>
        /// The splash test expects this exact text as the name of the first splash line.
        /// </summary>
        public string ProductNameAndInternalVersion { get { return "OpticsPro 9.1.0 (42)"; } }
    }

    /// <summary>
    /// Starts the service locator once, with the activation part's modules as the program
    /// registers them (by type: the assembly holds WPF views, which Mono can't load).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Lazy's default thread safety runs the factory only once, even if tests start in
        /// parallel, and every test shares the resulting locator.
        /// </summary>
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            foreach (var type in new[]
            {
                typeof(TestApplicationPaths), typeof(TestProductDescription), typeof(ActivationService),
                typeof(FilmPack1Feature), typeof(FilmPack2Feature), typeof(FilmPack3Feature), typeof(FilmPack4Feature),
                typeof(FilmPack5Feature), typeof(FilmPackAllFeature), typeof(OpticsProFeature), typeof(OpticsProVPBundleFeature),
                typeof(OpticsProAllFeature), typeof(ViewPoint1Feature), typeof(ViewPoint2Feature), typeof(ViewPointAllFeature),
                typeof(LandeZa.OpticsPro.Activation.Restricions.OpticsProEliteFeature), typeof(PresetRestriction),
                typeof(CorrectionTypeAvailabilityChecker),
                typeof(OpticsProFeatureSplashContent), typeof(FilmPackFeaturesSplashContent), typeof(FilmPackDemoFeaturesSplashContent),
                typeof(FilmPack1FeatureSplashContent), typeof(FilmPack2FeatureSplashContent), typeof(FilmPack3FeatureSplashContent),
                typeof(ViewPointFeaturesSplashContent), typeof(ViewPointDemoFeaturesSplashContent)
            })
            {
                // A refused type fails the first access with the type's name, instead of a later
                // lookup finding nothing.
                if (!ServiceLocatorInitializer.Registry.RegisterType(type))
                {
                    throw new InvalidOperationException("Can't register " + type);
                }
            }

            // This runs only after every type is registered.
            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
        });

        public static IServiceLocator Locator { get { return locator.Value; } }
    }
}
