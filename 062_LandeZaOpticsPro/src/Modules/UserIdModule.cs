/*
 * Gives the application a persistent user identifier, stored as text in the LandeZa user registry
 * key. The constructor reads it once. When the read fails or yields Guid.Empty, it creates a new
 * Guid and writes it back. UserId then returns that value for the rest of the instance's life.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Logger.Extension;
using Microsoft.Win32;
using LandeZa.OpticsPro.DopCommon;
using PostSharp.Patterns.Contracts;
using Registry = LandeZa.OpticsPro.DopCommon.Registry;

namespace LandeZa.OpticsPro.Modules
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserIdModule : IUserIdModule
    {
        private readonly IApplicationPaths applicationPath;
        private Guid userId = Guid.Empty;

        [ImportingConstructor]
        public UserIdModule(IApplicationPaths applicationPath)
        {
            if (applicationPath == null)
                throw new ArgumentNullException(nameof(applicationPath));
            this.applicationPath = applicationPath;

            // The || short-circuits, so a failed read skips the Guid.Empty test; a read that
            // succeeds but yields Guid.Empty also triggers a new identifier.
            if (!ReadUserIdFromRegistry() || userId == Guid.Empty)
            {
                userId = Guid.NewGuid();
                WriteUserIdInRegistry();
            }
        }

        public Guid UserId => userId;

        private bool ReadUserIdFromRegistry()
        {
            using (RegistryKey userkey = applicationPath.GetRegistryUserPathLandeZa())
            {
                string stringGuid = String.Empty;
                if (Registry.TryGetValueOrDefault(userkey, "UserID", ref stringGuid))
                {
                    // Guid.Parse throws FormatException on text that is not a Guid, and that
                    // exception leaves the constructor.
                    userId = Guid.Parse(stringGuid);
                    return true;
                }
                // Returning false here makes the constructor generate and store a new identifier.
                Log.Helper.OpticsPro().Error("Error in UserIdModule.ReadUserIDFromRegistry");
                return false;
            }
        }

        private void WriteUserIdInRegistry()
        {
            using (RegistryKey userkey = applicationPath.GetRegistryUserPathLandeZa())
            {
                // A failed write is only logged, so UserId still returns the new Guid for this
                // instance.
                if (!Registry.TrySetValue(userkey, "UserID", userId.ToString()))
                {
                    Log.Helper.WsStatistics().Error("Error in UserIdModule.WriteUserIdInRegistry");
                }
            }
        }
    }
}
