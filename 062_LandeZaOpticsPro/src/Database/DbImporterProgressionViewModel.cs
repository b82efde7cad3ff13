/*
 * Mirrors an import progression for a view. Each ProgressionChanged updates the counts and
 * fraction, then notifies Progress and Subtitle. CancelCommand forwards to the progression's
 * Cancel, and Cleanup detaches the handler.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using PelveNex.ViewModel;
using LandeZa.OpticsPro.Properties;
using Solvanex.Mvvm.Commands;

namespace LandeZa.OpticsPro.Database {

    public class DbImporterProgressionViewModel : ViewModelBase {

        IDbImporterProgression dbProgression;

        public DbImporterProgressionViewModel(IDbImporterProgression dbImportProgression) {
            this.dbProgression = dbImportProgression;
            this.dbProgression.ProgressionChanged += this.OnProgressionChanged;

            this.CancelCommand = new RelayCommand(d => dbImportProgression.Cancel());
        }

        public uint CurrentCount { get; private set; }
        public uint TotalCount { get; private set; }

        public string Subtitle {
            get {
                // Description is used as a format string with {0} as the current count and {1} as
                // the total.
                return string.Format(dbProgression.Descriptor.Description, this.CurrentCount, this.TotalCount);
            }
        }

        public double Progress { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public override void Cleanup() {
            base.Cleanup();
            this.dbProgression.ProgressionChanged -= this.OnProgressionChanged;
        }

        void OnProgressionChanged(uint current, uint total) {
            // For example, 3 of 12 gives 0.25. A total of 0 gives NaN or infinity rather than an
            // exception, because this is double division.
            this.Progress = (double)current / total;
            this.CurrentCount = current;
            this.TotalCount = total;

            // CurrentCount and TotalCount get no notifications of their own; views read them
            // through Subtitle.
            this.RaisePropertiesChanged(() => this.Progress, () => this.Subtitle);
        }
    }
}
