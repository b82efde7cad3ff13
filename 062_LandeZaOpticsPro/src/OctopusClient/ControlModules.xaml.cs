/*
 * Runs a wizard page where the user picks lenses for the camera bodies selected earlier. Each
 * ActivatePage rebuilds LensInfoList from the selected entries of BodyInfoList, grouping their
 * calibration entries by lens name. It also adds one grid column per selected body. Selections
 * made in the list or in row checkboxes are copied into OneLensInfo.IsSelected, and Next is
 * enabled only while a selected lens has an entry whose id is not among the allowed profiles. When
 * ids are passed to the constructor, ReInit or Reload, the next Loaded selects the matching lenses
 * and presses the host's Next button.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.Extensibility;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using System.Windows.Controls.Primitives;

namespace LandeZa.OpticsPro.OctopusClient
{
	/// <summary>
	/// Interaction logic for ControlModules.xaml
	/// </summary>
	public partial class ControlModules:UserControl,IOctopusWizardPage
	{
		/// <summary>
		/// Static, so all instances share it; its AllowedProfiles ids are what the installed and
		/// Next-enabling checks compare entry ids against.
		/// </summary>
		private static readonly IProfilesManager profilesManager = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IProfilesManager>();
		public ObservableCollection<OneLensInfo> LensInfoList { get; set; }
		public List<OneBodyInfo> BodyInfoList { get; set; }
		protected ICollection<String> _defaultSelectedCaf;
		/// <summary>
		/// Init sets this when at least one id is supplied, and the first _OnLoaded clears it, so
		/// the automatic skip happens once per Init.
		/// </summary>
		bool _fAutoMoveToNextPage;
		public ControlModules(ICollection<String> i_defaultSelectedCaf)
		{
			this.BodyInfoList = null; //safeguard
			this.Init(i_defaultSelectedCaf);
			InitializeComponent();

			// Makes XAML bindings on this control resolve against its own properties.
			this.DataContext=this;

			Loaded+=this._OnLoaded;

			// handledEventsToo is true so resize-thumb drags reach Thumb_DragDelta even when
			// another handler has already marked them handled.
			this.xModules.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
		}
		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			var thumb = e.OriginalSource as Thumb;
			var templatedParent = thumb.TemplatedParent as GridViewColumnHeader;
			// Only drags on a GridViewColumnHeader thumb are acted on; a column dragged below 150
			// is set back to 150.
			if (templatedParent != null && templatedParent.Column.ActualWidth<150)
				templatedParent.Column.Width=150;
		}
		/// <summary>Complete reload of the dialog (both Bodies and Lenses)</summary>
		/// <param name="defaultSelectedCafIds"></param>
		public void ReInit(ICollection<String> defaultSelectedCafIds)
		{
			if(defaultSelectedCafIds==null)
				throw new ArgumentNullException("defaultSelectedCafIds");

			this.Init(defaultSelectedCafIds);
		}

		protected void Init(ICollection<String> i_defaultSelectedCaf)
		{
			this._defaultSelectedCaf=i_defaultSelectedCaf;
			// Example: null or an empty collection gives false; a collection holding one id gives
			// true.
			this._fAutoMoveToNextPage=this._defaultSelectedCaf!=null&&this._defaultSelectedCaf.Count>0;
		}
		public void Reload(ICollection<String> i_defaultSelectedCaf)
		{
			Init(i_defaultSelectedCaf);
		}
		public bool ModuleIdProvided(string i_strId)
		{
			// Exact match through Contains, unlike the prefix matching used when filtering lenses.
			if(this._defaultSelectedCaf==null)
				return false;
			return this._defaultSelectedCaf.Contains(i_strId);
		}
		#region Load Bodies and Lenses
		private IEnumerable<OneBodyInfo> _GetSelectedBodies()
		{
			return BodyInfoList.Where(bodyInfo => bodyInfo.IsSelected==true).ToList();
		}
		private void _BuildLensInfoCollection()
		{
			var bodyInfos = this._GetSelectedBodies();
			// Selected lens names are captured before Clear because the rebuilt rows are new
			// objects that start unselected; selection is restored by name further down.
			IEnumerable<OneLensInfo> previousSelection=LensInfoList.Where(b => b.IsSelected==true).ToList();
			LensInfoList.Clear();
			if(bodyInfos==null)
				return;

			var l_cafInfos = bodyInfos.SelectMany(body => body.BodyInfos.CafsInfos);

			if(this._defaultSelectedCaf!=null)
				l_cafInfos=l_cafInfos.Where(caf => this._defaultSelectedCaf.Any(strId => CafInfoList._EasyModuleCompare(strId, caf.Id)));

			// Groups by LensName so a lens offered for several bodies becomes a single row.
			IDictionary<string, IList<ICafInfos>> l_GroupedCafInfos=new Dictionary<string, IList<ICafInfos>>();
			foreach(var cafInfo in l_cafInfos)
			{
				IList<ICafInfos> l_cfis;
				if(l_GroupedCafInfos.TryGetValue(cafInfo.LensName, out l_cfis))
				{
					l_cfis.Add(cafInfo);
				}
				else
				{
					l_GroupedCafInfos[cafInfo.LensName] = new List<ICafInfos> {cafInfo};
				}
			}

			//Now add lenses
			var l_sortedList=new List<OneLensInfo>();
			var allowedProfileIds=profilesManager.AllowedProfiles.Select(x => x.Id).ToArray();

			foreach(var cafInfos in l_GroupedCafInfos.Values)
			{
				IList<ICafInfos> pair=cafInfos;
				OneLensInfo oli=new OneLensInfo(pair);

				// Installed only if every entry of the lens is allowed: entries {A,B} with allowed
				// {A} gives false.
				oli.IsInstalled=oli.OneCafInfoList.All(x => allowedProfileIds.Any(id => x.CafInfos.CafId==id));

				l_sortedList.Add(oli);
			}
			// Rows are ordered by string.CompareTo, which compares using the current culture.
			l_sortedList.Sort((OneLensInfo info, OneLensInfo lensInfo) => info.LensName.CompareTo(lensInfo.LensName));

			//Restore previous selection: keep lens names only
			foreach(var l in l_sortedList.Where(l => previousSelection.Any(li => l.LensName==li.LensName)))
			{
				l.IsSelected=true;
			}

			foreach(var l in l_sortedList)
				LensInfoList.Add(l);
		}
		#endregion
		#region IOctopusWizardPage Members
		void _OnLoaded(object sender, RoutedEventArgs e)
		{
			if(_fAutoMoveToNextPage==false)
				return;

			_fAutoMoveToNextPage=false;

			//Auto select requested modules
			foreach(var lens in this.LensInfoList)
			{
				foreach(var cafId in this._defaultSelectedCaf)
				{
					if(lens.OneCafInfoList.EasyContains(cafId))
						_ActivateCaf(lens, true, true);
				}
			}

			//Skip selection and go to  "ctrlSummary"
			this.Host.VisibleBack=Visibility.Visible;
			this.Host.EnableBack=true;
			// Next has to be enabled before _GoToNextPage, which only clicks an enabled button;
			// otherwise the page stays where it is.
			this.Host.EnableNext=this._IsOneSelected();

			this._GoToNextPage();
		}
		private void _GoToNextPage()
		{
			// Works only when the host is a ModuleInstaller; the click is simulated by raising
			// Button.ClickEvent on its xNext.
			if(this.Host is ModuleInstaller host)
			{
				var xNext=host.xNext;
				if(xNext!=null&&xNext.IsEnabled)
					xNext.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}
		private bool _IsOneSelected()
		{
			var theLensesCaf=from lens in this.LensInfoList where lens.IsSelected==true from x in lens.OneCafInfoList select x.CafInfos.CafId;

			// True when any distinct entry id of a selected lens is missing from the allowed
			// profiles. Example: selected entries {A,B} with allowed {A} gives true; allowed {A,B}
			// or no selection gives false.
			return theLensesCaf.Distinct().Any(cafId => profilesManager.AllowedProfiles.All(x => x.Id!=cafId));
		}
		public IWizard Host { get; set; }
		public string Caption => LandeZa.OpticsPro.Properties.Resources.Module_LensBodiesSelection;
		public void ActivatePage()
		{
			// The rows must be rebuilt first so the selection restored below refers to the new row
			// objects.
			this._BuildLensInfoCollection();
			//remove last column (used for selection) but keep first column (list of lenses)
			while(this._gridview.Columns.Count>1)
				this._gridview.Columns.RemoveAt(this._gridview.Columns.Count-1);

			// Allowed
			IEnumerable<IProfile> l_alowedProfiles=profilesManager.AllowedProfiles.ToList();

			//Create a column for each camera body
			foreach(var body in this._GetSelectedBodies())
			{
				GridViewColumn l_gvc=new GridViewColumn {Header=body.Fullname};

				AvailabilityDataTemplateSelector l_adts=new AvailabilityDataTemplateSelector(body.BodyName, l_alowedProfiles);
				l_gvc.CellTemplateSelector=l_adts;
				this._gridview.Columns.Add(l_gvc);
			}

			//Notify lens to highlight header properly
			this.xModules.SelectionChanged-=OnLensSelectionChanged; //comment line to disable columns highlighting

			// OnLensSelectionChanged is detached while the items are refreshed and the saved
			// selection is re-applied, so those changes do not rewrite IsSelected. Detaching it
			// first also avoids a second subscription when the page is activated again.
			this.xModules.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();

			var previousSelection = LensInfoList.Where(l => l.IsSelected==true);
			if(previousSelection.Any())
			{
				foreach(var l in previousSelection)
				{
					this.xModules.SelectedItems.Add(l);
				}
			}
			else
			{
				// When there is nothing to restore, every form of list selection is cleared.
				this.xModules.SelectedIndex=-1;
				this.xModules.SelectedItem=null;
				this.xModules.SelectedItems.Clear();
			}

			this.xModules.SelectionChanged+=OnLensSelectionChanged;

			Host.EnableBack=true;
			Host.VisibleBack=Visibility.Visible;
			
			Host.EnableNext=this._IsOneSelected();
			this.InvalidateVisual();//important : restore previous selection
		}

		private void OnLensSelectionChanged(object sender, SelectionChangedEventArgs e)
		{

			foreach(var oneLensInfo in e.AddedItems.OfType<OneLensInfo>())
			{
				// The row is looked up by lens name, not by reference, then updated and notified
				// so bound cells refresh.
				OneLensInfo l_li=LensInfoList.FirstOrDefault(l => l.LensName.CompareTo(oneLensInfo.LensName)==0);
				if(l_li!=null)
				{
					l_li.IsSelected=true;
					l_li.NotifyChange("IsSelected");
				}
			}
			foreach(var oneLensInfo in e.RemovedItems.OfType<OneLensInfo>())
			{
				OneLensInfo l_li=LensInfoList.FirstOrDefault(l => l.LensName.CompareTo(oneLensInfo.LensName)==0);
				if(l_li!=null)
				{
					l_li.IsSelected=false;
					l_li.NotifyChange("IsSelected");
				}
			}

			Host.EnableNext=this._IsOneSelected();
		}
		#endregion

		/// <summary>
		/// notify controls whether PropertyChanged is raised for IsSelected.
		/// </summary>
		private void _ActivateCaf(OneLensInfo lensInfo, bool active, bool notify)
		{
			lensInfo.IsSelected=active;
			if(notify==true)
				lensInfo.NotifyChange("IsSelected");
		}
		private void _OnSelectModule(object sender, RoutedEventArgs e)
		{
			var l_cbx=sender as CheckBox;
			OneLensInfo l_l1=l_cbx.DataContext as OneLensInfo;
			// The checkbox row is mapped to the LensInfoList entry by lens name; IsChecked null
			// counts as false, and no notification is raised.
			OneLensInfo l_l2=this.LensInfoList.FirstOrDefault(l => l.LensName==l_l1.LensName);
			if(l_l2!=null)
				this._ActivateCaf(l_l2, l_cbx.IsChecked==true, false);
			this.InvalidateVisual();//important : restore previous selection
		}
	}

	/// <summary>
	/// Picks the cell template for one body column. It returns templateInstalled when an entry for
	/// this body is among the allowed profiles, and templateAvailable when the lens has entries for
	/// the body but none of them is allowed. It returns templateNotAvailable when there are no such
	/// entries or the item is not a OneLensInfo, and null when the container is not a
	/// FrameworkElement.
	/// </summary>
	public class AvailabilityDataTemplateSelector:DataTemplateSelector
	{
		private IEnumerable<IProfile> allowedProfiles;
		private string concernedBody;
		public AvailabilityDataTemplateSelector(string concernedBody, IEnumerable<IProfile> allowedProfiles)
		{
			this.concernedBody=concernedBody;
			this.allowedProfiles=allowedProfiles;
		}
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var lensInfo=item as OneLensInfo;
			var element=container as FrameworkElement;
			if(element==null)
				return null;

			if(lensInfo!=null)
			{
				var cafInfos=lensInfo.OneCafInfoList.Where(x => x.Body==this.concernedBody).ToList();
				if(cafInfos.Any())
				{
					// Unlike OneLensInfo.IsInstalled, a single allowed entry is enough: entries
					// {A,B} with allowed {B} gives installed.
					bool installed=this.allowedProfiles.Any(x => cafInfos.Any(y => y.CafInfos.CafId==x.Id));
					return element.FindResource(installed?"templateInstalled":"templateAvailable") as DataTemplate;
				}
			}
			return element.FindResource("templateNotAvailable") as DataTemplate;
		}
	}
}
