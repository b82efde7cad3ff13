/*
 * Turns a chosen export plugin and a set of items into a running export job, and reports to the
 * host whether the service may close. Each item becomes an export item through the plugin's
 * factory and is registered with the status service; the plugin then builds a session. The
 * interactive path shows the plugin's control in a modal window sized from the plugin's window
 * description, and only an accepted dialog leads on. CreateTaskAndStartJob wraps the plugin's task
 * in an ExportJob weighted by item count, then either runs it at once on a background task or
 * enqueues it. InitService must run before ExportPlugins is read, and CloseService disposes the
 * queue.
 */
namespace Solvanex.Export
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Helpers;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Progression;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.Interfaces.Commands;
    using LandeZa.OpticsPro.Common.Globalization;
    using Solvanex.Analytics.Interfaces;
    using Solvanex.Export.Interfaces;
    using Solvanex.Export.Interfaces.Control;
    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Export.Interfaces.ExportStatus;
    using Solvanex.Export.Interfaces.Job;
    using Solvanex.Export.Interfaces.Queue;
    using Solvanex.Export.Interfaces.Session;
    using Solvanex.Export.Views;
    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// The shared creation policy makes the composition container hand out one instance of this
    /// service.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceInitOrder(600)]
    public class ExportService : IExportService
    {
        /// <summary>
        /// Plugins stay lazy here until InitService materializes them.
        /// </summary>
        private readonly IEnumerable<Lazy<IExportPlugin>> lazyExportPlugins;
        private readonly IExportQueue exportQueue;
        private readonly IExportStatusService exportStatusService;
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly IProgressionWindowService progressionWindowService;
        private readonly Lazy<IProcessingServiceStatistics> processingServiceStatistics;
        private readonly Lazy<IElementScreenLocationProvider> exportButtonScreenLocationProvider;
        private readonly IWindowAnimationController animationController;

        /// <summary>
        /// This stays null until InitService runs, so ExportPlugins returns null before then.
        /// </summary>
        private IEnumerable<IExportPlugin> exportPlugins;

        /// <summary>
        /// The button locator is imported under the contract name "FilmStripExportButton" and is
        /// resolved only when an animated export window closes.
        /// </summary>
        [ImportingConstructor]
        internal ExportService(
            [ImportMany, NotNull]IEnumerable<Lazy<IExportPlugin>> exportPlugins,
            [NotNull]IExportQueue exportQueue,
            [NotNull]IExportStatusService exportStatusService,
            [NotNull]ICorrectionSettingsService correctionSettingsService,
            [NotNull]IProgressionWindowService progressionWindowService,
            [NotNull]Lazy<IProcessingServiceStatistics> processingServiceStatistics,
            [Import("FilmStripExportButton", typeof(IElementScreenLocationProvider)),NotNull] Lazy<IElementScreenLocationProvider> exportButtonScreenLocationProvider,
            [NotNull] IWindowAnimationController animationController)
        {
            this.lazyExportPlugins = exportPlugins;
            this.exportQueue = exportQueue;
            this.exportStatusService = exportStatusService;
            this.correctionSettingsService = correctionSettingsService;
            this.progressionWindowService = progressionWindowService;
            this.processingServiceStatistics = processingServiceStatistics;
            this.exportButtonScreenLocationProvider = exportButtonScreenLocationProvider;
            this.animationController = animationController;
        }

        public IEnumerable<IExportPlugin> ExportPlugins
        {
            get { return this.exportPlugins; }
        }

        public void StartExport(IExportPlugin exportPlugin, IEnumerable<IDopItem> items, ExportMethod method)
        {
            if (exportPlugin == null) throw new ArgumentNullException("exportPlugin");
            if (items == null) throw new ArgumentNullException("items");
            // Calling Any() enumerates items here, and the sequence is enumerated again when the
            // export items are built.
            if (items.Any() == false) throw new ArgumentException("items");

            this.InternalStartExport(exportPlugin, items, method);
        }

        /// <summary>
        /// This overload uses a session supplied by the caller, shows no window, and records the
        /// method as FilmStripMenu.
        /// </summary>
        public void StartExport(IExportPlugin exportPlugin, IExportSession exportSession, IEnumerable<IDopItem> items)
        {
            if (exportPlugin == null) throw new ArgumentNullException("exportPlugin");
            if (items == null) throw new ArgumentNullException("items");
            if (items.Any() == false) throw new ArgumentException("items");

            this.InternalStartExport(exportPlugin, exportSession, items);
        }

        public event CancelEventHandler ExportServiceClosing;

        private void InternalStartExport(IExportPlugin exportPlugin, IEnumerable<IDopItem> items, ExportMethod method)
        {
            // ToArray makes CreateAndRegisterItem run exactly once per item, right now. If the
            // Select stayed deferred, later enumerations such as the session factory or Count()
            // would create and register the items again.
            var exportItems = items.Select(x => this.CreateAndRegisterItem(exportPlugin.ExportItemFactory, x)).ToArray();
            var exportSession = exportPlugin.ExportSessionFactory.Create(exportItems);

            var controlForWindow = exportPlugin.ExportControlFactory.Create(exportSession);
            // When the plugin supplies no control, no window is shown and no job is created, but
            // the items stay registered.
            if (controlForWindow != null)
            {
                // Owner falls back to null when no WPF Application exists, for example in a
                // non-WPF host.
                var exportWindow = new ExportWindow()
                {
                    Content = controlForWindow,
                    DataContext = controlForWindow.DataContext,
                    Owner = Application.Current == null ? null : Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Title = exportPlugin.Description.Name
                };

                var windowDescription = exportPlugin.ExportControlFactory.CreateWindowDescription(exportSession);
                // Only a non-resizable window sizes itself to content. With no default size it
                // fits both dimensions; a default width within 0.0001 of zero fits width only;
                // otherwise a zero height fits height only. For example, a default size of 0 by
                // 300 gives SizeToContent.Width.
                if (windowDescription.CanResize == false)
                {
                    exportWindow.ResizeMode = ResizeMode.NoResize;
                    if(!windowDescription.DefaultSize.HasValue)
                    {
                        exportWindow.SizeToContent = SizeToContent.WidthAndHeight;
                    }
                    else if(MathHelper.IsEqualTo(windowDescription.DefaultSize.Value.Width,0,0.0001))
                    {
                        exportWindow.SizeToContent = SizeToContent.Width;
                    }
                    else if(MathHelper.IsEqualTo(windowDescription.DefaultSize.Value.Height,0,0.0001))
                    {
                        exportWindow.SizeToContent = SizeToContent.Height; 
                    }
                }

                // Max and min sizes are optional, and each is applied as a whole height and width
                // pair.
                if (windowDescription.MaxSize != null)
                {
                    exportWindow.MaxHeight = windowDescription.MaxSize.Value.Height;
                    exportWindow.MaxWidth = windowDescription.MaxSize.Value.Width;
                }

                if (windowDescription.MinSize != null)
                {
                    exportWindow.MinHeight = windowDescription.MinSize.Value.Height;
                    exportWindow.MinWidth = windowDescription.MinSize.Value.Width;
                }

                if(windowDescription.DefaultSize.HasValue)
                {
                    exportWindow.Height = windowDescription.DefaultSize.Value.Height;
                    exportWindow.Width = windowDescription.DefaultSize.Value.Width;
                }

                // The minimize animation hook is attached only for windows whose description asks
                // for animation.
                if(windowDescription.IsAnimated)
                {
                    exportWindow.Closing += this.OnExportWindowClosing;    
                }
                
                // ShowDialog returns a nullable bool, and null counts as false, so only an
                // explicit true creates the task. The item count becomes the job's weight.
                if (exportWindow.ShowDialog().GetValueOrDefault(false))
                {
                    this.CreateTaskAndStartJob(exportPlugin, exportSession, exportItems.Count(), method);
                }
            }
        }

        /// <summary>
        /// Handles the Closing event of the exportWindow control. It starts the minimize animation if the
        /// dialog box was closed by the OK button.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.
        /// </param>
        private void OnExportWindowClosing(object sender, CancelEventArgs e)
        {
            // The handler detaches itself on the first Closing, so it runs at most once per
            // window. It animates only when the dialog was accepted and the button's screen
            // rectangle is not Rect.Empty.
            Window window = (Window)sender;
            window.Closing -= this.OnExportWindowClosing;
            if (window.DialogResult == true)
            {
                Rect elementRect = this.exportButtonScreenLocationProvider.Value.ElementRect;
                if (elementRect != Rect.Empty)
                {
                    this.animationController.AnimateMinimize(window, elementRect);
                }
            }
        }

        /// <summary>
        /// The caller's session and the new items go to the factory's two-argument Create, which
        /// builds the session that is actually exported.
        /// </summary>
        private void InternalStartExport(IExportPlugin exportPlugin, IExportSession exportSession, IEnumerable<IDopItem> items)
        {
            var exportItems = items.Select(x => this.CreateAndRegisterItem(exportPlugin.ExportItemFactory, x)).ToArray();
            var session = exportPlugin.ExportSessionFactory.Create(exportSession, exportItems);
                     
            this.CreateTaskAndStartJob(exportPlugin, session, exportItems.Count(), ExportMethod.FilmStripMenu);
        }

        /// <summary>
        /// A plugin whose task factory returns null produces no job, and nothing is queued or run.
        /// </summary>
        private void CreateTaskAndStartJob(IExportPlugin plugin, IExportSession session, double weight, ExportMethod method)
        {
            var task = plugin.ExportTaskFactory.Create(session);
            if (task != null)
            {
                // The action command is optional. When the plugin has no command factory, the
                // job's post command is null, and ExportJob accepts that.
                var actionCommand = plugin.ActionCommandFactory == null ? null : plugin.ActionCommandFactory.Create(session, task.Progression);

                IExportJob job = new ExportJob(
                    plugin,
                    session,
                    task,
                    this.progressionWindowService,
                    plugin.ProgressionWindowOptions,
                    plugin.ProgressionFormatter,
                    plugin.Description,
                    method,
                    weight,
                    actionCommand);


                // Highest-priority tasks bypass the queue and run on a thread-pool task, where
                // DirectExecuteJob executes the job and then disposes it. Any other job is handed
                // to the queue, which then decides when it runs.
                if (plugin.ExportTaskFactory.IsHighestPriorityTask)
                {
                    Task.Factory.StartNew(() =>
                    {
                        this.DirectExecuteJob(job);
                    });
                }
                else
                {

                    this.exportQueue.EnqueueJob(job);
                }
            }
        }

        private bool RaiseExportServiceClosing()
        {
            // A fresh CancelEventArgs starts with Cancel false, so with no subscribers the method
            // returns false and closing goes ahead.
            var cancelEventArgs = new CancelEventArgs();

            // Copying the delegate to a local means a handler that unsubscribes between the null
            // check and the call cannot cause a null invocation.
            var exportServiceClosing = this.ExportServiceClosing;
            if (exportServiceClosing != null)
            {
                exportServiceClosing(this, cancelEventArgs);
            }

            return cancelEventArgs.Cancel;
        }

        private void DirectExecuteJob(IExportJob job)
        {
            // Execute blocks until the task completes, so Dispose always comes after the work has
            // finished.
            job.Execute();
            job.Dispose();
        }

        private void DisposeExportQueue()
        {
            var disposableQueue = this.exportQueue as IDisposable;
            if (disposableQueue != null)
            {
                disposableQueue.Dispose();
            }
        }

        /// <summary>
        /// The item is given the item's status controller before it is created, and it is
        /// registered with the status service under the same item afterwards.
        /// </summary>
        private IExportItem CreateAndRegisterItem(IExportItemFactory exportItemFactory, IDopItem dopItem)
        {
            IExportStatusController exportStatusController = this.exportStatusService.GetController(dopItem);
            // The statistics service is resolved the first time any item is created, through its
            // Lazy wrapper.
            var item = exportItemFactory.Create(dopItem, exportStatusController, this.correctionSettingsService, this.processingServiceStatistics.Value);
            this.exportStatusService.Register(dopItem, item);
            return item;
        }

        public void InitService()
        {
            // ToArray resolves each lazy plugin once, so every read of ExportPlugins returns the
            // same instances.
            this.exportPlugins = this.lazyExportPlugins.Select(p => p.Value).ToArray();
        }

        public bool CanCloseService()
        { 
            // This cast requires the queue to also implement IExportQueueStatistics; otherwise it
            // throws InvalidCastException. With 5 exports in total and 3 done, subscribers are
            // asked, and any handler setting Cancel makes this return false. When every export is
            // done, no event is raised and the result is true.
            var statistics = (IExportQueueStatistics)this.exportQueue;
            var canClose = true;
            if (statistics.TotalExportsCount > statistics.DoneExportsCount)
            {
                canClose = !this.RaiseExportServiceClosing();
            }

            return canClose;
        }

        public void CloseService()
        {
            // The queue is disposed here without checking CanCloseService, so callers needing that
            // check must ask for it first.
            this.DisposeExportQueue();
        }
    }
}
