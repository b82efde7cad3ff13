/*
 * Shared module exposing a single read-only Guid as the user id.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IUserIdModule : ISharedModule
    {
        Guid UserId { get; }
    }
}
