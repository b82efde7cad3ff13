/*
 * Upgrades a sidecar from format 9.0 to 10.0 by resetting every input item marked done, skipped or
 * out of date to ready, so those items are processed again. Items with other statuses are left
 * alone, and a null sidecar is ignored.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
using LandeZa.OpticsPro.Interfaces.Sidecars;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Sidecars.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SidecarUpgrader90 : ISidecarUpgrader
    {
        private static readonly Version SourceVersion = new Version(9, 0);
        private static readonly Version TargetVersion = new Version(10, 0);

        /// <summary>
        /// Virtual, so a subclass can report a different version pair.
        /// </summary>
        public virtual Version FromVersion => SourceVersion;

        public virtual Version ToVersion => TargetVersion;

        public void Upgrade(IEditableSidecar sidecar)
        {
            if (sidecar != null)
            {
                // Set finished statuses back to ready
                foreach (var editableInputItem in sidecar.EditableFileSource.EditableInputItems)
                {
                    // The status is stored as an int and compared as a BatchStatus, so values
                    // outside the listed cases pass through unchanged.
                    switch ((BatchStatus)editableInputItem.ProcessingStatus)
                    {
                        case BatchStatus.ProcessDone:
                        case BatchStatus.ProcessSkipped:
                        case BatchStatus.ProcessOutOfDate:
                            editableInputItem.ProcessingStatus = (int)BatchStatus.ReadyToProcess;
                            break;
                    }
                }
            }
        }
    }
}
