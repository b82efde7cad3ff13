/*
 * Callback for an emptied batch processing queue, receiving the processed item count.
 */
namespace LandeZa.OpticsPro.Interfaces.Processing
{
	public delegate void EmptyBatchProcessQueueHandler(uint processedItemsCount);
}
