/*
 * Adapts an ICrashReport and an IUserIdModule for the crash dialog. Email and comments read and
 * write straight through to the report, while titles and tooltips come from resources. Save and
 * the zip location are passed through to the report.
 */
namespace Solvanex.CrashHandler.Viewmodel
{
    using System;

    using Solvanex.CrashHandler.Interfaces;
    using Solvanex.CrashHandler.Properties;

    using PelveNex.Extensibility;
    using PelveNex.ViewModel;

    using LandeZa.OpticsPro.Interfaces;

    public class CrashReportViewModel : ViewModelBase, IExtension
    {
        private readonly ICrashReport crashReport;

        private readonly IUserIdModule userIdModule;

        public CrashReportViewModel(ICrashReport report, IUserIdModule userIdModule)
        {
            // Only userIdModule is checked; a null report fails later, when a property reads it.
            if (userIdModule == null)
            {
                throw new ArgumentNullException("userIdModule");
            }

            this.crashReport = report;
            this.userIdModule = userIdModule;
        }

        public string Title
        {
            get { return Resources.OpticsProProcessDescription; }
        }

        public string SubTitle
        {
            get
            {
                // The match ignores case, so "dopcor.exe" gets the DopCor text. A null or any
                // other name gets the subtitle filled with the OpticsPro description.
                if (this.crashReport.ProcessName != null
                    && this.crashReport.ProcessName.StartsWith("DopCor", StringComparison.InvariantCultureIgnoreCase))
                {
                    return Resources.DopCorProcessDescription;
                }

                return string.Format(Resources.CrashReportDialogSubTitle, Resources.OpticsProProcessDescription);
            }
        }

        public string Email
        {
            get { return this.crashReport.Email; }
            set
            {
                this.crashReport.Email = value;
            }
        }

        public string EmailTooltip
        {
            get
            {
                // The resource holds a literal backslash-n, which is turned into a real line break
                // for the tooltip.
                return Resources.CrashReportDialogEmailTooltip.Replace("\\n", "\n");
            }
        }

        public string Comments
        {
            get { return this.crashReport.UserComments; }
            set
            {
                this.crashReport.UserComments = value;
            }
        }

        public string CommentsTooltip
        {
            get
            {
                return Resources.CrashReportDialogCommentsTooltip.Replace("\\n", "\n");
            }
        }

        public string CopyTooltip
        {
            get
            {
                return Resources.CrashReportDialogUserIdLinkTooltip.Replace("\\n", "\n");
            }
        }

        public string UserId
        {
            // Shown upper-cased, so the id reads the same wherever the module's text case differs.
            get { return this.userIdModule.UserId.ToString().ToUpper(); }
        }

        public string ZipFileLocation
        {
            // The dialog opens this path only after Save succeeds.
            get { return this.crashReport.ReportFileName; }
        }

        public bool Save()
        {
            return this.crashReport.Save();
        }
    }
}
