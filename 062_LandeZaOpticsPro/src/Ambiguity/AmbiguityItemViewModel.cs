/*
 * One selectable row of the ambiguity list: either a profile row built from CafInfos, which
 * supplies its CafId, or a row with only a display name, whose CafId is null.
 */
using System.ComponentModel;
using PelveNex.Profiles;

namespace LandeZa.OpticsPro.Ambiguity
{
  internal class AmbiguityItemViewModel: INotifyPropertyChanged
  {
    #region fields

    private bool isSelected;
    #endregion

    #region initialization

    public AmbiguityItemViewModel(string moduleName)
    {
      ModuleName = moduleName;
      IsSelected = false;
    }

    public AmbiguityItemViewModel(CafInfos moduleInfos)
      : this(moduleInfos.LensName)
    {
      ModuleInfos = moduleInfos;
    }

    #endregion

    #region properties

    public string CafId
    {
      get
      {
        if (ModuleInfos == null)
          return null;

        return ModuleInfos.CafId;
      }
    }

    public bool IsSelected
    {
      get { return isSelected; }
      set
      {
        // PropertyChanged fires only on an actual change, so setting the same value twice notifies
        // once.
        if (isSelected != value)
        {
          isSelected = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
          }
        }
      }
    }

    public string ModuleName { get; private set; }

    /// <summary>
    /// Null for rows built from a bare name, which is how CafId yields null for them.
    /// </summary>
    private CafInfos ModuleInfos { get; set; }
    #endregion
    
    #region INotifyPropertyChanged implementation
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
  }
}
