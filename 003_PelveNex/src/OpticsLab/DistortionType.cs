namespace PelveNex.OpticsLab
{
    /// <summary>
    /// V5 distortion correction type, stored as an int in "Distortion.CorrectionType". Auto and
    /// Manual follow the engine's 0/1 order (as Vignetting.Type); UInt32.MaxValue is a separate
    /// auto marker the converter checks for on its own.
    /// </summary>
    public enum DistortionType
    {
        Auto = 0,
        Manual = 1
    }
}
