namespace PelveNex.CorrectionEngine.Settings.Attributes
{
    /// <summary>
    /// Tells which group of engine keys a property belongs to.
    /// </summary>
    public enum AppKitKeyType
    {
        Setting,
        FeedbackSetting,

        // The other names the correction parts give these two groups: values read back from the
        // engine (Internal ones too, such as the coordinate converters) are feedback, an optional
        // key is a setting.
        Feedback = FeedbackSetting,
        FeedBack = FeedbackSetting,
        OUTPUT_FEEDBACK = FeedbackSetting,
        Output = FeedbackSetting,
        AutoOutput = FeedbackSetting,
        Protected = FeedbackSetting,
        Optional = Setting,
        Internal = FeedbackSetting
    }
}
