using System.Data.EntityClient;
using System.Data.Objects;
using System.Xml.Serialization;

namespace LandeZa.OpticsPro.Database.EF
{
    public partial class DOPDBv7Entities : ObjectContext
    {
        #region Constructors

        /// <summary>
        /// Creates a context from the "DOPDBv7Entities" connection string of the configuration file.
        /// </summary>
        public DOPDBv7Entities()
            : base("name=DOPDBv7Entities", "DOPDBv7Entities")
        {
            // With lazy loading on, navigation properties such as ProjectItems load on first
            // access. The context must still be undisposed at that point.
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Creates a context from the given connection string.
        /// </summary>
        public DOPDBv7Entities(string connectionString)
            : base(connectionString, "DOPDBv7Entities")
        {
            // Each constructor sets lazy loading itself, so a context behaves the same whichever
            // way it was built.
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Creates a context from the given entity connection.
        /// </summary>
        public DOPDBv7Entities(EntityConnection connection)
            : base(connection, "DOPDBv7Entities")
        {
            // The second base argument names the default container, so every entity set name used
            // below must exist in that container.
            ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region ObjectSet Properties

        /// <summary>
        /// Each set field stays null until its property is first read, and the same instance is
        /// then returned for the life of the context.
        /// </summary>
        private ObjectSet<EFCorrectedImage> _EFCorrectedImages;
        private ObjectSet<EFDXOInfo> _EFDXOInfoes;
        private ObjectSet<EFOriginalImage> _EFOriginalImages;
        private ObjectSet<EFProject> _EFProjects;
        private ObjectSet<EFProjectItem> _EFProjectItems;
        private ObjectSet<EFStack> _EFStacks;
        private ObjectSet<EFRAWImage> _EFRAWImages;
        private ObjectSet<EFDOPFolder> _EFDOPFolders;
        private ObjectSet<EFDOPItem> _EFDOPItems;
        private ObjectSet<EFDOPMetadata> _EFDOPMetadatas;
        private ObjectSet<EFDOPProjectList> _EFDOPProjectLists;
        private ObjectSet<EFDOPSource> _EFDOPSources;
        private ObjectSet<EFDOPCafAmbiguity> _EFDOPCafAmbiguities;

        /// <summary>
        /// This field and its property follow the same create-on-first-read pattern as the sets
        /// above.
        /// </summary>
        private ObjectSet<EFDOPProjectItem> _EFDOPProjectItems;

        /// <summary>
        /// There are no comments for EFCorrectedImages in the schema.
        /// </summary>
        public ObjectSet<EFCorrectedImage> EFCorrectedImages
        {
            get
            {
                // The name passed to CreateObjectSet must match an entity set in the container, or
                // creating the set throws.
                if ((_EFCorrectedImages == null))
                {
                    _EFCorrectedImages = CreateObjectSet<EFCorrectedImage>("EFCorrectedImages");
                }
                return _EFCorrectedImages;
            }
        }
    

        /// <summary>
        /// There are no comments for EFDXOInfoes in the schema.
        /// </summary>
        public ObjectSet<EFDXOInfo> EFDXOInfoes
        {
            get
            {
                if ((_EFDXOInfoes == null))
                {
                    // The set name keeps its own spelling and must stay as written to match the
                    // model.
                    _EFDXOInfoes = CreateObjectSet<EFDXOInfo>("EFDXOInfoes");
                }
                return _EFDXOInfoes;
            }
        }

        /// <summary>
        /// There are no comments for EFOriginalImages in the schema.
        /// </summary>
        public ObjectSet<EFOriginalImage> EFOriginalImages
        {
            get
            {
                if ((_EFOriginalImages == null))
                {
                    _EFOriginalImages = CreateObjectSet<EFOriginalImage>("EFOriginalImages");
                }
                return _EFOriginalImages;
            }
        }

        /// <summary>
        /// There are no comments for EFProjects in the schema.
        /// </summary>
        public ObjectSet<EFProject> EFProjects
        {
            get
            {
                if ((_EFProjects == null))
                {
                    _EFProjects = CreateObjectSet<EFProject>("EFProjects");
                }
                return _EFProjects;
            }
        }

        /// <summary>
        /// There are no comments for EFProjectItems in the schema.
        /// </summary>
        public ObjectSet<EFProjectItem> EFProjectItems
        {
            get
            {
                if ((_EFProjectItems == null))
                {
                    _EFProjectItems = CreateObjectSet<EFProjectItem>("EFProjectItems");
                }
                return _EFProjectItems;
            }
        }

        /// <summary>
        /// There are no comments for EFStacks in the schema.
        /// </summary>
        public ObjectSet<EFStack> EFStacks
        {
            get
            {
                if ((_EFStacks == null))
                {
                    _EFStacks = CreateObjectSet<EFStack>("EFStacks");
                }
                return _EFStacks;
            }
        }

        /// <summary>
        /// There are no comments for EFRAWImages in the schema.
        /// </summary>
        public ObjectSet<EFRAWImage> EFRAWImages
        {
            get
            {
                if ((_EFRAWImages == null))
                {
                    _EFRAWImages = CreateObjectSet<EFRAWImage>("EFRAWImages");
                }
                return _EFRAWImages;
            }
        }

        /// <summary>
        /// There are no comments for EFDOPFolders in the schema.
        /// </summary>
        public ObjectSet<EFDOPFolder> EFDOPFolders
        {
            get
            {
                if ((_EFDOPFolders == null))
                {
                    _EFDOPFolders = CreateObjectSet<EFDOPFolder>("EFDOPFolders");
                }
                return _EFDOPFolders;
            }
        }

        /// <summary>
        /// There are no comments for EFDOPItems in the schema.
        /// </summary>
        public ObjectSet<EFDOPItem> EFDOPItems
        {
            get
            {
                if ((_EFDOPItems == null))
                {
                    _EFDOPItems = CreateObjectSet<EFDOPItem>("EFDOPItems");
                }
                return _EFDOPItems;
            }
        }

        /// <summary>
        /// There are no comments for EFDOPMetadatas in the schema.
        /// </summary>
        public ObjectSet<EFDOPMetadata> EFDOPMetadatas
        {
            get
            {
                if ((_EFDOPMetadatas == null))
                {
                    _EFDOPMetadatas = CreateObjectSet<EFDOPMetadata>("EFDOPMetadatas");
                }
                return _EFDOPMetadatas;
            }
        }

        /// <summary>
        /// There are no comments for EFDOPProjectLists in the schema.
        /// </summary>
        public ObjectSet<EFDOPProjectList> EFDOPProjectLists
        {
            get
            {
                if ((_EFDOPProjectLists == null))
                {
                    _EFDOPProjectLists = CreateObjectSet<EFDOPProjectList>("EFDOPProjectLists");
                }
                return _EFDOPProjectLists;
            }
        }

        /// <summary>
        /// There are no comments for EFDOPSources in the schema.
        /// </summary>
        public ObjectSet<EFDOPSource> EFDOPSources
        {
            get
            {
                if ((_EFDOPSources == null))
                {
                    _EFDOPSources = CreateObjectSet<EFDOPSource>("EFDOPSources");
                }
                return _EFDOPSources;
            }
        }

        /// <summary>
        /// There are no comments for EFDOPCafAmbiguities in the schema.
        /// </summary>
        public ObjectSet<EFDOPCafAmbiguity> EFDOPCafAmbiguities
        {
            get
            {
                if ((_EFDOPCafAmbiguities == null))
                {
                    // The set name here differs from the element type name and must stay exactly
                    // as written.
                    _EFDOPCafAmbiguities = CreateObjectSet<EFDOPCafAmbiguity>("EFDOPCafAmbiguities");
                }
                return _EFDOPCafAmbiguities;
            }
        }

        /// <summary>
        /// There are no comments for EFDOPProjectItems in the schema.
        /// </summary>
        public ObjectSet<EFDOPProjectItem> EFDOPProjectItems
        {
            get
            {
                if ((_EFDOPProjectItems == null))
                {
                    _EFDOPProjectItems = CreateObjectSet<EFDOPProjectItem>("EFDOPProjectItems");
                }
                return _EFDOPProjectItems;
            }
        }

        #endregion ObjectSet Properties
        #region AddTo Methods

        /// <summary>
        /// Deprecated Method for adding a new object to the EFCorrectedImages EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFCorrectedImages(EFCorrectedImage eFCorrectedImage)
        {
            // AddObject puts the entity in the Added state under this set name. Nothing reaches
            // the database until SaveChanges is called.
            base.AddObject("EFCorrectedImages", eFCorrectedImage);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDXOInfoes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDXOInfoes(EFDXOInfo eFDXOInfo)
        {
            // Same rule: the string must match the set name, or AddObject throws.
            base.AddObject("EFDXOInfoes", eFDXOInfo);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFOriginalImages EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFOriginalImages(EFOriginalImage eFOriginalImage)
        {
            base.AddObject("EFOriginalImages", eFOriginalImage);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFProjects EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFProjects(EFProject eFProject)
        {
            base.AddObject("EFProjects", eFProject);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFProjectItems EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFProjectItems(EFProjectItem eFProjectItem)
        {
            base.AddObject("EFProjectItems", eFProjectItem);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFStacks EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFStacks(EFStack eFStack)
        {
            base.AddObject("EFStacks", eFStack);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFRAWImages EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFRAWImages(EFRAWImage eFRAWImage)
        {
            base.AddObject("EFRAWImages", eFRAWImage);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDOPFolders EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDOPFolders(EFDOPFolder eFDOPFolder)
        {
            base.AddObject("EFDOPFolders", eFDOPFolder);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDOPItems EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDOPItems(EFDOPItem eFDOPItem)
        {
            base.AddObject("EFDOPItems", eFDOPItem);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDOPMetadatas EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDOPMetadatas(EFDOPMetadata eFDOPMetadata)
        {
            base.AddObject("EFDOPMetadatas", eFDOPMetadata);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDOPProjectLists EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDOPProjectLists(EFDOPProjectList eFDOPProjectList)
        {
            base.AddObject("EFDOPProjectLists", eFDOPProjectList);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDOPSources EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDOPSources(EFDOPSource eFDOPSource)
        {
            base.AddObject("EFDOPSources", eFDOPSource);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDOPCafAmbiguities EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDOPCafAmbiguities(EFDOPCafAmbiguity eFDOPCafAmbiguity)
        {
            base.AddObject("EFDOPCafAmbiguities", eFDOPCafAmbiguity);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the EFDOPProjectItems EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToEFDOPProjectItems(EFDOPProjectItem eFDOPProjectItem)
        {
            // Adding an entity that is already attached to this context under a different state or
            // set throws.
            base.AddObject("EFDOPProjectItems", eFDOPProjectItem);
        }

        #endregion AddTo Methods
    }
}
