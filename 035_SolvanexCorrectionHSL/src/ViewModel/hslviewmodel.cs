/*
 * Drives the HSL palette. Setting CurrentChannel swaps CurrentTriplet to that channel's
 * HSLTripletViewModel. Once the base class supplies a controller, ControllerInitialized builds one
 * triplet per channel and selects All. Each HSL setting change is then sent to all triplets, and
 * each triplet reacts only to names carrying its own prefix. Active is read and written on the
 * controller directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelveNex;
using PelveNex.LocalizationHelpers;
using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.HSL.ViewModel
{
    internal class HSLViewModel : CorrectionPaletteViewModelBase<IHSLCorrection>
    {
        /// <summary>
        /// The values run from All = 0 to Magenta = 6. The triplet view model maps each value to a
        /// gradient position.
        /// </summary>
        [Localizable(true)]
        [TypeConverter(typeof(LocalizedEnumConverter))]
        internal enum Channel
        {
            [LocalizableEnum("All")]
            All = 0,
            [LocalizableEnum("Reds")]
            Red,
            [LocalizableEnum("Yellows")]
            Yellow,
            [LocalizableEnum("Greens")]
            Green,
            [LocalizableEnum("Cyans")]
            Cyan,
            [LocalizableEnum("Blues")]
            Blue,
            [LocalizableEnum("Magentas")]
            Magenta
        }

        /// <summary>
        /// This is null until ControllerInitialized runs, then holds one triplet per channel.
        /// </summary>
        private Dictionary<Channel, HSLTripletViewModel> channelTriplets;

        private Channel currentChannel;
        public Channel CurrentChannel
        {
            get { return this.currentChannel; }
            // Setting this before ControllerInitialized throws, because channelTriplets is still
            // null. After that, every channel has an entry. The CurrentChannel change is raised
            // before CurrentTriplet changes.
            set
            {
                this.currentChannel = value;
                RaisePropertyChanged(() => CurrentChannel);
                CurrentTriplet = this.channelTriplets[value];
            }
        }

        private HSLTripletViewModel currentTriplet;
        public HSLTripletViewModel CurrentTriplet
        {
            get { return this.currentTriplet; }
            private set
            {
                this.currentTriplet = value;
                RaisePropertyChanged(() => CurrentTriplet);
            }
        }

        /// <summary>
        /// Enum.GetValues gives numeric order, so the channels come as All, Red, Yellow, Green,
        /// Cyan, Blue, Magenta. The Cast is deferred and reruns on each enumeration.
        /// </summary>
        private static readonly IEnumerable<Channel> ChannelsCache = GenerateChannelsCache();

        #region CorrectionPaletteViewModelBase<IHSLCorrection> implementation

        public override Boolean Active
        {
            get { return this.Controller.GetValueOrDefault<IHSLCorrection, Boolean>(c => c.Active); }
            set { this.Controller.SetValue<IHSLCorrection>(c => c.Active, value, true, true); }
        }

        /// <summary>
        /// Each call replaces all triplets with ones bound to the new controller and resets the
        /// selection to All. The prefixes match the IHSLCorrection property names, with "Master"
        /// for All.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            this.channelTriplets = new Dictionary<Channel, HSLTripletViewModel>
            {
                {Channel.Blue, new HSLTripletViewModel(newController, Channel.Blue, "Blue", c => c.BlueHue, c => c.BlueSaturation, c => c.BlueLuminance)},
                {Channel.Cyan, new HSLTripletViewModel(newController, Channel.Cyan, "Cyan", c => c.CyanHue, c => c.CyanSaturation, c => c.CyanLuminance)},
                {Channel.Green, new HSLTripletViewModel(newController, Channel.Green, "Green", c => c.GreenHue, c => c.GreenSaturation, c => c.GreenLuminance)},
                {Channel.Magenta, new HSLTripletViewModel(newController, Channel.Magenta, "Magenta", c => c.MagentaHue, c => c.MagentaSaturation, c => c.MagentaLuminance)},
                {Channel.Red, new HSLTripletViewModel(newController, Channel.Red, "Red", c => c.RedHue, c => c.RedSaturation, c => c.RedLuminance)},
                {Channel.Yellow, new HSLTripletViewModel(newController, Channel.Yellow, "Yellow", c => c.YellowHue, c => c.YellowSaturation, c => c.YellowLuminance)},
                {Channel.All, new HSLTripletViewModel(newController, Channel.All, "Master", c => c.MasterHue, c => c.MasterSaturation, c => c.MasterLuminance)},
            };

            CurrentChannel = Channel.All;
        }

        /// <summary>
        /// A change to "CyanHue" reaches all seven triplets, but only the Cyan one raises Hue.
        /// Changes to other correction types go only to the base.
        /// </summary>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);
            if (typeof(IHSLCorrection) == correctionType)
            {
                foreach (var triplet in this.channelTriplets.Values)
                {
                    triplet.NotifyPropertyChanged(propertyName);
                }
            }
        }

        #endregion CorrectionPaletteViewModelBase<IHSLCorrection> implementation

        public IEnumerable<Channel> AvailableChannels
        {
            get
            {
                return ChannelsCache;
            }
        }

        private static IEnumerable<Channel> GenerateChannelsCache()
        {
            return Enum.GetValues(typeof(Channel)).Cast<Channel>();
        }
    }
}
