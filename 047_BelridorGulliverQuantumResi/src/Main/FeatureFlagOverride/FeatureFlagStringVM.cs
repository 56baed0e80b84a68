/*
 * Wraps one string-valued flag with an edit buffer, so typed text stays separate from the applied
 * value until it is committed. StartEdit copies CurrentValue into the buffer, ApplyEdit saves the
 * buffer as an override through the base class, and CancelEdit drops it. Outside an edit the
 * buffer simply mirrors CurrentValue.
 */
using System.Windows.Input;

using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride
{
    /// <summary>
    /// Handles plain string flags.  Flags with enum types use a separate variant.
    /// </summary>
    public class FeatureFlagStringVM : FeatureFlagVMBase<string>
    {
        /// <summary>
        /// Edit text for the flag.  While not editing, CurrentValue is returned
        /// instead and changes to this value are ignored.
        /// </summary>
        public string PendingValue
        {
            get => IsEditing ? pendingValue : CurrentValue;
            set
            {
                if (IsEditing)
                {
                    SetProperty(ref pendingValue, value);
                }
            }
        }
        private string pendingValue;

        public bool IsEditing
        {
            get => isEditing;
            private set => SetProperty(ref isEditing, value);
        }
        private bool isEditing;

        public FeatureFlagStringVM(FeatureFlagType featureFlagType) : base(featureFlagType)
        {
            StartEditCommand = new DelegateCommand<object>(_ => StartEdit());
            ApplyEditCommand = new DelegateCommand<object>(_ => ApplyEdit());
            CancelEditCommand = new DelegateCommand<object>(_ => CancelEdit());
        }

        /// <summary>
        /// CurrentValue comes from the flag service's effective value and OriginalValue from the
        /// override service's stored original. The base constructor calls both getters, so they may
        /// use only FeatureFlagType and the services.
        /// </summary>
        protected override string GetCurrentValueInternal() => FeatureFlagService.GetFeatureFlagStringValue(FeatureFlagType);
        protected override string GetOriginalValueInternal() => FeatureFlagOverrideService.GetOriginalString(FeatureFlagType);
        protected override void SetOverrideInternal(string newValue) => FeatureFlagOverrideService.SetOverride(FeatureFlagType, newValue);

        protected override void OnCurrentValueChanged()
        {
            if (!IsEditing)
            {
                // When not editing, our edit text needs to follow the current value.
                // When editing, we need it to remain independent.
                RaisePropertyChangedEvent(nameof(PendingValue));
            }
        }

        #region Commands

        public ICommand StartEditCommand { get; }

        /// <summary>
        /// Calling this during an edit does nothing, so text already typed is kept.
        /// </summary>
        public void StartEdit()
        {
            if (IsEditing)
            {
                return;
            }
            pendingValue = CurrentValue;
            IsEditing = true;
        }
        
        public ICommand ApplyEditCommand { get; }

        public void ApplyEdit()
        {
            if (!IsEditing)
            {
                return;
            }

            // This must run while IsEditing is still true, because PendingValue returns
            // CurrentValue once editing ends and the typed text would be lost. Editing ends even
            // when the save fails, and the failure is reported through FlagSaveError.
            SetOverride(PendingValue);
            IsEditing = false;
            RaisePropertyChangedEvent(nameof(PendingValue));
        }

        public ICommand CancelEditCommand { get; }

        public void CancelEdit()
        {
            // Resetting the buffer while still editing raises a change for PendingValue, so the
            // bound text reverts. If no edit is active, the assignment is ignored.
            PendingValue = CurrentValue;
            IsEditing = false;
        }
        #endregion
    }
}
