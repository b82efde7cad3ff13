namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// The dialogs of a feature (see FeatureBase&lt;TUI&gt;): an activation dialog
    /// (<see cref="IActivableFeatureUI"/>), a demo dialog (<see cref="ITestableFeatureUI"/>) or both.
    /// </summary>
    public interface IFeatureUI
    {
    }
}
