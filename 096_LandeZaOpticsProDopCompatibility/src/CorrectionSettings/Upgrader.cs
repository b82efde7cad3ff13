using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.DopCompatibility.V7.CorrectionSettings
{
    /// <summary>
    /// Runs registered conditional edits on correction settings in two passes. First every
    /// condition is checked, and immediate actions run as they match. Then the deferred actions
    /// run, in registration order.
    /// </summary>
    public class Upgrader
    {
        // an overcomplicated callback
        public delegate bool UpgradeCondition( IDictionary<string , object> condition );
        public delegate void UpgradeAction( IDictionary<string , object> condition );

        public enum UpgradeMode
        {
            Immediate, Defered
        }

        private List<UpgradeBase> upgrades = new List<UpgradeBase>();

        /// <summary>
        /// Holds the action chosen for each dictionary. A null action means its condition did not
        /// match, and Apply skips it.
        /// </summary>
        private class UpgradeActions
        {
            private readonly IDictionary<string , object> basesDict;
            private readonly UpgradeAction bases;
            private readonly IDictionary<string , object> overridesDict;
            private readonly UpgradeAction overrides;
            public UpgradeActions(IDictionary<string , object> basesDict , UpgradeAction bases , IDictionary<string , object> overridesDict , UpgradeAction overrides)
            {
                this.basesDict = basesDict;
                this.bases = bases;
                this.overridesDict = overridesDict;
                this.overrides = overrides;
            }
            public void Apply()
            {
                if (bases != null)
                    bases(basesDict);
                if (overrides != null)
                    overrides(overridesDict);
            }
        }
        private abstract class UpgradeBase
        {
            protected readonly UpgradeCondition condition;
            protected readonly UpgradeAction action;
            protected readonly UpgradeMode mode;
            /// <summary>
            /// Set by CheckCondition and read by ApplyDefered. CheckCondition must run first on the
            /// same settings; a deferred upgrade that was never checked has no actions.
            /// </summary>
            private UpgradeActions actions;
            protected abstract UpgradeActions DoCheckCondition( IOverridableCorrectionSettings settings );
            protected UpgradeBase( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode )
            {
                this.condition = condition;
                this.action = action;
                this.mode = mode;
            }
            public void CheckCondition( IOverridableCorrectionSettings settings )
            {
                actions = DoCheckCondition( settings );

                // An immediate action changes the dictionaries now, so the conditions of upgrades
                // registered after it see the new values.
                if (mode == UpgradeMode.Immediate)
                    actions.Apply();
            }
            public void ApplyDefered( IOverridableCorrectionSettings settings )
            {
                if (mode == UpgradeMode.Defered)
                    actions.Apply();
            }
        }

        // the condition is checked upon base and overrides separately, each upgraded when it matches
        private class UpgradeBasesOverrides : UpgradeBase
        {
            public UpgradeBasesOverrides( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode ) : base( condition , action , mode ) { }
            protected override UpgradeActions DoCheckCondition( IOverridableCorrectionSettings settings )
            {
                // A null condition always matches. Both conditions are checked before either
                // action runs.
                UpgradeAction basesAction = condition == null || condition( settings.Base ) ? action : null;
                UpgradeAction overridesAction = condition == null || condition( settings.Overrides ) ? action : null;

                return new UpgradeActions( settings.Base , basesAction , settings.Overrides , overridesAction );
            }
        }
        // the condition is checked upon base only and the upgrade happens to base only
        private class UpgradeBasesOnly : UpgradeBase
        {
            public UpgradeBasesOnly( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode ) : base( condition , action , mode ) { }
            protected override UpgradeActions DoCheckCondition( IOverridableCorrectionSettings settings )
            {
                UpgradeAction act = condition == null || condition( settings.Base ) ? action : null;
                return new UpgradeActions( settings.Base , act , null , null );
            }
        }

        // the condition is checked upon overrides only and the upgrade happens to overrides only
        private class UpgradeOverridesOnly : UpgradeBase
        {
            public UpgradeOverridesOnly( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode ) : base( condition , action , mode ) { }
            protected override UpgradeActions DoCheckCondition( IOverridableCorrectionSettings settings )
            {
                UpgradeAction act = condition == null || condition( settings.Overrides ) ? action : null;
                return new UpgradeActions( null , null , settings.Overrides , act );
            }
        }

        // the condition is checked upon the whole settings and the upgrade happens to them
        private class UpgradeOverrides : UpgradeBase
        {
            public UpgradeOverrides( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode ) : base( condition , action , mode ) { }
            protected override UpgradeActions DoCheckCondition( IOverridableCorrectionSettings settings )
            {
                // Here the settings object itself is cast to IDictionary. The action receives it
                // in the overrides slot.
                UpgradeAction act = condition == null || condition( (IDictionary<string , object>) settings ) ? action : null;
                return new UpgradeActions( null , null , (IDictionary<string , object>) settings , act );
            }
        }
        // mode : immediate if the callback happens as soon as it is applied, else defered
        // this is necessary for instance when you check for certain values and after apply
        // you change these values;
        public void RegisterBasesAndOverrides( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode = UpgradeMode.Defered )
        {
            upgrades.Add( new UpgradeBasesOverrides( condition , action , mode ) );
        }

        // mode : immediate if the callback happens as soon as it is applied, else defered
        // this is necessary for instance when you check for certain values and after apply
        // you change these values;
        public void RegisterBasesOnly( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode = UpgradeMode.Defered )
        {
            upgrades.Add( new UpgradeBasesOnly( condition , action , mode ) );
        }
        // mode : immediate if the callback happens as soon as it is applied, else defered
        // this is necessary for instance when you check for certain values and after apply
        // you change these values;
        public void RegisterOverridesOnly( UpgradeCondition condition , UpgradeAction action , UpgradeMode mode = UpgradeMode.Defered )
        {
            upgrades.Add( new UpgradeOverridesOnly( condition , action , mode ) );
        }

        // mode : immediate if the callback happens as soon as it is applied, else defered
        // this is necessary for instance when you check for certain values and after apply
        // you change these values;
        public void RegisterGlobal(UpgradeCondition condition, UpgradeAction action, UpgradeMode mode = UpgradeMode.Defered)
        {
            upgrades.Add(new UpgradeOverrides(condition, action, mode));
        }

        /// <summary>
        /// Example: a deferred rule sets key A to false, and a later rule tests whether A is true.
        /// The later rule still sees the old value of A, because all conditions are checked before
        /// any deferred action runs.
        /// </summary>
        public void ApplyUpgrades( IOverridableCorrectionSettings settings )
        {
            foreach (var upgrade in upgrades)
                upgrade.CheckCondition( settings );
            foreach (var upgrade in upgrades)
                upgrade.ApplyDefered( settings );
        }
    }


}
