using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.CorrectionFilters;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Modules;
using PelveNex;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.UI.UI.Viewing;
using PelveNex.Uri;
using Xunit;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;
using ProcessingSettings = Solvanex.Processing.Properties.Settings;

namespace GartaRix.Tests
{
    /// <summary>
    /// The preview pipeline as the program composes it, over a 512x256 JPEG whose left
    /// half is red and right half blue, selected as the customize tab's item; the customize tab's
    /// viewer context is made as its frame (GpuFrameBase) makes it.
    /// </summary>
    public class PreviewTests
    {
        private static readonly Lazy<ComposedProgram> Program = new Lazy<ComposedProgram>(ComposedProgram.Start);

        [Fact]
        public void TheViewersCorrectedPreviewOfAnImageIsProcessed()
        {
            // As the frame asks for it: a scale and the viewport's region, then processing.
            Assert.Equal(new[] { "256x128 red blue", "512x256 red blue" }, Program.Value.CorrectedPreview());
        }

        [Fact]
        public void PreviewValidationSetsTheFilmPackRenderingFromTheLegacySetting()
        {
            Assert.Equal(new[] { "fpv3", "fpv2" }, Program.Value.ValidatedFilmPackRendering());
        }

        [Fact]
        public void ANewReferenceItemIsProcessedOnceTheViewerProcesses()
        {
            Assert.Equal("512x256 red blue", Program.Value.ReferenceChanged());
        }

        [Fact]
        public void TheCustomizeContextsFeedbackValuesReachItsController()
        {
            Assert.True(Program.Value.FeedbackValuesChanged());
        }

        [Fact]
        public void AThumbnailProviderOfTheCustomizeContextGetsItsImage()
        {
            // Made as the film strip's thumbnail builder makes it.
            Assert.Equal("256x128 red blue", Program.Value.ThumbnailProviderImage());
        }
    }

    /// <summary>
    /// The program in a domain of its own, based in its built folder: its start registers the
    /// program's assembly, parts and plug-in folders (under Mono those whose catalogue names WPF
    /// types, type by type: all but the services and views that need WPF, and 062's preset manager,
    /// over a WPF element, in whose place the tests' stands) and starts its services.
    /// </summary>
    public class ComposedProgram : MarshalByRefObject
    {
        private static readonly string[] WpfOnly =
        {
            "Solvanex.CrashHandler.Service.CrashHandlingService", "LandeZa.OpticsPro.UI.Splash.SplashScreenService",
            "LandeZa.OpticsPro.Services.WpfStylusSupportService", "LandeZa.OpticsPro.Services.SingleInstanceService",
            "LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel.ExternalSelectionsListViewModel",
            "LandeZa.OpticsPro.ImportPlugins.FileSystem.Plugin.FileSystemPlugin", "LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin.Plugin",
            "LandeZa.OpticsPro.ImportPlugins.Search.Plugin.SearchPlugin", "LandeZa.OpticsPro.Presets.DopPresetManager",
        };

        private UiThread ui;
        private ViewerContext viewer;
        private IDopItem item;

