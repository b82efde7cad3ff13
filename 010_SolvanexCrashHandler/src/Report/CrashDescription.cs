/*
 * Describes one crash for a report. Product name, version, edition and licence state come from the
 * injected feature and activation services, and the user id comes from its module. The exception
 * text and a short pattern are built from the crash info's raised exception. Both exception
 * strings are built on first read and cached in fields, so every output of one instance shares the
 * same pattern and description. ZipComments and Contents reuse those properties but are rebuilt on
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Solvanex.CrashHandler.Interfaces;
using Solvanex.CrashHandler.Properties;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using Environment = System.Environment;

namespace Solvanex.CrashHandler.Report
{
    public class CrashDescription : ICrashDescription
    {
        private readonly IOpticsProFeature opticsProFeature;
        private readonly ICrashInfo crashInfo;
        private readonly IActivationService activationService;
        private readonly IUserIdModule userIdModule;
        /// <summary>
        /// Starts as an empty string, and the getter treats empty as not yet built, so an exception
        /// chain whose text is empty is rebuilt on every read.
        /// </summary>
        private string exceptionDescription;
        /// <summary>
        /// Starts null and follows the same build-on-first-read rule as the description, through
        /// MakeExceptionPattern.
        /// </summary>
        private string exceptionPattern;

        /// <summary>
        /// Every dependency is checked here, so the properties below can dereference the fields
        /// without null tests.
        /// </summary>
        public CrashDescription(ICrashInfo crash, IOpticsProFeature opticsProFeature, IActivationService activationService, IUserIdModule userIdModule)
        {
            if (crash == null)
                throw new ArgumentNullException("crash");

            if (opticsProFeature == null)
                throw new ArgumentNullException("opticsProFeature");

            if (activationService == null)
                throw new ArgumentNullException("activationService");

            if (userIdModule == null)
                throw new ArgumentNullException("userIdModule");

            crashInfo = crash;
            this.opticsProFeature = opticsProFeature;
            this.activationService = activationService;
            this.userIdModule = userIdModule;
            exceptionDescription = string.Empty;
        }

        /// <summary>
        /// For CrashDescriptionModule (the ICrashReportSource path): the product, activation and
        /// user id modules come from the service locator.
        /// </summary>
        public CrashDescription(ICrashInfo crash)
            : this(crash, Services.Helper.ServiceLocator().GetModule<IOpticsProFeature>(), Services.Helper.ServiceLocator().GetModule<IActivationService>(), Services.Helper.ServiceLocator().GetModule<IUserIdModule>())
        {
        }

        #region ICrashDescription Members

        public string ProductName
        {
            get { return opticsProFeature.DisplayName; }
        }

        public string ProductVersion
        {
            get { return opticsProFeature.Version.ToString(); }
        }

        public string ProductVariation
        {
            get
            {
                // The edition is reported only once activation has initialized; before that, or
                // for any edition other than the two mapped ones, the value is N/A.
                if (activationService.IsInitialized)
                {
                    if (opticsProFeature.Edition == Edition.Essential)
                        return "OpticsProEssential";

                    if (opticsProFeature.Edition == Edition.Elite)
                        return "OpticsProElite";
                }

                return "N/A";
            }
        }

        public string ProductState
        {
            get
            {
                // Checks run in this order, so an activated product reports Activated even if it
                // also counts as expired or demo, and an expired demo reports DemoExpired rather
                // than Demo.
                if (activationService.IsInitialized)
                {
                    if (opticsProFeature.IsActivated)
                        return "Activated";
                    if (opticsProFeature.IsExpired)
                        return "DemoExpired";
                    if (opticsProFeature.IsDemo)
                        return "Demo";
                }

                return "N/A";
            }
        }

        public string UserId
        {
            get { return userIdModule.UserId.ToString(); }
        }

        public string ExceptionPattern
        {
            get
            {
                if (String.IsNullOrEmpty(exceptionPattern))
                    exceptionPattern = MakeExceptionPattern();

                return exceptionPattern;
            }
        }

        public string ExceptionDescription
        {
            get
            {
                if (String.IsNullOrEmpty(exceptionDescription))
                    exceptionDescription = MakeExceptionDescription();

                return exceptionDescription;
            }
        }

        public string ZipComments
        {
            get
            {
                // Error is the exception type plus the number of line breaks in
                // ExceptionDescription: a three-line description splits into 3 parts, giving 2.
                // The date is the current UTC time in general format, taken anew on each read, and
                // Architecture reflects whether this process runs 64-bit.
                return String.Format("Date={0}\nUserId={1}\nError={2}-{3}\nPattern={4}\nArchitecture={5}", DateTime.UtcNow.ToString("G"), UserId, crashInfo.RaisedException != null ? crashInfo.RaisedException.GetType().ToString() : "Unknown type", (ExceptionDescription.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length) - 1, ExceptionPattern, Environment.Is64BitProcess ? "x64" : "x86");
            }
        }

        public IDictionary<string, string> Contents
        {
            get
            {
                // A new single-entry map is built per read; the XML template is filled by position
                // with version, variation, architecture, state, user id, email, user comments and
                // the full exception description, in that order, so the template's placeholders
                // must follow the same order.
                var contents = new Dictionary<string, string>();

                contents.Add("CrashReport.xml", String.Format(Resources.XmlReportTemplate, ProductVersion, ProductVariation, Environment.Is64BitProcess ? "x64" : "x86", ProductState, UserId, crashInfo.Email, crashInfo.UserComments, ExceptionDescription));

                return contents;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The instance holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Concatenates the ToString text of the raised exception and of each inner exception,
        /// outermost first, with no separator; a null raised exception yields an empty string.
        /// </summary>
        private string MakeExceptionDescription()
        {
            StringBuilder exceptionDescriptionBuilder = new StringBuilder(256);
            for (Exception t = crashInfo.RaisedException; t != null; t = t.InnerException)
                exceptionDescriptionBuilder.Append(t);

            return exceptionDescriptionBuilder.ToString();
        }

        /// <summary>
        /// Builds type-method-stacklines from the unwrapped root exception, e.g. a
        /// NullReferenceException thrown in Load with a four-line stack trace gives
        /// System.NullReferenceException-Load-4. Missing pieces fall back to fixed text, and the
        /// line count is 0 without a stack trace.
        /// </summary>
        private string MakeExceptionPattern()
        {
            var topException = crashInfo.RaisedException;
            topException = GetInnerException(topException);
            int stackLength = topException != null && topException.StackTrace != null ? topException.StackTrace.Split('\n').Length : 0;

            if (topException != null && topException.TargetSite != null)
                return String.Format("{0}-{1}-{2}", topException.GetType(), topException.TargetSite.Name, stackLength);
            if (topException != null)
                return String.Format("{0}-{1}-{2}", topException.GetType(), "Unknown target site", stackLength);
            return String.Format("{0}-{1}-{2}", "Unknown type", "Unknown target site", stackLength);
        }

        /// <summary>
        /// Peels TargetInvocationException and AggregateException wrappers by following
        /// InnerException (for an aggregate, its first inner exception) until another type is
        /// reached. If the chain ends at a wrapper with no inner exception, the original exception
        /// is returned instead of null.
        /// </summary>
        private Exception GetInnerException(Exception exception)
        {
            var rootCause = exception;
            while ((exception is TargetInvocationException) || (exception is AggregateException))
                exception = exception.InnerException;
            return exception ?? rootCause;
        }
    }
}
