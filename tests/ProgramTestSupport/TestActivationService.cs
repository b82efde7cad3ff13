using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;

// The program's licences (085's ActivationService in the program) as the tests of several parts
// compose them; a test project links this file.
namespace ProgramTestSupport
{
    /// <summary>Initialised, with no licence.</summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestActivationService : IActivationService
    {
        public string LicensesFolderPath => null;
        public string LicenseExtension => null;
        public bool IsInitialized => true;
        public event Action Initialized { add { } remove { } }
        public event Action Reloaded { add { } remove { } }
        public void Reload() { }
        public void InitService() { }
        public bool CanCloseService() => true;
        public void CloseService() { }
    }
}