        public static ComposedProgram Start()
        {
            var tests = Path.GetDirectoryName(typeof(ComposedProgram).Assembly.Location);
            var root = Path.Combine(Path.GetTempPath(), "OpticsProPreview-" + Guid.NewGuid().ToString("N"));
            // A copy of the built program, which writes its logs in its folder.
            var built = Path.GetFullPath(Path.Combine(tests, "../../../../062_LandeZaOpticsPro/bin/Debug"));
            var program = Path.Combine(root, "Program");
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                var copy = program + file.Substring(built.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // SQLite's native library is the one beside the tests: a second copy of it in the
            // process (the other tests' catalogue uses the first) crashes.
            var sqlite = Path.Combine(program, "SQLite.Interop.dll");
            File.Delete(sqlite);
            Process.Start("ln", "-s \"" + Path.Combine(tests, "SQLite.Interop.dll") + "\" \"" + sqlite + "\"").WaitForExit();
            // The user's folders of the program (its catalogue, settings) under a folder of the run.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
            var domain = AppDomain.CreateDomain("GartaRix", null, new AppDomainSetup { ApplicationBase = program, ConfigurationFile = Path.Combine(program, "GartaRix.exe.config") });
            // Its entry point first (it finds no WPF and ends), so that it is the domain's program.
            domain.ExecuteAssembly(Path.Combine(program, "GartaRix.exe"), new string[0]);
            // The tests' assembly from a folder of its own, so that what it names comes from the
            // program's folder and not from the copies beside the tests.
            var assembly = Path.Combine(root, Path.GetFileName(typeof(ComposedProgram).Assembly.Location));
            File.Copy(typeof(ComposedProgram).Assembly.Location, assembly);
            var composed = (ComposedProgram)domain.CreateInstanceFromAndUnwrap(assembly, typeof(ComposedProgram).FullName);
            composed.Initialize(tests, program, root);
            return composed;
        }

        public void Initialize(string tests, string program, string root)
        {
            // An assembly asked for in another version is the program's; WPF's assemblies are the
            // test facades beside the tests.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                var file = new[] { program, tests }.Select(folder => Path.Combine(folder, name + ".dll")).FirstOrDefault(File.Exists);
                return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? (file == null ? null : Assembly.LoadFrom(file));
            };
            StartProgram(program, root);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartProgram(string program, string root)
        {
            var startup = new AppStartup(new string[0], program, new TypeByTypeRegistry(ServiceLocatorInitializer.Registry));
            startup.Register();
            ServiceLocatorInitializer.Registry.RegisterType(typeof(TestPresetManager));
            startup.Initialize();

            // WPF's dispatcher doesn't run here: the program's dispatcher helper hands its calls to
            // one thread that stands for the UI thread.
            ui = new UiThread();
            typeof(SingletonProviderBase<DispatcherHelper, IDispatcherHelper>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Lazy<IDispatcherHelper>(() => ui));

            var locator = PelveNex.Extensibility.Services.Helper.ServiceLocator();
            var image = Path.Combine(root, "redblue.jpg");
            using (var bitmap = new Bitmap(512, 256))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(Brushes.Red, 0, 0, 256, 256);
                    graphics.FillRectangle(Brushes.Blue, 256, 0, 256, 256);
                }
                bitmap.Save(image, ImageFormat.Jpeg);
            }
            item = locator.GetModule<IDopItemFactory>().CreateDopItems(new DopUri("dopinputitem", image, new DopUriQuery("mode", "file"))).Single();

            // As GpuFrameBase.CreateViewerContext; the item is the customize tab's once selected.
            ui.DispatchSync(() => viewer = new ViewerContext(Css, locator.GetService<IThumbnailService>(), locator.GetModule<ICurrentFrameController>()));
            var shown = new ManualResetEventSlim();
            viewer.CorrectedItem.PreviewItemChanged += (oldItem, newItem) => shown.Set();
            locator.GetService<IDopSelectionManager>().PrimarySelectedItem = item;
            if (!shown.Wait(20000))
            {
                throw new TimeoutException("The selected item didn't reach the viewer");
            }
        }

        private static ICorrectionSettingsService Css => PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<ICorrectionSettingsService>();

        private static ICustomizeContext Context => PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<ICustomizeContextService>().Context;

        public string[] CorrectedPreview()
        {
            var corrected = viewer.GetCorrectedPreviewOutput();
            var lowScale = viewer.GetThumbnailCorrectedPreviewOutput();
            var processed = new[] { new ManualResetEventSlim(), new ManualResetEventSlim() };
            corrected.TargetProcessed += (output, scale, settings, region) => processed[0].Set();
            lowScale.TargetProcessed += (output, scale, settings, region) => processed[1].Set();
            ui.DispatchSync(() =>
            {
                viewer.AddCorrectedPreviewScale(1, new System.Windows.Rect(0, 0, 512, 256));
                viewer.StartProcessing();
            });
            processed.All(p => p.Wait(20000));
            return new[] { Describe(corrected, 1), Describe(lowScale, lowScale.LowestScale) };
        }

        public string[] ValidatedFilmPackRendering()
        {
            Func<string> validated = () =>
            {
                var settings = item.Settings.Clone();
                Css.ValidateSettings(Css.GetParameters(settings), item, ValidatorCompatibility.WhenPreviewProcessingItem);
                return Convert.ToString(settings["FilmPackRenderingType"]);
            };
            var current = validated();
            ProcessingSettings.Default.UseLegacyFilmpackColorHandling = true;
            try
            {
                return new[] { current, validated() };
            }
            finally
            {
                ProcessingSettings.Default.UseLegacyFilmpackColorHandling = false;
            }
        }

        public string ReferenceChanged()
        {
            // The tool bar's "as shot" (GpuFrameBase.SetReferenceFile): a new reference item, whose
            // low-scale preview the before tool shows in single view.
            ui.DispatchSync(() => viewer.ChangeReferencePreviewItem(item, false));
            var reference = viewer.GetThumbnailReferencePreviewOutput();
            var processed = new ManualResetEventSlim();
            reference.TargetProcessed += (output, scale, settings, region) => processed.Set();
            ui.DispatchSync(() => viewer.StartProcessing());
            processed.Wait(20000);
            return Describe(reference, reference.LowestScale);
        }

        public bool FeedbackValuesChanged()
        {
            var changed = new ManualResetEventSlim();
            Context.Controller.FeedbackValuesChanged += (parameters, source) => changed.Set();
            Context.RequestProcessing();
            return changed.Wait(20000);
        }

