/*
 * Builds the summary page: for every selected lens it lists the entries whose ids are not among
 * the allowed profiles and fills the static ModuleInstaller.DownloadCart with one OneDownloadInfo
 * per entry. Each Loaded clears both the panel and the cart, then adds the entries sorted by
 * description, with ids counting up from 0. In bullet mode every entry stays validated, and Next
 * is enabled only if at least one bullet was added. In checkbox mode entries start unvalidated,
 * Back is disabled and hidden, and each click writes the box's state into its cart entry through
 * the id kept in Tag. LensInfoList and Host must be assigned before the page loads.
 */
using System;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace LandeZa.OpticsPro.OctopusClient
{
	/// <summary>
	/// Interaction logic for ControlSummary.xaml
	/// </summary>
	public partial class ControlSummary:UserControl,IOctopusWizardPage
	{
        /// <summary>
        /// Set at construction or by Reload; read by Caption and by each Loaded.
        /// </summary>
        private bool useCheckboxes;
		private static readonly IProfilesManager profilesManager = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IProfilesManager>();
		public ObservableCollection<OneLensInfo> LensInfoList { get; set; }
		public ControlSummary(bool useCheckboxes)
		{
			this.useCheckboxes=useCheckboxes;
			InitializeComponent();
			Loaded+=this._OnControlSummaryLoaded;
		}

        private void _AddBullet(string txt)
        {
            BulletDecorator l_bd = new BulletDecorator();
            l_bd.Margin = new Thickness(1, 2, 1, 2);

            Ellipse l_ell = new Ellipse();
            l_ell.Height =
            l_ell.Width = 8;
            l_ell.Fill = Brushes.White;
            l_ell.Margin = new Thickness(0);
            l_ell.HorizontalAlignment = HorizontalAlignment.Left;
            l_ell.VerticalAlignment = VerticalAlignment.Center;

            l_bd.Bullet = l_ell;
            TextBlock l_tb = new TextBlock();
            l_tb.Text = txt;
            l_tb.HorizontalAlignment = HorizontalAlignment.Left;
            l_tb.VerticalAlignment = VerticalAlignment.Center;
            l_tb.Foreground = Brushes.White;
            l_tb.Margin = new Thickness(7, 0, 0, 0);

            l_bd.Child = l_tb;

            xBulletsStack.Children.Add(l_bd);
        }

        private void _AddCheckBox(string txt, OneDownloadInfo i_dlInfo)
        {
            var l_cb = new CheckBox();
            l_cb.Margin = new Thickness(5, 3, 0, 3);
            l_cb.Content = txt;
            // The checked state mirrors IsValidated, which the caller sets to false beforehand;
            // Tag carries the cart id that OnCbClick uses.
            l_cb.IsChecked = i_dlInfo.IsValidated;
            l_cb.Tag = i_dlInfo.Id;
            l_cb.HorizontalAlignment = HorizontalAlignment.Left;
            l_cb.VerticalAlignment = VerticalAlignment.Center;
            l_cb.Click += OnCbClick;

            xBulletsStack.Children.Add(l_cb);
        }

        private void _UpdateDownloadCart(int id, bool isActive)
        {
            // Linear search by Id that stops at the first match; an unknown id leaves the cart
            // unchanged.
            for (int i = 0; i < ModuleInstaller.DownloadCart.Count; i++)
            {
                OneDownloadInfo l_dlInfo = ModuleInstaller.DownloadCart[i];
                if (l_dlInfo != null && l_dlInfo.Id == id)
                {
                    l_dlInfo.IsValidated = isActive;
                    return;
                }
            }
        }

        private void OnCbClick(object sender, RoutedEventArgs e)
        {
            bool atLeastOneActive = false;
            // Each child is cast to CheckBox, which holds because checkbox mode adds only
            // checkboxes to the panel.
            foreach (CheckBox l_cb in xBulletsStack.Children)
			{
				if (l_cb.IsChecked==true) { atLeastOneActive=true; break; }
			}
			// Next is enabled as long as at least one box remains checked.
			this.Host.EnableNext=atLeastOneActive;

			CheckBox clicked = (CheckBox)sender;
            int l_clickedId = (int)clicked.Tag;
            this._UpdateDownloadCart(l_clickedId, clicked.IsChecked == true);
        }

        public void Reload(bool useCheck)
        {
            // Takes effect on the next Loaded, which rebuilds the panel.
            this.useCheckboxes = useCheck;
        }

		private void _OnControlSummaryLoaded(object sender, RoutedEventArgs e)
		{
			this.Host.EnableBack=!this.useCheckboxes;
            if (this.useCheckboxes)
            {
                this.Host.VisibleBack = Visibility.Hidden;
                m_tbExplainModules.Visibility = Visibility.Visible;
            }

			bool l_bul=false;

            //re-Fill panel // tried to use binding, didn't work so I use this method instead
            this.xBulletsStack.Children.Clear();

            //Reset cart
            ModuleInstaller.DownloadCart.Clear();

            // Entries whose id is in this set are left out; only the ones missing from it are
            // listed.
            HashSet<string> allowedProfileIds = new HashSet<string>(from value in profilesManager.AllowedProfiles select value.Id);

            IList<OneCafInfo> l_modulesToDownload = new List<OneCafInfo>();

            //Compute list of caf to download
            foreach(OneLensInfo cafInfo in this.LensInfoList)
			{
				// A null IsSelected counts as unselected.
				if (cafInfo.IsSelected==true)
				{
					foreach (var oci in cafInfo.OneCafInfoList)
					{
						if(allowedProfileIds.Contains(oci.CafInfos.CafId) == false)
						{
							l_modulesToDownload.Add(oci);
						}
                    }                       
                }
            }

            int l_dlId = 0;
            // Sorted by description ignoring case under the current culture. Because the cart was
            // cleared, each id equals the entry's cart index; for example three entries get ids 0,
            // 1 and 2.
            foreach (OneCafInfo l_caf in l_modulesToDownload.OrderBy(ee => ee.CafInfos.Description, StringComparer.CurrentCultureIgnoreCase))
            {
                OneDownloadInfo l_dlInfo = new OneDownloadInfo(l_caf.CafInfos, l_dlId);

                if (this.useCheckboxes)
                {
                    //add checkbox item
                    // Setting initial state as "unchecked"
                    l_dlInfo.IsValidated = false;
                    this._AddCheckBox(l_caf.CafInfos.Description, l_dlInfo);
                }
                else
                {
                    //add bullet item
                    this._AddBullet(l_caf.CafInfos.Description);
                    // Only bullet mode sets this, so in checkbox mode Next stays disabled until a
                    // box is checked.
                    l_bul = true;
                }

                ModuleInstaller.DownloadCart.Add(l_dlInfo);
                l_dlId++;
            }
            
            Host.EnableNext = l_bul;
		}

		#region IOctopusWizardPage Members
		public IWizard Host { get; set; }
		public string Caption
		{
			get
			{
				return this.useCheckboxes?LandeZa.OpticsPro.Properties.Resources.Module_Available:LandeZa.OpticsPro.Properties.Resources.Module_Summary;
			}
		}
		public void ActivatePage()
		{
            // Enables Back and Next unconditionally; the Loaded handler also sets both according
            // to mode and content.
            Host.VisibleBack = Visibility.Visible;
            Host.EnableBack = true;
            Host.EnableNext = true;
        }
		#endregion
	}
    /// <summary>
    /// Represent a class containing all downloadInfo needed for the download function
    /// </summary>
    public class OneDownloadInfo
    {
        /// <summary>
        /// The entry's position in the sorted summary list; it serves as the checkbox Tag and as
        /// the cart lookup key.
        /// </summary>
        readonly int downloadId;
        public OneDownloadInfo(ICafInfos cafInfos, int downloadId)
        {
            this.CafInfos = cafInfos;
            this.downloadId = downloadId;
            //by default, a downloadInfo is validated
            this.IsValidated = true;
        }
        public ICafInfos CafInfos { get; private set; }
        public string LensName { get { return this.CafInfos.LensName; } }
        public string ModuleURL { get { return this.CafInfos.Url; } }
        public int Id { get { return this.downloadId; } }
        public bool IsValidated { get; set; }
    }

	public class CafInfoList:List<OneCafInfo>
	{
		/// <summary>
		/// Case-insensitive prefix match in either direction using the current culture; null or
		/// empty on either side never matches. Example: "AB12" and "ab" match, but "AB12" and "AC"
		/// do not.
		/// </summary>
		public static bool _EasyModuleCompare(string i_id1, string i_id2)
		{
			if(string.IsNullOrEmpty(i_id1)||string.IsNullOrEmpty(i_id2))
				return false;

			//Don't care about case
			if(i_id1.StartsWith(i_id2, true, null))
				return true;//id1 starts with id2
			if(i_id2.StartsWith(i_id1, true, null))
				return true;//id2 starts with id1
			return false;
		}
		public bool EasyContains(string i_strCafIdCheck)
		{
			// True as soon as any entry's CafId prefix-matches the given id.
			foreach(var ci in this)
			{
				if(_EasyModuleCompare(ci.CafId, i_strCafIdCheck))
					return true;
			}
			return false;
		}
	}

	public class OneCafInfo
	{
		public OneCafInfo(ICafInfos cafInfos) { this.CafInfos=cafInfos; }
		public ICafInfos CafInfos { get; private set; }
		public string CafId { get { return this.CafInfos.Id; } }
		public string ModuleURL { get { return this.CafInfos.Url; } }
		public string Body { get { return this.CafInfos.Body.Name; } }
	}

	/// <summary>
	/// INotifyNropertyChanged: IMPORTANT so that row is updated without calling again manually SetItemsSource()
	/// </summary>
	public class OneLensInfo : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The lens's entries, kept unique by Id through AddCaf.
		/// </summary>
		private readonly CafInfoList oneCafInfoList = new CafInfoList();
		private readonly ICafInfos cafInfos;
		/// <summary>
		/// cafs must hold at least one element because First supplies the name and description, so
		/// an empty sequence throws. The sequence is enumerated twice.
		/// </summary>
		public OneLensInfo(IEnumerable<ICafInfos> cafs)
		{
			IsSelected = false;
			cafs.ForEach(this.AddCaf);
			this.cafInfos=cafs.First();
		}
		public string LensName { get { return this.cafInfos.LensName; } }
		public string Description { get { return this.cafInfos.Description; } }
		public CafInfoList OneCafInfoList { get { return this.oneCafInfoList; } }
		/// <summary>
		/// Nullable, and callers test == true, so null behaves as unselected. Setting it raises
		/// nothing; callers use NotifyChange.
		/// </summary>
		public bool? IsSelected { get; set; }
		public bool IsInstalled { get; set; }
		//INotifyNropertyChanged
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public void NotifyChange(string propertyName)
		{
			var handler = this.PropertyChanged;
			// The handler is copied to a local so an unsubscribe between the check and the call
			// cannot make it null.
			if (handler!=null)
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		public void AddCaf(ICafInfos caf)
		{
			// A caf whose Id is already present is ignored, so the first one added is kept.
			OneCafInfo l_item = this.oneCafInfoList.FirstOrDefault(e => e.CafInfos.Id==caf.Id);
			if (l_item==null)
			{
				var newOne = new OneCafInfo(caf);
				this.oneCafInfoList.Add(newOne);
			}
		}
	}
}
