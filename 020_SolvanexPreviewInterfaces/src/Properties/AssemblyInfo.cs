using System.Runtime.CompilerServices;

// Solvanex.Preview (077) implements the internal factory, agent and target interfaces of this assembly.
[assembly: InternalsVisibleTo("Solvanex.Preview")]