        public string ThumbnailProviderImage()
        {
            var provider = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<ICustomizeContextThumbnailProviderFactory>()
                .CreateThumbnailProvider(new ThumbnailCorrectionFilter("Thumbnail", "AdobeRGB"), size => 1u, null, 10, QualityMode.LowQuality);
            provider.IsEnabled = true;
            string image = null;
            var available = new ManualResetEventSlim();
            provider.NewImageAvailable += (context, newImage, scale, region, settings) => { image = Describe(newImage); available.Set(); };
            provider.RequestRefresh();
            available.Wait(20000);
            return image;
        }

        private static string Describe(IMultiscaleOutput output, uint scale)
        {
            var image = output.GetImage(scale);
            return image == null ? "none" : Describe(image.Image);
        }

        /// <summary>Its size and the colours at the middle of its left and right halves.</summary>
        private static string Describe(IImage image)
        {
            Func<uint, string> colour = x =>
            {
                PelveNex.Color color;
                image.GetColorAtPoint(x, image.Height / 2, null, out color);
                return color.R > 200 && color.G < 50 && color.B < 50 ? "red" : color.B > 200 && color.R < 50 && color.G < 50 ? "blue" : color.ToString();
            };
            return image.Width + "x" + image.Height + " " + colour(image.Width / 4) + " " + colour(image.Width * 3 / 4);
        }

        /// <summary>
        /// The program's registry, with the assemblies whose catalogue can't load under Mono
        /// registered type by type: each class that exports and loads.
        /// </summary>
        private class TypeByTypeRegistry : IServiceLocatorInitializerRegistry
        {
            private readonly IServiceLocatorInitializerRegistry registry;

            public TypeByTypeRegistry(IServiceLocatorInitializerRegistry registry)
            {
                this.registry = registry;
            }

            public bool UseCachedCatalog { get => registry.UseCachedCatalog; set => registry.UseCachedCatalog = value; }
            public int ExtensionCount => registry.ExtensionCount;
            public bool RegisterAssembly(string assemblyPath) => registry.RegisterAssembly(assemblyPath) || RegisterTypes(Assembly.LoadFrom(assemblyPath));
            public bool RegisterAssembly(Assembly assembly) => registry.RegisterAssembly(assembly) || RegisterTypes(assembly);
            public bool RegisterType(Type type) => registry.RegisterType(type);
            public bool RegisterFolder(string directoryPath, string fileNamePattern) => Directory.GetFiles(directoryPath, fileNamePattern).Select(RegisterAssembly).ToList().All(r => r);

            private bool RegisterTypes(Assembly assembly)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                // Not the WPF application (App): once Mono fails to load it, what names it fails too.
                foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && !WpfOnly.Contains(t.FullName) && t.BaseType.FullName != "System.Windows.Application" && Loads(t)))
                {
                    registry.RegisterType(type);
                }
                return true;
            }

            private static bool Loads(Type type)
            {
                try
                {
                    bool delayed = false;
                    for (var b = type.BaseType; b != null; b = b.BaseType)
                    {
                        delayed |= b.GetCustomAttributes(false).Any(x => x.GetType().Name == "DelayedExportTypeAttribute");
                    }
                    var parts = new TypeCatalog(type).Parts.ToList();
                    System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                    type.GetMethods();
                    type.GetProperties();
                    type.GetConstructors();
                    parts.ForEach(p => { p.ExportDefinitions.ToList(); p.ImportDefinitions.ToList(); });
                    return delayed || parts.Any();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>WPF's dispatcher here: one thread that runs what is dispatched to it, in order.</summary>
        private class UiThread : IDispatcherHelper
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            private readonly Thread thread;

            public UiThread()
            {
                thread = new Thread(() =>
                {
                    foreach (var action in queue.GetConsumingEnumerable())
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception)
                        {
                            // As WPF's dispatcher would report it; the thread goes on.
                        }
                    }
                }) { IsBackground = true };
                thread.Start();
            }

            public bool CheckAccess() => Thread.CurrentThread == thread;

            public void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false)
            {
                if (CheckAccess() && !forceAsync)
                {
                    action();
                }
                else
                {
                    queue.Add(action);
                }
            }

            public void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false) => DispatchAsync(() => action(arg), priority, forceAsync);

            public void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
            {
                if (CheckAccess())
                {
                    action();
                    return;
                }
                Exception exception = null;
                var done = new ManualResetEventSlim();
                queue.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        exception = e;
                    }
                    done.Set();
                });
                done.Wait();
                if (exception != null)
                {
                    throw new TargetInvocationException(exception);
                }
            }

            public void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal) => DispatchSync(() => action(arg));
        }
    }
}
