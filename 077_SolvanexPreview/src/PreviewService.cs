/*
 * Composed through MEF as one shared instance. It hands out previews for a source, either plain or
 * wrapped for a processing scheduler. Its init and close methods do no work, and closing is always
 * allowed.
 */
using System.ComponentModel.Composition;
using System.IO;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview
{
  [ServiceInitOrder(50)]
  [PartCreationPolicy(CreationPolicy.Shared)]
  internal class PreviewService : IPreviewService
  {

    private readonly IPreviewFactory previewFactory;

    [ImportingConstructor]
    internal PreviewService(
        [NotNull]IPreviewFactory previewFactory)
    {
      this.previewFactory = previewFactory;
    }

    public void InitService() { }

    public bool CanCloseService()
    {
      return true;
    }

    public void CloseService() { }

    public IPreview GetPreview([NotNull]IPreviewSource previewSource)
    {

      // ToWindowsPath is used here only to format the log message.
      Log.Helper.Preview().Debug("Getting preview for {0}", previewSource.Uri.ToWindowsPath());
      return previewFactory.Create(previewSource);
    }

    /// <summary>
    /// The factory is given the scheduler as well. Wrapping the result in ScheduledPreview means
    /// disposing it queues the preview for cleaning through that scheduler.
    /// </summary>
    public IScheduledPreview GetPreview([NotNull]IPreviewSource previewSource, [NotNull]IProcessingScheduler scheduler)
    {
      Log.Helper.Preview().Debug("Getting scheduled preview for {0}", previewSource.Uri.ToWindowsPath());

      return new ScheduledPreview(this.previewFactory.Create(previewSource, scheduler), scheduler);
    }
  }

}
