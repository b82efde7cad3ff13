// The product's version (039's DopProductDescription: ProductMajorVersion 11; its ProductVersion is
// read from the entry assembly), linked into every part's assembly by Directory.Build.props.
[assembly: System.Reflection.AssemblyVersion("11.0.0.0")]
