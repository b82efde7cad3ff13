/*
 * Exception type with only a parameterless constructor, so it is raised without a message or inner
 * exception.
 */
using System;

namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    public class SidecarUpgradeException : Exception
    {
        public SidecarUpgradeException()
        {
        }
    }
}
