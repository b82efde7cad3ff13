namespace LandeZa.OpticsPro.Interfaces.Msi {
    using System;
    using static PelveNex.Interop.Msi;

    /// <summary>
    /// Installed product that can be uninstalled and queried for its state.
    /// </summary>
    public interface IMsiProduct {
        Version Version { get; }
        int Language { get; }
        /// <summary>
        /// Uninstall the MSI. The caller should wait the end of the process before to do other things,
        /// some actions could be impossible to do until the MSI is completely uninstall.
        /// </summary>
        /// <param name="processRunner"></param>
        void Uninstall(IProcessRunner processRunner);
        INSTALLSTATE GetState();
    }
}
