/*
 * Entity Framework entity for an external selection list, with two separate names: the stored Name
 * serves as ApplicationName and builds the cached URI, while the name read through IDopList is
 * built from CreationDate in local time. The watcher is created only on the first read of Watcher
 * and is given this instance. RefreshName raises a change notification for Name so that listeners
 * re-read the date-based text. Drops and removal are refused through IEditableDopList, and
 * ApplicationPath is a nullable mapped column that reports its changes to the change tracker.
 */
using System;
using System.Runtime.Serialization;
using Solvanex.Analytics.Attributes;
using LandeZa.OpticsPro.Database.Watchers;
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Uri;
using System.Data.Entity.Core.Objects.DataClasses;

namespace LandeZa.OpticsPro.Database.EF
{
    [Serializable]
    [EdmEntityType(NamespaceName = "OpticsProDBModel", Name = "EFDOPExternalSelection")]
    [DataContract(IsReference = true)]
    [AnalyticsPayload("ListType", "ExternalSelection")]
    public class EFDOPExternalSelection : EFDOPProjectList, IExternalSelection, IEditableDopList, IMonitorableDopList
    {
        #region Properties

        public IDopUri DopListUri
        {
            get
            {
                // The URI is built once from Name and Id as they are at the first read. Later
                // changes to either leave the cached value as it was.
                if (dopListUri == null)
                    dopListUri = CreateUri(Name);

                return dopListUri;
            }
        }

        public string ApplicationName
        {
            get { return Name; }
        }

        string IDopList.Name
        {
            // Callers that go through IDopList get the creation-date text joined as "<date> -
            // <time>", not the stored Name.
            get { return FormatNameFromCreationDate(); }
        }

        public IDopListWatcher Watcher
        {
            get { return watcher.Value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves all three dependencies from the service locator. Entity Framework
        /// materialization and the factory method both rely on this parameterless path.
        /// </summary>
        public EFDOPExternalSelection()
            : this(
                Services.Helper.ServiceLocator().GetModule<IDopItemFactory>(null),
                Services.Helper.ServiceLocator().GetModule<IMetadataLoader>(null),
                Services.Helper.ServiceLocator().GetModule<ICommandDataChecker>(null))
        {
        }

        internal EFDOPExternalSelection(IDopItemFactory dopItemFactory, IMetadataLoader metadataLoader, ICommandDataChecker commandDataChecker)
            : base(dopItemFactory, metadataLoader, commandDataChecker)
        {
            // Lazy delays building the watcher until Watcher is first read, and the lambda hands
            // it this instance.
            watcher = new Lazy<ExternalSelectionWatcher>(() => new ExternalSelectionWatcher(this));

            // Resolves the string name of the Name property once, so RefreshName can raise it
            // without repeating a literal.
            nameFromExpression = PropertyChangedExtension.GetPropertyNameFromExpression<EFDOPExternalSelection>(m => m.Name);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always refuses drops onto this list.
        /// </summary>
        bool IEditableDopList.CanDrop(IDropData dropData)
        {
            return false;
        }

        /// <summary>
        /// Always refuses removal through the editable-list interface.
        /// </summary>
        bool IEditableDopList.CanRemove()
        {
            return false;
        }
    
        internal void RefreshName()
        {
            // IDopList.Name is computed rather than stored, so raising Name is the only signal
            // that the displayed text may differ.
            OnPropertyChanged(nameFromExpression);
        }
    
        private string FormatNameFromCreationDate()
        {
            // DateTime.ToLocalTime treats an Unspecified kind as UTC and leaves a Local kind
            // unchanged.
            DateTime localTime = CreationDate.ToLocalTime();
            string date = localTime.ToRelativeString();
            string time = localTime.ToTimeString();

            return $"{date} - {time}";
        }

        private IDopUri CreateUri(string name)
        {
            // With Name "App" and Id 7, the path part is "localhost/App" and the query carries Id
            // with value "7".
            return new DopUri("externalselectionlist", $"localhost/{name}",
                new DopUriQuery("Id",
                    Id.ToString()));
        }

        #endregion

        #region Factory Methods
    
        /// <summary>
        /// Create a new EFDOPExternalSelection object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="modificationDate">Initial value of the ModificationDate property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static EFDOPExternalSelection CreateEFDOPExternalSelection(long id, global::System.DateTime modificationDate, global::System.String name)
        {
            // The object initializer runs after the parameterless constructor, so the service
            // lookups happen before the properties are set.
            return new EFDOPExternalSelection
            {
                Id = id,
                ModificationDate = modificationDate,
                Name = name,
            };
        }
    
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public global::System.String ApplicationPath
        {
            get
            {
                return _ApplicationPath;
            }
            set
            {
                // The changing/changed pair around the assignment lets the entity's change
                // tracking record the column as modified. SetValidValue with true accepts null.
                ReportPropertyChanging("ApplicationPath");
                _ApplicationPath = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ApplicationPath");
            }
        }
        private global::System.String _ApplicationPath;

        #endregion

        #region Member variables

        private readonly Lazy<ExternalSelectionWatcher> watcher;
        private readonly string nameFromExpression;
        private IDopUri dopListUri;

        #endregion
    }
}
