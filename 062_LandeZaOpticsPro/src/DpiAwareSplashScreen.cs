/*
 * Shows a WPF splash screen that stays sharp on scaled displays. When the screen scale factor is
 * not 1, the splash image is read from the executing assembly's ".g" resources and upscaled. It is
 * then stored with the scale factor in a resources file and compiled into a small resource-only
 * assembly in the temp folder. Later runs reuse that assembly while its version and stored scale
 * factor still match. Any failure on that path is logged, and the unscaled splash from the
 * original resource name is used instead.
 */
namespace LandeZa.OpticsPro
{
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Windows;
    using Solvanex.UI.Helpers;
    using LandeZa.OpticsPro.Interfaces.UI;
    using PelveNex.Helpers;
    using PelveNex.Logger.Extension;
    using PelveNex.Logger.Extension.Aspects;
    using PostSharp.Aspects;

    public class DpiAwareSplashScreen
    {
        [DopCatchAspect]
        public DpiAwareSplashScreen(string resourceName)
        {
            if (resourceName == null)
                throw new ArgumentNullException("resourceName");

            // The generated assembly lives at a fixed temp path, so every instance and every run
            // shares one cached file.
            this.splashScreenAssemblyFullPath = Path.Combine(Path.GetTempPath(), GeneratedAssemblyResourceImage + ".dll");

            this.currentAssembly = Assembly.GetExecutingAssembly();
            this.currentAssemblyName = this.currentAssembly.GetName();

            this.CreateSplashScreenInstance(resourceName);
        }


        [DopCatchAspect]
        public void Show()
        {
            // Passing false keeps the splash open until Close is called, instead of closing it
            // automatically once the application has loaded.
            this.splashScreen.Show(false);
        }

        public void Close()
        {
            // A zero fade duration removes the splash at once.
            this.splashScreen.Close(TimeSpan.Zero);
        }

        private void CreateSplashScreenInstance(string resourceName)
        {
            // The comparison uses a 0.0001 tolerance, so a scale of 1, or within rounding of it,
            // skips generation and uses the original resource directly.
            if (MathHelper.IsDifferentThan(ScreenHelper.Instance.ScaleFactor, 1f, 0.0001f))
            {
                try
                {
                    var splashScreenAssembly = this.GetSplashScreenAssembly(resourceName);
                    // The generated assembly stores the resized image under
                    // GeneratedAssemblyResourceImage, so that name is the resource looked up here.
                    this.splashScreen = new SplashScreen(splashScreenAssembly, GeneratedAssemblyResourceImage);
                    return;
                }
                catch (Exception ex)
                {
                    // Any error from loading, generating or compiling ends up here and falls
                    // through to the plain splash below.
                    Log.Helper.OpticsPro().Error(ex, "Unable to generate DPI aware SplashScreen");
                }
            }

            this.splashScreen = new SplashScreen(resourceName);
        }

        private Assembly GetSplashScreenAssembly(string splashScreenResourceName)
        {
            var fileHelper = FileHelper.Instance;
            // The cached file is reused only when the build version and the scale it was generated
            // for both match. A change in either forces regeneration, which overwrites the file.
            if (fileHelper.TryExists(this.splashScreenAssemblyFullPath))
            {
                // Loading from a byte array does not keep the file open, so a regeneration later
                // in the same run can still overwrite it.
                var assembly = Assembly.Load(File.ReadAllBytes(this.splashScreenAssemblyFullPath));
                if (assembly.GetName().Version == this.currentAssemblyName.Version)
                {
                    var scaleFactor = this.GetScaleFactorFromResource(assembly);
                    // Null means the resource or its ScaleFactor entry was missing, which also
                    // leads to regeneration.
                    if (scaleFactor != null && MathHelper.IsEqualTo(scaleFactor.Value, ScreenHelper.Instance.ScaleFactor, 0.0001f))
                    {
                        return assembly;
                    }
                }
            }

            return this.GenerateSplashScreenAssembly(splashScreenResourceName);
        }

        private Assembly GenerateSplashScreenAssembly(string splashScreenResourceName)
        {
            string resourceFile = Path.Combine(Path.GetTempPath(), GeneratedAssemblyResourceFileName);
            // A stale resources file is removed first so the writer starts from an empty file. If
            // it cannot be removed, generation stops with an exception that
            // CreateSplashScreenInstance catches.
            if (!FileHelper.Instance.TryDeleteFile(resourceFile))
            {
                throw new Exception("Unable to remove temporary file");
            }

            // The image stream is declared outside the writer so it is still open when the writer
            // is disposed, which is when the resources are actually written out.
            using (var resizedSplashScreen = this.GenerateResizedSplashScreen(splashScreenResourceName))
            using (var resourceWriter = new ResourceWriter(resourceFile))
            {
                // Storing the scale factor next to the image is what lets
                // GetScaleFactorFromResource validate the cache on the next run.
                resourceWriter.AddResource("ScaleFactor", ScreenHelper.Instance.ScaleFactor);
                resourceWriter.AddResource(GeneratedAssemblyResourceImage, resizedSplashScreen);
            }

            var assembly = this.CompileAssembly(resourceFile);

            // The resources are now embedded in the compiled assembly, so the temporary file is no
            // longer needed, and a failed delete is ignored.
            FileHelper.Instance.TryDeleteFile(resourceFile);

            return assembly;
        }


