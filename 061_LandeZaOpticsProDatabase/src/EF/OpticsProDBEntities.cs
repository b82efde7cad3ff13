/*
 * Defines the object context for the OpticsProDBEntities container. Each of the seven entity sets
 * is exposed as an ObjectSet that is created on first access and cached in a field for the life of
 * the context. Each set also has an AddTo method that adds an entity to it by name. All three
 * constructors enable lazy loading, so navigation properties on tracked entities load their
 * targets when first read.
 */
namespace LandeZa.OpticsPro.Database.EF
{
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;

    public class OpticsProDBEntities : ObjectContext
    {
        /// <summary>
        /// Each field stays null until its property is first read, which gives one set per context
        /// instance.
        /// </summary>
        private System.Data.Entity.Core.Objects.ObjectSet<EFDOPCafAmbiguity> _CafAmbiguities;
        private System.Data.Entity.Core.Objects.ObjectSet<EFDOPFolder> _Folders;
        private System.Data.Entity.Core.Objects.ObjectSet<EFDOPItem> _Items;
        private System.Data.Entity.Core.Objects.ObjectSet<EFDOPMetadata> _Metadatas;
        private System.Data.Entity.Core.Objects.ObjectSet<EFDOPProjectList> _Projects;
        private System.Data.Entity.Core.Objects.ObjectSet<EFDOPProjectItem> _ProjectsItems;
        private System.Data.Entity.Core.Objects.ObjectSet<EFDOPSource> _Sources;

            /// <summary>
            /// The name= form looks up a connection string of that name in the application
            /// configuration; the second argument is the default container name used to resolve
            /// entity set names.
            /// </summary>
            public OpticsProDBEntities()
            : base("name=OpticsProDBEntities", "OpticsProDBEntities")
        {
            // Without this, related entities load only through explicit Load calls or Include in
            // queries.
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        /// <summary>
        /// The string may be a full entity connection string or a name= reference.
        /// </summary>
        public OpticsProDBEntities(string connectionString)
            : base(connectionString, "OpticsProDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        /// <summary>
        /// Uses an EntityConnection that is already built instead of a connection string.
        /// </summary>
        public OpticsProDBEntities(System.Data.Entity.Core.EntityClient.EntityConnection connection)
            : base(connection, "OpticsProDBEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        public System.Data.Entity.Core.Objects.ObjectSet<EFDOPCafAmbiguity> CafAmbiguities
        {
            get
            {
                if ((_CafAmbiguities == null))
                {
                    // The string must match an entity set name in the container; the same holds
                    // for every set property below.
                    _CafAmbiguities = base.CreateObjectSet<EFDOPCafAmbiguity>("CafAmbiguities");
                }
                return _CafAmbiguities;
            }
        }

        public System.Data.Entity.Core.Objects.ObjectSet<EFDOPFolder> Folders
        {
            get
            {
                if ((_Folders == null))
                {
                    _Folders = base.CreateObjectSet<EFDOPFolder>("Folders");
                }
                return _Folders;
            }
        }
        public System.Data.Entity.Core.Objects.ObjectSet<EFDOPItem> Items
        {
            get
            {
                if ((_Items == null))
                {
                    _Items = base.CreateObjectSet<EFDOPItem>("Items");
                }
                return _Items;
            }
        }
        public System.Data.Entity.Core.Objects.ObjectSet<EFDOPMetadata> Metadatas
        {
            get
            {
                if ((_Metadatas == null))
                {
                    _Metadatas = base.CreateObjectSet<EFDOPMetadata>("Metadatas");
                }
                return _Metadatas;
            }
        }
        public System.Data.Entity.Core.Objects.ObjectSet<EFDOPProjectList> Projects
        {
            get
            {
                if ((_Projects == null))
                {
                    _Projects = base.CreateObjectSet<EFDOPProjectList>("Projects");
                }
                return _Projects;
            }
        }
        public System.Data.Entity.Core.Objects.ObjectSet<EFDOPProjectItem> ProjectsItems
        {
            get
            {
                if ((_ProjectsItems == null))
                {
                    _ProjectsItems = base.CreateObjectSet<EFDOPProjectItem>("ProjectsItems");
                }
                return _ProjectsItems;
            }
        }
        public System.Data.Entity.Core.Objects.ObjectSet<EFDOPSource> Sources
        {
            get
            {
                if ((_Sources == null))
                {
                    _Sources = base.CreateObjectSet<EFDOPSource>("Sources");
                }
                return _Sources;
            }
        }
    
        /// <summary>
        /// AddObject puts the entity into the Added state under the named set; nothing reaches the
        /// database until SaveChanges runs on this context.
        /// </summary>
        public void AddToCafAmbiguities(EFDOPCafAmbiguity eFDOPCafAmbiguity)
        {
            base.AddObject("CafAmbiguities", eFDOPCafAmbiguity);
        }
    
        public void AddToFolders(EFDOPFolder eFDOPFolder)
        {
            base.AddObject("Folders", eFDOPFolder);
        }
    
        public void AddToItems(EFDOPItem eFDOPItem)
        {
            base.AddObject("Items", eFDOPItem);
        }
    
        public void AddToMetadatas(EFDOPMetadata eFDOPMetadata)
        {
            base.AddObject("Metadatas", eFDOPMetadata);
        }
    
        public void AddToProjects(EFDOPProjectList eFDOPProjectList)
        {
            base.AddObject("Projects", eFDOPProjectList);
        }
    
        /// <summary>
        /// The link's key comes from its ItemId and ProjectId, which CreateEFDOPProjectItem sets.
        /// </summary>
        public void AddToProjectsItems(EFDOPProjectItem eFDOPProjectItem)
        {
            base.AddObject("ProjectsItems", eFDOPProjectItem);
        }
    
        public void AddToSources(EFDOPSource eFDOPSource)
        {
            base.AddObject("Sources", eFDOPSource);
        }
    }
}
