/*
 * Presents the wizard page where the user picks camera bodies, listed in a view grouped by brand
 * name, with a brand filter preselected from the bodies already chosen. The collection passed to
 * the constructor serves as the live selection. Building the list marks and reselects its entries,
 * and each selection change in the list view adds or removes body types in it. When that
 * collection starts non-empty, the first Loaded event enables Next from the selection and clicks
 * Next to skip the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using LandeZa.OpticsPro.Properties;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Extensibility;
using PelveNex.Profiles;

namespace LandeZa.OpticsPro.OctopusClient
{
    public partial class ControlBodies : UserControl, IOctopusWizardPage
    {
        public List<String> AllBrands { get; private set; }

        public List<OneBodyInfo> BodyInfoList { get; set; }
        /// <summary>
        /// When the caller passes a collection, this holds that same collection, so selection
        /// changes made here are written into it; otherwise it is a new empty list.
        /// </summary>
        protected ICollection<BodyType> _bodyDefaultList; // bodies currently selected by user

        public IEnumerable<BodyInfos> Bodies { get; set; }

        public string BrandFilter
        {
            get { return (string)GetValue(BrandFilterProperty); }
            set { SetValue(BrandFilterProperty, value); }
        }

        public static readonly DependencyProperty BrandFilterProperty = DependencyProperty.Register(
            "BrandFilter", typeof(string), typeof(ControlBodies));

        public ControlBodies(ICollection<BodyType> i_bodyDefaultList)
        {
            BodyInfoList = null;
            Init(i_bodyDefaultList);

            InitializeComponent();

            Loaded += _OnLoaded;
        }

        protected void Init(ICollection<BodyType> i_bodyDefaultList)
        {
            s_Current = this;
            AllBrands = new List<string>();
            // Only a non-empty starting selection arms the skip to the next page on load.
            _fAutoMoveToNextPage = i_bodyDefaultList != null && i_bodyDefaultList.Count > 0;
            _bodyDefaultList = i_bodyDefaultList ?? new List<BodyType>();
        }

        ~ControlBodies()
        {
            // Clears the static s_Current only if it still refers to this instance.
            Interlocked.CompareExchange(ref s_Current, null, this);
        }

        private void _GoToNextPage()
        {
            var moduleInstaller = Host as ModuleInstaller;
            // The click is only simulated when the host is a ModuleInstaller whose Next button
            // exists and is enabled, so the user otherwise stays on this page.
            if (moduleInstaller != null && moduleInstaller.xNext != null && moduleInstaller.xNext.IsEnabled)
            {
                moduleInstaller.xNext.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Call 1 time after initialization
        /// </summary>
        private void _OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!_fAutoMoveToNextPage)
            {
                return;
            }

            // Cleared before anything else so that later Loaded events, raised when the control is
            // loaded again, return at once and never skip the page a second time.
            _fAutoMoveToNextPage = false;
            Host.EnableNext = _IsOneSelected();
            _GoToNextPage();
        }

        private void _BuildBodyInfoCollection()
        {
            // BodyInfoList and Bodies must be set beforehand, since the constructor leaves
            // BodyInfoList null; the list and the brand names are rebuilt from scratch on each
            // activation.
            BodyInfoList.Clear();
            AllBrands.Clear();
            // Index 0 is always the all-brands label, and real brands follow in first-seen order
            // without duplicates.
            AllBrands.Add(Properties.Resources.ModuleInstaller_AllBrands);

            String brandToSelect = AllBrands[0];
            bool selectedBrandsDiffer = false;

            foreach (var bodyInfo in Bodies)
            {
                var newItem = new OneBodyInfo(bodyInfo);
                if (_bodyDefaultList.Contains(newItem.Type))
                {
                    newItem.IsSelected = true;
                    // The flag turns true once two selected bodies have different brands, and
                    // from then on the filter stays on "all brands".
                    if (!selectedBrandsDiffer)
                    {
                        if (brandToSelect == AllBrands[0])
                        {
                            // Example: selected bodies of brands A then A keep the filter on A; A
                            // then B set the flag and reset the filter to all brands, and a later
                            // C changes nothing.
                            brandToSelect = newItem.BrandName;
                        }
                        else if (brandToSelect != newItem.BrandName)
                        {
                            selectedBrandsDiffer = true;
                            brandToSelect = AllBrands[0];
                        }
                    }
                }

                BodyInfoList.Add(newItem);
                if (!AllBrands.Contains(bodyInfo.Brand))
                {
                    AllBrands.Add(bodyInfo.Brand);
                }
            }
            // Sorted before binding, using OneBodyInfo's own ordering.
            BodyInfoList.Sort();
            xBrands.ItemsSource = AllBrands;
            BrandFilter = brandToSelect;

            // Create cvs to group listview bodies per camera brand
            var viewSource = new CollectionViewSource();
            viewSource.GroupDescriptions.Add(new PropertyGroupDescription("BrandName"));
            Binding b = new Binding
            {
                Source = BodyInfoList
            };
            BindingOperations.SetBinding(viewSource, CollectionViewSource.SourceProperty, b);

            // Save previous selection states, view items are re-instanciated for each new source
            var previousSelection = _bodyDefaultList.ToList();

            // Set binding as view for listview
            b = new Binding
            {
                Source = viewSource,
                // Allow listening data change, in _OnBodiesSelectionChanged action (add/delete from _bodyDefaultList)
                NotifyOnTargetUpdated = true
            };
            xBodies.SetBinding(ItemsControl.ItemsSourceProperty, b);

            // Clear _bodyDefaultList listed in advance
            // It is fill again by view selection update
            xBodies.SelectedIndex = -1;
            // Items are the new OneBodyInfo instances of this build, matched to the saved
            // selection by body type; each Add raises OnBodiesSelectionChanged, which puts the
            // type back into _bodyDefaultList.
            var vItemsToReselect = xBodies.Items.Cast<OneBodyInfo>().Where(item => previousSelection.Contains(item.Type));
            foreach (var itemToReselect in vItemsToReselect)
            {
                xBodies.SelectedItems.Add(itemToReselect);
            }
        }

        private bool _IsOneSelected()
        {
            // An empty list yields false, so Next stays disabled.
            return BodyInfoList.Any(b => b.IsSelected == true);
        }

        public void ActivatePage()
        {
            _BuildBodyInfoCollection();

            Host.VisibleBack = Visibility.Hidden;

            Host.EnableNext = _IsOneSelected();
        }

        #region IWizardPage Members

        public string Caption
        {
            get { return Properties.Resources.Module_CameraBodiesSelection; }
        }

        public IWizard Host
        {
            get { return _host; }
            set { _host = value; }
        }

        private void OnBodiesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps each item's IsSelected flag and _bodyDefaultList in step with the list view;
            // the Contains checks stop a type from being added twice or removed when absent.
            foreach (OneBodyInfo addedItem in e.AddedItems)
            {
                addedItem.IsSelected = true;
                if (!_bodyDefaultList.Contains(addedItem.Type))
                {
                    _bodyDefaultList.Add(addedItem.Type);
                }
            }

            foreach (OneBodyInfo removedItem in e.RemovedItems)
            {
                removedItem.IsSelected = false;
                if (_bodyDefaultList.Contains(removedItem.Type))
                {
                    _bodyDefaultList.Remove(removedItem.Type);
                }
            }

            Host.EnableNext = _IsOneSelected();
        }
        #endregion

        /// <summary>
        /// Set to the most recently constructed instance in Init, and cleared by the finalizer only
        /// if it still points at that instance.
        /// </summary>
        public static ControlBodies s_Current = null;
        private bool _fAutoMoveToNextPage;

        private IWizard _host;
    }
}
