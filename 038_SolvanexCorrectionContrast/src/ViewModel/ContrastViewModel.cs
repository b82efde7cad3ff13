/*
 * Composite palette view model that joins the basic-contrast and fine-contrast child view models
 * into one panel. Reading Active gives true when either child is active; setting it writes the
 * same value to both children inside one controller transaction. It raises Active when the
 * controller reports an Active change for either correction type. It mirrors the basic child's
 * IsGlobalAuto onto itself when the controller is initialized and whenever that child raises a
 * change for IsGlobalAuto. Cleanup removes that subscription before the base cleanup runs.
 */
using GalaSoft.MvvmLight.Ioc;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.DataBinding.Extensions;
using Solvanex.Correction.Common.ViewModel;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PostSharp.Patterns.Contracts;
namespace Solvanex.Correction.Contrast.ViewModel
{
    internal class ContrastViewModel : CorrectionPaletteViewModelBase<ISolvanexContrastCorrection>
    {
        #region Constructors

        /// <summary>
        /// Passes null children; reading Active or SolvanexContrastViewModel on such an instance
        /// throws.
        /// </summary>
        public ContrastViewModel()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ContrastViewModel class.
        /// </summary>
        public ContrastViewModel(
            [NotNull]SolvanexContrastViewModel solvanexContrastViewModel,
            [NotNull]FpContrastViewModel fpContrastViewModel)
        {
            SolvanexContrastViewModel = solvanexContrastViewModel;
            FpContrastViewModel = fpContrastViewModel;
            Attach(SolvanexContrastViewModel);
            Attach(FpContrastViewModel);
            // Subscribes after both children are assigned, since the handler reads
            // SolvanexContrastViewModel.
            RegisterGlobalAutoChanged();
        }

        #endregion Constructors

        #region properties

        public override bool Active
        {
            // For example, basic off and fine on reads as true; the panel reads false only when
            // both children are off.
            get { return SolvanexContrastViewModel.Active || FpContrastViewModel.Active; }
            set
            {
                // Both child writes happen inside a single controller transaction, which is closed
                // when the using block ends.
                using (Controller.OpenTransaction())
                {
                    SolvanexContrastViewModel.Active = value;
                    FpContrastViewModel.Active = value;
                }
            }
        }

        public SolvanexContrastViewModel SolvanexContrastViewModel { get; }

        public FpContrastViewModel FpContrastViewModel { get; }
        #endregion

        public override void Cleanup()
        {
            // Unsubscribes first, while SolvanexContrastViewModel is still in place, and only then
            // runs the base cleanup.
            UnRegisterGlobalAutoChanged();
            base.Cleanup();
        }

        #region Public Method

        /// <summary>
        /// Initialize the controller type specific
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            // Copies the basic child's current IsGlobalAuto once the base has set up the
            // controller, so the panel starts in step with the child.
            UpdateGlobalAuto();
        }

        protected override void ControllerValueChanged(System.Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);
            // Because && binds tighter than ||, each correction type is paired with its own Active
            // name. Only those two changes raise Active; a change to
            // ISolvanexContrastCorrection.Contrast, for example, goes to the base handler only.
            if (correctionType == typeof(ISolvanexContrastCorrection) && propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ISolvanexContrastCorrection>(c => c.Active) ||
                correctionType == typeof(IFpContrastCorrection) && propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IFpContrastCorrection>(c => c.Active))
            {
                RaisePropertyChanged(()=>Active);
            }
        }
        #endregion Public Method
        #region private method
        private void RegisterGlobalAutoChanged()
        {
            SolvanexContrastViewModel.Subscribe(OnSolvanexContrastGlobalautoChanged, x => x.IsGlobalAuto);
        }

        private void UnRegisterGlobalAutoChanged()
        {
            SolvanexContrastViewModel.Unsubscribe(OnSolvanexContrastGlobalautoChanged, x => x.IsGlobalAuto);
        }

        private void OnSolvanexContrastGlobalautoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateGlobalAuto();
        }

        private void UpdateGlobalAuto()
        {
            IsGlobalAuto = SolvanexContrastViewModel.IsGlobalAuto;
        }
        #endregion
    }
}
