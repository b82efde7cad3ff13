/*
 * Settings passed to IDopCor.Init: memory pool sizes, thread limit, CAF file locations, and GPU or
 * OpenCL acceleration switches.
 */
using PelveNex.DopCor.Interfaces;

namespace PelveNex.DopCor.Interfaces
{
    public interface IDopCorInitOptions
    {
        ushort TileMemoryPoolSize { get; }
        ushort AlgoMemoryPoolSize { get; }
        ushort MaxProcessingThreads { get; }
        string CafsFolderPath { get; }
        string CafsDatabase { get; }
        bool UseGpuAcceleration { get; }
        bool UseOpenCLAcceleration { get; }
    }
}
