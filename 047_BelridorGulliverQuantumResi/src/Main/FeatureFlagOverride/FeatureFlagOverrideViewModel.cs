/*
 * Builds the override screen's three lists of feature flags and filters them for display.
 * LoadFlags asks the override service which flag types may be overridden and sorts them by name.
 * It wraps each one in a bool, string or enum item view model, chosen by its default value, and
 * hands each list to a CollectionViewSource whose view the screen binds to. SearchString and
 * HideUnmodified re-run one shared filter over all three views. Every item's save error goes to
 * HandleError, which shows a message and rebuilds the lists from the service; resetting all flags
 * clears every override before the same rebuild.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;

using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.FeatureFlagServiceProvider.Attributes;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride
{
    public sealed class FeatureFlagOverrideViewModel : ViewModelBase
    {
        /// <summary>
        /// Both services are fetched from the factory on every access and are not cached, so each
        /// call uses whatever service the factory returns at that moment.
        /// </summary>
        private IFeatureFlagService FeatureFlagService => FeatureFlagServiceFactory.GetService();
        private IFeatureFlagOverrideService FeatureFlagOverrideService => FeatureFlagService.GetOverrideService();

        public ObservableCollection<FeatureFlagBoolVM> BooleanFeatureFlags
        {
            get => booleanFeatureFlags;
            set
            {
                // Only a changed collection is passed to the view source. Replacing Source gives
                // the source a new view, so FilteredBooleanFlags is announced as changed and the
                // binding picks up the new view; the string and enum lists below work the same
                // way.
                if (SetProperty(ref booleanFeatureFlags, value))
                {
                    filteredBooleanFlags.Source = value;
                    RaisePropertyChangedEvent(nameof(FilteredBooleanFlags));
                }
            }
        }
        private ObservableCollection<FeatureFlagBoolVM> booleanFeatureFlags;


        public ICollectionView FilteredBooleanFlags => filteredBooleanFlags.View;
        private readonly CollectionViewSource filteredBooleanFlags = new CollectionViewSource();


        public ObservableCollection<FeatureFlagStringVM> StringFeatureFlags
        {
            get => stringFeatureFlags;
            set
            {
                if (SetProperty(ref stringFeatureFlags, value))
                {
                    filteredStringFlags.Source = value;
                    RaisePropertyChangedEvent(nameof(FilteredStringFlags));
                }
            }
        }
        private ObservableCollection<FeatureFlagStringVM> stringFeatureFlags;

        public ICollectionView FilteredStringFlags => filteredStringFlags.View;
        private readonly CollectionViewSource filteredStringFlags = new CollectionViewSource();


        public ObservableCollection<FeatureFlagEnumVM> EnumFeatureFlags
        {
            get => enumFeatureFlags;
            set
            {
                if (SetProperty(ref enumFeatureFlags, value))
                {
                    filteredEnumFlags.Source = value;
                    RaisePropertyChangedEvent(nameof(FilteredEnumFlags));
                }
            }
        }
        private ObservableCollection<FeatureFlagEnumVM> enumFeatureFlags;

        public ICollectionView FilteredEnumFlags => filteredEnumFlags.View;
        private readonly CollectionViewSource filteredEnumFlags = new CollectionViewSource();


        public string SearchString
        {
            get => searchString;
            set
            {
                // Any change re-filters all three views at once, because one search text applies
                // to every list; setting the same text again does nothing.
                if (SetProperty(ref searchString, value))
                {
                    FilteredBooleanFlags.Refresh();
                    FilteredStringFlags.Refresh();
                    FilteredEnumFlags.Refresh();
                }
            }
        }
        private string searchString;
        
        public bool HideUnmodified
        {
            get => hideUnmodified;
            set
            {
                // Views are re-filtered only here, in SearchString and when LoadFlags replaces the
                // collections, so a flag that gains or loses an override stays in the view until
                // one of these happens.
                if (SetProperty(ref hideUnmodified, value))
                {
                    FilteredBooleanFlags.Refresh();
                    FilteredStringFlags.Refresh();
                    FilteredEnumFlags.Refresh();
                }
            }
        }
        private bool hideUnmodified;
        
        public ICommand ResetAllFlagsCommand { get; private set; }
        public ICommand LoadFlagsCommand { get; private set; }

        /// <summary>
        /// Attaches the filter handlers after the base setup. They sit on the CollectionViewSource
        /// objects and not on a view, so they keep applying after LoadFlags swaps in new
        /// collections.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // initialize filtering logic 
            filteredBooleanFlags.Filter += (s, e) => e.Accepted = MatchesFilterCriteria((FeatureFlagVMBase)e.Item);
            filteredStringFlags.Filter += (s, e) => e.Accepted = MatchesFilterCriteria((FeatureFlagVMBase)e.Item);
            filteredEnumFlags.Filter += (s, e) => e.Accepted = MatchesFilterCriteria((FeatureFlagVMBase)e.Item);
        }

        /// <summary>
        /// fct subscribes this to every item's FlagSaveError, so any failed set or clear ends up
        /// here. The null-conditional stops a null exception from throwing and leaves the message
        /// text after the colon empty.
        /// </summary>
        private void HandleError(object sender, Exception ex)
        {
            MessageDialogService.ShowError($"Could not save changes: {ex?.Message}");
            LoadFlags();   // resets everything to base state
        }

        /// <summary>
        /// A flag is shown only if it passes both tests. With HideUnmodified on, it must have an
        /// override. With a non-blank SearchString, the name of its FeatureFlagType must contain
        /// that text in any letter case; for example, a search of "abc" keeps a flag whose name
        /// contains "ABC" or "Abc". A blank or whitespace-only search skips the name test.
        /// </summary>
        private bool MatchesFilterCriteria(FeatureFlagVMBase flag)
        {
            if (HideUnmodified && !flag.HasOverride)
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(SearchString))
            {
                var containsInName = flag.FeatureFlagType.ToString().IndexOf(SearchString, StringComparison.OrdinalIgnoreCase) >= 0;
                if (!containsInName)
                {
                    return false;
                }
            }

            return true;   // has an override or matches name text criteria
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands ignore their command parameter.
            ResetAllFlagsCommand = new DelegateCommand<object>(_ => ResetAllFlags());
            LoadFlagsCommand = new DelegateCommand<object>(_ => LoadFlags());
        }

        /// <summary>
        /// Clears every override in the service, then rebuilds the lists so that each item re-reads
        /// its values. If the service is null, nothing is cleared but the rebuild still runs. A
        /// throw from either step goes to HandleError, which rebuilds again.
        /// </summary>
        private void ResetAllFlags()
        {
            try
            {
                FeatureFlagOverrideService?.ClearAllOverrides();
                LoadFlags();
            }
            catch (Exception ex)
            {
                HandleError(this, ex);
            }
        }

        /// <summary>
        /// Builds new collections on every call instead of editing the old ones, so each item reads
        /// its original value, current value and override state fresh from the service.
        /// </summary>
        public void LoadFlags()
        {
            var booleanFlags = new ObservableCollection<FeatureFlagBoolVM>();
            var stringFlags = new ObservableCollection<FeatureFlagStringVM>();
            var enumFlags = new ObservableCollection<FeatureFlagEnumVM>();

            // Only the types the override service allows are kept, and a missing service yields
            // none. Sorting on the text of the enum name puts the lists in name order, not in
            // declaration order.
            var flagsThatSupportOverrides =
                FeatureFlagEnumExtensions.GetAllFeatureFlagTypes()
                .Where(featureFlagType => FeatureFlagOverrideService?.IsOverrideAllowed(featureFlagType) ?? false)
                .OrderBy(featureFlagType => $"{featureFlagType}");

            foreach (var type in flagsThatSupportOverrides)
            {
                // The runtime type of the default value picks the list. Defaults of any other type
                // fall through the switch and get no item.
                switch (type.GetDefaultValue())
                {
                    case bool:
                        booleanFlags.Add(fct(new FeatureFlagBoolVM(type)));
                        break;

                    case string:
                        // enum flags are also strings - need to pick out the enums first.
                        var enumAttribute = typeof(FeatureFlagType).GetMember(type.ToString())[0].GetCustomAttribute<FeatureFlagEnumAttribute>();
                        // The attribute is read from the enum field named after this flag type. An
                        // enum flag is therefore a string-valued flag whose field carries
                        // FeatureFlagEnumAttribute, and its EnumType is passed to the item.
                        if (enumAttribute != null)
                        {
                            enumFlags.Add(fct(new FeatureFlagEnumVM(type, enumAttribute.EnumType)));
                        }
                        else // plain old string
                        {
                            stringFlags.Add(fct(new FeatureFlagStringVM(type)));
                        }
                        break;
                }
            }

            // The properties are assigned only after all three lists are complete, so each view
            // source switches to a finished list in one step.
            BooleanFeatureFlags = booleanFlags;
            StringFeatureFlags = stringFlags;
            EnumFeatureFlags = enumFlags;
        }

        // Helper function since save error handlers on these classes can't be directly initialized
        T fct<T>(T flag) where T : FeatureFlagVMBase
        {
            // Every item built by LoadFlags reports save failures to HandleError through this
            // subscription. The helper returns the same item, so a constructor call can be wrapped
            // inline.
            flag.FlagSaveError += HandleError;
            return flag;
        }
    }
}
