/*
 * Counts an import's progress against a maximum and collects its errors. ProgressionChanged is
 * raised on every SetMaximum and Increment, and ErrorChanged on every appended error. Cancel is
 * recorded as one more error, so cancellation reaches listeners through ErrorChanged, and counting
 * is not stopped by this class.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces.DbImporter;

namespace LandeZa.OpticsPro.Database {
    /// <summary>
    /// The message comes from resources no matter how the exception is created.
    /// </summary>
    internal class DbImporterCancelException : Exception {
        public override string Message {
            get {
                return Properties.Resources.ImportCancelled;
            }
        }
    }

    class DbImporterProgression : IDbImporterProgression {
        uint totalProgression = 0;
        uint currentProgression = 0;

        List<Exception> errors = new List<Exception>();

        internal DbImporterProgression(IDbImporterDescriptor importerDescriptor) {
            this.Descriptor = importerDescriptor;
        }

        public event DbImporterProgressionHandler ProgressionChanged;
        public event DbImporterErrorHandler ErrorChanged;

        public uint Total => this.totalProgression;

        public uint Current => this.currentProgression;

        public IDbImporterDescriptor Descriptor { get; private set; }

        public IEnumerable<Exception> Errors => this.errors;

        public void AppendError(Exception error) {
            this.errors.Add(error);
            this.OnErrorAdded(error);
        }

        public void SetMaximum(uint total) {
            this.totalProgression = total;
            // Reports the unchanged current count with the new total so listeners can redraw the
            // ratio.
            this.OnProgressionChanged(this.Current, this.Total);
        }

        public void Increment() {
            // Nothing compares this with Total, so Current can pass it; at uint.MaxValue it wraps
            // to 0.
            this.currentProgression++;
            this.OnProgressionChanged(this.currentProgression, this.Total);
        }

        public void Cancel() {
            this.AppendError(new DbImporterCancelException());
        }

        void OnProgressionChanged(uint current, uint total) {
            DbImporterProgressionHandler h = this.ProgressionChanged;
            if (h != null) {
                h(current, total);
            }
        }

        void OnErrorAdded(Exception error) {
            DbImporterErrorHandler h = this.ErrorChanged;
            if (h != null) {
                h(error);
            }
        }
    }
}
