/*
 * Serializable handler for process start or finish, receiving the engine and the process status.
 */
using System;

namespace PelveNex.DopCor.Interfaces
{
    [Serializable]
    public delegate void ProcessNotificationEventHandler(IDopCor dopCor, IProcessInfo processInfos);
}
