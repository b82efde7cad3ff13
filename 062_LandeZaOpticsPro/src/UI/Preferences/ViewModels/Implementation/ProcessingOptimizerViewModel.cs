/*
 * Wraps a processing optimizer for the preferences UI. It passes the desired processing unit count
 * straight through and offers the list of selectable unit values, which is built once in the
 * constructor from the optimizer's maximum count.
 */
using System;
using LandeZa.OpticsPro.Interfaces.Processing;
using System.Linq.Expressions;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using System.Windows.Media;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
    public class ProcessingOptimizerViewModel: PreferencesViewModel,IProcessingOptimizerViewModel
    {
        private readonly IProcessingOptimizer processingOptimizer;

        private readonly DoubleCollection processingUnits;
        public ProcessingOptimizerViewModel(IProcessingOptimizer processingOptimizer)
        {
            if (processingOptimizer == null)
            {
                throw new ArgumentNullException("processingOptimizer");
            }
            this.processingOptimizer = processingOptimizer;
            this.processingUnits = new DoubleCollection();
            // The maximum is read once, so later changes to it do not change the list. The loop
            // adds 0 up to the maximum minus one: a maximum of 4 gives 0, 1, 2, 3, and a maximum
            // of 0 gives an empty list.
            UInt32 maxProcessingUnitCount = this.MaxProcessingUnitCount;
            for (double val = 0.0; val < maxProcessingUnitCount; val++)
            {
                this.processingUnits.Add(val);
            }
        }

        public UInt32 MaxProcessingUnitCount
        {
            get { return this.ProcessingOptimizer.MaxProcessingUnitCount; }
        }

        public UInt32 DesiredProcessingUnitCount
        {
            get { return this.ProcessingOptimizer.DesiredProcessingUnitCount; }
            // The new value goes to the optimizer at once, and change notification is raised even
            // when the value is the same.
            set
            {
                ProcessingOptimizer.DesiredProcessingUnitCount = value;
                RaisePropertyChanged(() => this.DesiredProcessingUnitCount);
            }
        }

        public ICollection<double> ProcessingUnits
        {
            get { return this.processingUnits; }
        }

        protected IProcessingOptimizer ProcessingOptimizer
        {
            get { return processingOptimizer; }
        }

        public override void Save()
        {
            return;
        }
    }
}
