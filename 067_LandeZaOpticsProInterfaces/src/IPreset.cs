/*
 * Read-only description of a preset: identity, display text, ordering, storage path, system flag
 * and the ICorrectionSettings it carries.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public interface IPreset
    {
        string Version { get; }

        bool IsSystem { get; }

        int DisplayOrder { get; }

        string DisplayName { get; }

        string Description { get; }
        
        string StoragePath { get; }
        
        string UniqueName { get; }

        string Category { get; }

        ICorrectionSettings CorrectionSettings { get; }
    }
}
