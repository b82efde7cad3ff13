namespace PelveNex.OpticsLab
{
    /// <summary>
    /// V5 anamorphosis type, stored as an int in "Anamorphose.Type"; the v6 names are the member
    /// names.
    /// </summary>
    public enum AnamorphosisType
    {
        Spherical = 0,
        Cylindrical = 1
    }
}
