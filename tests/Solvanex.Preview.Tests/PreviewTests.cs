/*
 * Exercises the preview stack. One test renders a temporary JPEG end to end through the
 * MEF-composed preview service and a ProcessingScheduler. Others cover the scheduler's ordering
 * and merging of queued calls, how an engine error reaches the requester, the reference counting
 * of the shared image cache, and the scale a thumbnail request picks. Scheduler tests use
 * RecordingTarget, which logs each call as name:call and can hold the worker on an event, signal
 * when it is done, or report an engine error. Tests that need a scheduler create and dispose their
 * own.
 */
namespace Solvanex.Preview.Tests
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading;
    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;
    using PelveNex.UI.UI.Viewing;
    using PelveNex.Uri;
    using Solvanex.Preview.Interfaces;
    using Solvanex.Preview.Interfaces.Caches;
    using Solvanex.Preview.Interfaces.Scheduler;
    using Solvanex.Preview.Scheduler;
    using Solvanex.Preview.TargetRequests;
    using Xunit;
    using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;
    using ITarget = Solvanex.Preview.Interfaces.ITarget;
    using TargetProcessedHandler = Solvanex.Preview.Interfaces.TargetProcessedHandler;

    // The scheduler's rules are driven with targets that record the calls it makes; the preview
    // of a real file reaches the engine stand-in (its IImage loads under Mono with the test facade
    // of PresentationCore, see the csproj).
    public class PreviewTests
    {
        [Fact]
        public void A_preview_of_a_file_is_rendered_by_the_engine_at_the_scale_its_request_asks()
        {
            // A unique temp name keeps repeated or parallel runs apart; the finally block deletes
            // the file even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "preview-" + Guid.NewGuid().ToString("N") + ".jpg");
            // A blank 64 by 48 bitmap saved as JPEG; the bitmap is disposed before the engine
            // opens the file.
            using (var bitmap = new Bitmap(64, 48))
            {
                bitmap.Save(file, ImageFormat.Jpeg);
            }

            try
            {
                using (var container = new CompositionContainer(new AssemblyCatalog(typeof(ProcessingScheduler).Assembly)))
                using (var done = new ManualResetEventSlim(false))
                {
                    // As the viewer's corrected image asks: a scheduled preview, a Preview target.
                    var service = container.GetExportedValue<IPreviewService>();
                    // The URI uses the cache's own scheme; the cache refuses any other, as the MEF
                    // cache test below shows.
                    var uri = new DopUri(container.GetExportedValue<IPreviewImagesCache>().Scheme, file, new DopUriQuery("mode", "Original"));
                    var scheduler = new ProcessingScheduler();
                    var settings = new CorrectionSettings(null, new LandeZa.OpticsPro.Interfaces.ICorrectionSettingsUpgrader[0]);
                    ImageChangedEventArgs result = null;
                    EngineException error = null;
                    using (IScheduledPreview preview = service.GetPreview(new Source(uri), scheduler))
                    using (IScheduledTarget target = preview.CreateTarget(settings, TargetMode.Preview, 0, new ThumbnailTargetRequest(new Size(16, 12)), new EmptyCorrectionFilter("Test")))
                    {
                        // The callback stores both outcomes and then signals done, and the test
                        // waits at most 10 s for it.
                        target.EnqueueProcess((args, exception) => { result = args; error = exception; done.Set(); }, ProcessingPriority.High);
                        Assert.True(done.Wait(10000));
                    }

                    scheduler.Dispose();

                    // 48 px halved twice is 12 px: the request asks scale 2, a quarter of each side.
                    Assert.Null(error);
                    Assert.Equal(2u, result.RequestedScale);
                    Assert.Equal(new Size(16, 12), new Size((int)result.Image.Width, (int)result.Image.Height));
                    // The display scale is the ratio between source and result, 64 / 16 = 4, which
                    // is also 2 raised to the requested scale of 2.
                    Assert.Equal(4.0, result.DisplayScaleX);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void The_scheduler_runs_the_most_urgent_request_first_and_drops_a_superseded_process()
        {
            var calls = new List<string>();
            using (var gate = new ManualResetEventSlim(false))
            using (var done = new ManualResetEventSlim(false))
            {
                var scheduler = new ProcessingScheduler();
                // Holds the single worker, so the next requests queue up behind it.
                var busy = new RecordingTarget("busy", calls, gate);
                // Highest priority with an unset gate: busy's prepare starts at once and keeps the
                // worker until the gate opens.
                scheduler.EnqueuePrepare(busy, ProcessingPriority.Highest);
                // Waiting for Started makes sure busy is already running, so everything enqueued
                // next has to queue.
                Assert.True(busy.Started.Wait(5000));

                var scheduled = new ScheduledTarget(new RecordingTarget("view", calls), scheduler);
                scheduled.EnqueuePrepare();
                // Two processes are queued on one ScheduledTarget, yet the log shows only one
                // view:process, so the second replaced the first while both waited.
                scheduled.EnqueueProcess((args, exception) => { }, ProcessingPriority.High);
                scheduled.EnqueueProcess((args, exception) => { }, ProcessingPriority.High);
                // last carries done, so its prepare, recorded after every other call, ends the
                // wait below.
                scheduler.EnqueuePrepare(new RecordingTarget("last", calls, done: done), ProcessingPriority.Normal);

                // Opening the gate lets busy return, and the queued calls then run in turn on the
                // freed worker.
                gate.Set();
                Assert.True(done.Wait(5000));

                // The second process superseded the first; High (100) runs before Normal (200).
                Assert.Equal(new[] { "busy:prepare", "view:process", "view:prepare", "last:prepare" }, calls.ToArray());
                scheduler.Dispose();
            }
        }

        [Fact]
        public void An_engine_error_that_comes_with_no_image_reaches_the_requester()
        {
            using (var done = new ManualResetEventSlim(false))
            {
                var scheduler = new ProcessingScheduler();
                EngineException error = null;
                // This target raises TargetProcessed with the AgentException and no image as soon
                // as it is asked to process.
                var failing = new RecordingTarget("failing", new List<string>(), error: new PelveNex.CorrectionEngine.Engine.AgentException(EngineStatusCode.UnsupportedImageFormatError, "no image", null));
                scheduler.EnqueueProcess(failing, (args, exception) => { error = exception; done.Set(); }, ProcessingPriority.High);

                Assert.True(done.Wait(5000));
                Assert.Equal("no image", error.Message);
                scheduler.Dispose();
            }
        }

        [Fact]
        public void The_preview_parts_found_by_MEF_share_one_image_cache_that_counts_its_users()
        {
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(ProcessingScheduler).Assembly)))
            {
                var service = container.GetExportedValue<IPreviewService>();
                var cache = container.GetExportedValue<IPreviewImagesCache>();
                var uri = new DopUri(cache.Scheme, "/photos/a.jpg", new DopUriQuery("mode", "Original"));

                var scheduler = new ProcessingScheduler();
                using (IScheduledPreview preview = service.GetPreview(new Source(uri), scheduler))
                {
                    // An undefined mode is refused before any target reaches the engine.
                    Assert.Throws<ArgumentException>(() => preview.CreateTarget(null, TargetMode.Undefined, 0, null, null));
                }

                scheduler.Dispose();

                // Two gets and one release leave the entry in place with Count 1. The second
                // release removes it, and a third finds no entry and throws KeyNotFoundException.
                cache.GetImage(uri);
                cache.GetImage(uri);
                cache.ReleaseImage(uri);
                Assert.Equal(1, cache.Count);
                cache.ReleaseImage(uri);
                Assert.Equal(0, cache.Count);

                Assert.Throws<KeyNotFoundException>(() => cache.ReleaseImage(uri));
                // A URI with the file scheme instead of the cache's own is refused with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => cache.GetImage(new DopUri("file", "/photos/a.jpg")));
            }
        }

        [Fact]
        public void A_thumbnail_asks_the_scale_that_keeps_its_shorter_side_and_never_more_than_its_limit()
        {
            var request = new ThumbnailTargetRequest(new Size(400, 300), 5);

            // 6000 px halved 4 times is 375 px, the last level at or above 300.
            request.UpdateRequest(new Size(6000, 4000));
            Assert.Equal(4u, request.RequestedScale);

            // Without the limit of 2 the same rule would go further: 6000 px halved 5 times is
            // 187.5 px, still at or above 120. The result of 2 therefore shows the cap.
            var limited = new ThumbnailTargetRequest(new Size(160, 120), 2);
            limited.UpdateRequest(new Size(6000, 4000));
            Assert.Equal(2u, limited.RequestedScale);
        }

        /// <summary>
        /// A minimal IPreviewSource: only the URI is given, and Profile is always null.
        /// </summary>
        private class Source : IPreviewSource
        {
            public Source(IDopUri uri)
            {
                Uri = uri;
            }

            public IDopUri Uri { get; }

            public PelveNex.CorrectionEngine.Interfaces.Calibration.IProfile Profile => null;
        }

        /// <summary>
        /// An ITarget that records its calls instead of rendering. Its optional events let a test
        /// hold the worker, learn when a call is done, or make processing fail.
        /// </summary>
        private class RecordingTarget : ITarget
        {
            private readonly string name;
            private readonly List<string> calls;
            private readonly ManualResetEventSlim gate;
            private readonly ManualResetEventSlim done;
            private readonly EngineException error;

            public RecordingTarget(string name, List<string> calls, ManualResetEventSlim gate = null, ManualResetEventSlim done = null, EngineException error = null)
            {
                this.name = name;
                this.calls = calls;
                this.gate = gate;
                this.done = done;
                this.error = error;
            }

            public event FeedbackValuesUpdatedHandler FeedbackValuesChanged;

            public event TargetProcessedHandler TargetProcessed;

            public ManualResetEventSlim Started { get; } = new ManualResetEventSlim(false);

            public int Priority { get; set; }

            public void RequestFeedbackValues(CancellationToken cancellationToken)
            {
                Record("prepare");
            }

            public void RequestProcess(CancellationToken cancellationToken)
            {
                Record("process");
                if (error != null)
                {
                    // Raises TargetProcessed with the stored error and nulls for the two object
                    // arguments before it.
                    TargetProcessed?.Invoke(0, null, null, error);
                }
            }

            public void Dispose()
            {
            }

            private void Record(string call)
            {
                // The lock guards the shared list, since calls arrive off the test's thread.
                lock (calls)
                {
                    calls.Add(name + ":" + call);
                }

                // Started is set on every call before the gate wait, so the test knows the call
                // began. done is set only after the gate opens or its 5 s timeout passes.
                Started.Set();
                gate?.Wait(5000);
                done?.Set();
            }
        }
    }
}
