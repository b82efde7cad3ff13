/*
 * Flag values choosing which preview stages to schedule.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Image;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Extensibility;
using PostSharp.Patterns.Utilities;
using System;
using System.ServiceModel;

namespace LandeZa.OpticsPro.Preview
{
    [Flags]
    public enum ScheduleMode
    {
        /// <summary>
        /// Undefined is 0x01, not zero, so default(ScheduleMode) matches no named member. All is
        /// 0x06 and does not include Undefined.
        /// </summary>
        Undefined = 0x01,
        Prepare = 0x02,
        Process = 0x04,
        All = Prepare | Process
    }
}
