/*
 * Wraps one selectable entry in an ambiguity list, with a display name and a selection flag that
 * raises PropertyChanged when it changes. An entry built from an ICafInfos takes its LensName as
 * the name and exposes its CafId.
 */
namespace LandeZa.OpticsPro.Ambiguity
{
    using System.ComponentModel;

    using global::PelveNex.Profiles;

    internal class AmbiguityItemViewModel : INotifyPropertyChanged
    {
        #region Fields
        private bool isSelected;
        #endregion

        #region Constructor
        public AmbiguityItemViewModel( string moduleName )
        {
            ModuleName = moduleName;
            // No handler can be attached yet, so this raises no event.
            IsSelected = false;
        }

        public AmbiguityItemViewModel( ICafInfos moduleInfos )
        {
            ModuleName = moduleInfos.LensName;
            IsSelected = false;
            ModuleInfos = moduleInfos;
        }
        #endregion

        #region Event
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public string CafId
        {
            get
            {
                // The name-only constructor leaves ModuleInfos unset, so such entries report a
                // null CafId.
                if( ModuleInfos == null )
                { 
                    return null;
                }
                return ModuleInfos.CafId;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Equal assignments return early, so bound views get notified only on real
                // changes.
                if( isSelected == value )
                    return;

                isSelected = value;

                if( PropertyChanged != null )
                {
                    PropertyChanged( this, new PropertyChangedEventArgs( "IsSelected" ) );
                }
            }
        }

        public string ModuleName { get; private set; }

        private ICafInfos ModuleInfos { get; set; }
        #endregion
    }
}
