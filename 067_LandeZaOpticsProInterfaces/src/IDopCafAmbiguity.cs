namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Exposes the installed Caf ids of an ambiguity as a string array.
    /// </summary>
    public interface IDopCafAmbiguity
    {
        string[] InstalledCafIds { get; }
    }
}
