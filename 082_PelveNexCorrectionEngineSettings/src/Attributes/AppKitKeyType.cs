namespace PelveNex.CorrectionEngine.Settings.Attributes
{
    /// <summary>
    /// Tells which group of engine keys a property belongs to.
    /// </summary>
    public enum AppKitKeyType
    {
        Setting,
        FeedbackSetting
    }
}
