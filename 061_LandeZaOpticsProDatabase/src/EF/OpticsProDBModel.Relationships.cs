using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects.DataClasses;
using LandeZa.OpticsPro.Database.EF;

// The entity classes of this assembly are mapped by their Edm attributes; these declare the
// relationships their navigation properties name (the associations of EF/DOPEDM.csdl, and the
// v7 model's multiple-source link that EFDOPMultipleSource still names).
[assembly: EdmSchema]
[assembly: EdmRelationship("OpticsProDBModel", "FK_Folders_0_0", "Folders", RelationshipMultiplicity.ZeroOrOne, typeof(EFDOPFolder), "Folders1", RelationshipMultiplicity.Many, typeof(EFDOPFolder), true)]
[assembly: EdmRelationship("OpticsProDBModel", "FK_Sources_0_0", "CafAmbiguities", RelationshipMultiplicity.ZeroOrOne, typeof(EFDOPCafAmbiguity), "Sources", RelationshipMultiplicity.Many, typeof(EFDOPSingleSource), true)]
[assembly: EdmRelationship("OpticsProDBModel", "FK_Sources_1_0", "Folders", RelationshipMultiplicity.ZeroOrOne, typeof(EFDOPFolder), "Sources", RelationshipMultiplicity.Many, typeof(EFDOPFileSource), true)]
[assembly: EdmRelationship("OpticsProDBModel", "FK_Items_0_0", "Sources", RelationshipMultiplicity.ZeroOrOne, typeof(EFDOPSource), "Items", RelationshipMultiplicity.Many, typeof(EFDOPItem), true)]
[assembly: EdmRelationship("OpticsProDBModel", "FK_Items_1_0", "Items", RelationshipMultiplicity.ZeroOrOne, typeof(EFDOPInputItem), "Items1", RelationshipMultiplicity.Many, typeof(EFDOPOutputItem), true)]
[assembly: EdmRelationship("OpticsProDBModel", "FK_Metadatas_0_0", "EFDOPSource", RelationshipMultiplicity.ZeroOrOne, typeof(EFDOPSingleSource), "EFDOPMetadata", RelationshipMultiplicity.Many, typeof(EFDOPMetadata), true)]
[assembly: EdmRelationship("OpticsProDBModel", "FK_ProjectsItems_0_0", "Projects", RelationshipMultiplicity.One, typeof(EFDOPProjectList), "ProjectsItems", RelationshipMultiplicity.Many, typeof(EFDOPProjectItem), true)]
[assembly: EdmRelationship("OpticsProDBModel", "FK_ProjectsItems_1_0", "Items", RelationshipMultiplicity.One, typeof(EFDOPItem), "ProjectsItems", RelationshipMultiplicity.Many, typeof(EFDOPProjectItem), true)]
[assembly: EdmRelationship("OpticsProDBv7Model", "EFDOPSingleSourceEFDOPMultipleSource", "EFDOPMultipleSource", RelationshipMultiplicity.ZeroOrOne, typeof(EFDOPMultipleSource), "EFDOPSingleSource", RelationshipMultiplicity.Many, typeof(EFDOPSingleSource))]
