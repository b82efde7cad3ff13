/*
 * Reports processing timings of recent output items by forwarding to the output item service,
 * which returns one TimeSpan and long pair and fills two queues.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.DataModels.Builders;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Aspects;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Recording;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    partial class DopOutputItemHandler
    {
        [LogTiming(LogLevel.Info)]
        public Tuple<TimeSpan, long> GetLastOutputItemsProcessDuration(int count, out Queue<Tuple<TimeSpan, long>> loadAndTransformSinceEditTiming, out Queue<Tuple<TimeSpan, long>> loadAndTransformNoEditTiming)
        {
            // The count and both out queues pass straight through, so the service alone decides
            // what the queues contain.
            return dopOutputItemService.GetLastOutputItemsProcessDuration(count, out loadAndTransformSinceEditTiming, out loadAndTransformNoEditTiming);
        }
    }
}
