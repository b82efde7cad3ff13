namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.CorrectionEngine.Interfaces.Calibration;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;

    /// <summary>
    /// Write-only counterpart for Caf state. It also updates module matching from Exif data,
    /// returning an IProfile, and sets a Caf id with an optional status event.
    /// </summary>
    public interface IDopSingleSourceSetter
    {
        string MatchedDBVersion { set; }
        string[] MatchingCafIds { set; }
        string ModuleDescription { set; }
        string[] InstalledCafIds { set; }

        IProfile UpdateModuleMatching(IExif exif);

        void RaiseCafStatusChanged();

        bool SetCafId(string cafId, bool raiseCafStatusChanged);
    }
}
