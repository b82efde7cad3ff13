/*
 * Turns a processing source and its output settings into a processing item by passing them to
 * ProcessingItemBase, together with the shared ProcessingDurationFactory singleton.
 */
using System.Collections.Generic;

using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;

using PelveNex;
using Solvanex.Processing;
using Solvanex.Processing.Statistics;

namespace Solvanex.Export.Common
{
	public class ExportProcessingItem : ProcessingItemBase
	{
		public ExportProcessingItem(IProcessingSource processingSource, IEnumerable<IFileOutputSettings> outputSettings, IProcessingServiceStatistics processingServiceStatistics)
			: base(processingSource, SingletonProviderBase<ProcessingDurationFactory, ProcessingDurationFactory>.Instance, outputSettings, processingServiceStatistics)
		{
		}
	}
}
