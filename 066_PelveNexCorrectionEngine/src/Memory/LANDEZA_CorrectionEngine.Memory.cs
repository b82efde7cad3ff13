/*
 * Lists memory kinds; Generic is 0, the default value.
 */
using PelveNex.CorrectionEngine.Interfaces;
using System;

namespace PelveNex.CorrectionEngine.Memory {
    public enum MemoryType : int {
        Generic = 0,
        VRAM = 4,
        AGP = 3,
        PoolTemp = 2,
        PoolTile = 1
    }
}
