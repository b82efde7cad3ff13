/*
 * Serializable handler signature that receives one exception reported during processing.
 */
using System;

namespace PelveNex.DopCor.Interfaces
{
    [Serializable]
    public delegate void ErrorEventHandler(Exception exception);
}
