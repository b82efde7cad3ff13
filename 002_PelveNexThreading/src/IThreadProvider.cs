/*
 * Supplies where worker loops run and how long idle workers wait.
 */
using System;

namespace PelveNex.Threading
{
    public interface IThreadProvider
    {
        uint IdleTimout { get; }

        void GetExecutionContext(Action action);
    }
}
