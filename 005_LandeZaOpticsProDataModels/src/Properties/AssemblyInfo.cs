using System.Runtime.CompilerServices;

// The tests read the volume service's rules on volumes they describe (DopVolumeHandler.MountedVolume).
[assembly: InternalsVisibleTo("LandeZa.OpticsPro.DataModels.Tests")]
