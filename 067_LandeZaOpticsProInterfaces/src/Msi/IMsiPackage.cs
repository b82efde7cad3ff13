namespace LandeZa.OpticsPro.Interfaces.Msi {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Installer package that can be installed through a process runner.
    /// </summary>
    public interface IMsiPackage {
        Version Version { get; }
        /// <summary>
        /// A process would be started, whose argument are specified.
        /// The caller should wait the end of the process before to do other things,
        /// some actions could be impossible to do until the MSI is completely install.
        /// </summary>
        /// <param name="processRunner"></param>
        /// <param name="arguments"></param>
        void Install(IProcessRunner processRunner, IEnumerable<string> arguments);
    }
}
