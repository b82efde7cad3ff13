/*
 * Carries one allocation failure to MemoryAllocationFailed handlers. Whether this was the last
 * attempt, and which memory type failed, are fixed at construction. MemoryFreed starts false and
 * is the only value handlers can change.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Initialization 
{
    using System;

    public class MemoryAllocationFailureEventArgs : EventArgs
    {

        private readonly bool lastAttempt;
        private readonly MemoryType memoryType;
        private bool memoryFreed;

        public MemoryAllocationFailureEventArgs(bool lastAttempt, MemoryType memoryType)
        {
            this.lastAttempt = lastAttempt;
            this.memoryType = memoryType;
        }

        public bool LastAttempt
        {
            get { return lastAttempt; }
        }

        public MemoryType Type
        {
            get { return memoryType; }
        }

        public bool MemoryFreed
        {
            get { return memoryFreed; }
            set { memoryFreed = value; }
        }
    }
}