        /// <summary>
        /// Compiles an assembly with no code whose only content is the embedded resources file. It
        /// is written to disk at splashScreenAssemblyFullPath so a later run can load it instead of
        /// regenerating.
        /// </summary>
        private Assembly CompileAssembly(string resourceFile)
        {
            using (var codeProvider = CodeDomProvider.CreateProvider("CSharp"))
            {
                var compilerParameters = new CompilerParameters();
                compilerParameters.GenerateExecutable = false;
                compilerParameters.IncludeDebugInformation = false;
                compilerParameters.OutputAssembly = this.splashScreenAssemblyFullPath;
                compilerParameters.GenerateInMemory = false;
                compilerParameters.EmbeddedResources.Add(resourceFile);

                var codeCompileUnit = new CodeCompileUnit();
                // The version is copied from the running assembly; it is the value
                // GetSplashScreenAssembly compares to decide whether the cached file is still
                // valid.
                codeCompileUnit.AssemblyCustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(AssemblyVersionAttribute)), new CodeAttributeArgument(new CodePrimitiveExpression(this.currentAssemblyName.Version.ToString()))));

                var results = codeProvider.CompileAssemblyFromDom(compilerParameters, codeCompileUnit);
                if (results.Errors.Count > 0)
                {
                    // All compiler messages are wrapped into one exception, which
                    // CreateSplashScreenInstance logs before falling back.
                    throw new AggregateException("Compilation error", results.Errors.OfType<CompilerError>().Select(x => new Exception(x.ErrorText)));
                }

                return results.CompiledAssembly;
            }
        }

        /// <summary>
        /// Returns a PNG in a new MemoryStream rewound to position 0, so the resource writer reads
        /// the whole image. The caller owns the stream and disposes it.
        /// </summary>
        private Stream GenerateResizedSplashScreen(string splashScreenResourceName)
        {
            using (var originalSplashScreenStream = this.GetSplashScreenStream(splashScreenResourceName))
            using (var originalSplashScreenImage = Image.FromStream(originalSplashScreenStream))
            using (var resizedImage = this.ResizeImage(originalSplashScreenImage, ScreenHelper.Instance.ScaleFactor))
            {
                var memoryStream = new MemoryStream();
                resizedImage.Save(memoryStream, ImageFormat.Png);
                memoryStream.Position = 0;
                return memoryStream;
            }
        }

        private Stream GetSplashScreenStream(string splashScreenResourceName)
        {
            // Keys in a WPF ".g" resource set are lower-case resource paths, so the name is
            // lowered before lookup.
            var splashScreen = splashScreenResourceName.ToLowerInvariant();

            // The resource set is named after the assembly plus ".g", the same naming the
            // generated resources file follows.
            var resourceManager = new ResourceManager(this.currentAssemblyName.Name + ".g", this.currentAssembly);
            var unmanagedMemoryStream = resourceManager.GetStream(splashScreen, CultureInfo.CurrentUICulture);

            if (unmanagedMemoryStream == null)
            {
                throw new Exception(string.Format("Unable to find resource '{0}'", splashScreenResourceName));
            }

            return unmanagedMemoryStream;
        }

        /// <summary>
        /// Sizes are truncated to whole pixels: a 600 by 400 image at scale 1.25 becomes 750 by
        /// 500, and a width of 601 becomes 751 because 751.25 is cut down. The caller owns the
        /// returned bitmap.
        /// </summary>
        private Image ResizeImage(Image originalImage, float scale)
        {
            var newWidth = (int)(originalImage.Width * scale);
            var newHeight = (int)(originalImage.Height * scale);

            var newImage = new Bitmap(newWidth, newHeight);
            using (var graphics = Graphics.FromImage(newImage))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.DrawImage(originalImage, 0, 0, newWidth, newHeight);
            }

            return newImage;
        }

        private float? GetScaleFactorFromResource(Assembly splashScreenAssembly)
        {
            using (var resourceStream = splashScreenAssembly.GetManifestResourceStream(GeneratedAssemblyResourceFileName))
            {
                if (resourceStream != null)
                {
                    using (var resourceReader = new ResourceReader(resourceStream))
                    {
                        // When the key is absent, FirstOrDefault yields an empty entry whose Value
                        // is null, so the cast returns null instead of failing.
                        return (float?)resourceReader.Cast<DictionaryEntry>().FirstOrDefault(x => "ScaleFactor".Equals(x.Key)).Value;
                    }
                }
            }

            return null;
        }

        private readonly string splashScreenAssemblyFullPath;
        private readonly Assembly currentAssembly;
        private readonly AssemblyName currentAssemblyName;
        private SplashScreen splashScreen;
        /// <summary>
        /// The image resource name also serves as the base of the generated assembly's file name;
        /// the resources file name adds ".g.resources" to it.
        /// </summary>
        private static readonly string GeneratedAssemblyResourceImage = string.Format("dop{0}_splashscreen", "11");
        private static readonly string GeneratedAssemblyResourceFileName = GeneratedAssemblyResourceImage + ".g.resources";
    }
}
