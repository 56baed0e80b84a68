/*
 * Base types for the view model of one overridable flag. The non-generic part tracks whether an
 * override exists, clears it through the override service, and reports failures through
 * FlagSaveError instead of throwing. The generic part takes a snapshot of the original and current
 * values at construction and sets an override. It updates CurrentValue and HasOverride only after
 * the service call succeeds.
 */
using System;
using System.Windows.Input;

using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride
{
    public abstract class FeatureFlagVMBase : NotifiableDependencyObjectBase
    {
        protected IFeatureFlagService FeatureFlagService => FeatureFlagServiceFactory.GetService();
        protected IFeatureFlagOverrideService FeatureFlagOverrideService => FeatureFlagService.GetOverrideService();

        public FeatureFlagType FeatureFlagType { get; }

        public bool HasOverride
        {
            get => hasOverride;
            protected set => SetProperty(ref hasOverride, value);
        }
        private bool hasOverride;

        public event EventHandler<Exception> FlagSaveError;

        protected virtual void OnFlagSaveError(Exception ex)
        {
            FlagSaveError?.Invoke(this, ex);
        }

        /// <summary>
        /// HasOverride is read from the service once here. After that it changes only through
        /// SetOverride and ClearOverride on this item.
        /// </summary>
        private protected FeatureFlagVMBase(FeatureFlagType featureFlagType)
        {
            FeatureFlagType = featureFlagType;
            HasOverride = GetHasOverrideInternal();

            ClearOverrideCommand = new DelegateCommand<object>(_ => ClearOverride());
        }

        protected bool GetHasOverrideInternal() => FeatureFlagOverrideService.HasOverride(FeatureFlagType);
        protected abstract void ResetValueInternal();

        protected void ClearOverrideInternal() => FeatureFlagOverrideService.ClearOverride(FeatureFlagType);

        #region Commands 

        public ICommand ClearOverrideCommand { get; }

        /// <summary>
        /// The steps run in order, so if the service throws, the value and HasOverride stay as they
        /// were and the error goes to FlagSaveError subscribers.
        /// </summary>
        public void ClearOverride()
        {
            try
            {
                ClearOverrideInternal();
                ResetValueInternal();
                HasOverride = false;
            }
            catch (Exception ex)
            {
                OnFlagSaveError(ex);
            }
        }
        #endregion
    }

    public abstract class FeatureFlagVMBase<TValue> : FeatureFlagVMBase
    {
        public TValue OriginalValue { get; }
        public TValue CurrentValue
        {
            get => currentValue;
            protected set
            {
                if(SetProperty(ref currentValue, value))
                    OnCurrentValueChanged();
            }
        }
        private TValue currentValue;

        protected abstract void SetOverrideInternal(TValue newValue);
        protected abstract TValue GetOriginalValueInternal();
        protected abstract TValue GetCurrentValueInternal();

        /// <summary>
        /// The base constructor runs first, and then the abstract getters are called before any
        /// derived constructor body runs. Writing the field instead of CurrentValue keeps
        /// OnCurrentValueChanged from running at that point.
        /// </summary>
        private protected FeatureFlagVMBase(FeatureFlagType featureFlagType) : base(featureFlagType)
        {
            (OriginalValue, currentValue) = GetInitialValuesInternal();

            SetOverrideCommand = new DelegateCommand<TValue>(SetOverride);
        }

        private (TValue originalValue, TValue currentValue) GetInitialValuesInternal()
        {
            return (GetOriginalValueInternal(), GetCurrentValueInternal());
        }

        protected virtual void OnCurrentValueChanged()
        {

        }

        /// <summary>
        /// Resets to the OriginalValue snapshot taken at construction, not to a new read from the
        /// service.
        /// </summary>
        protected sealed override void ResetValueInternal()
        {
            CurrentValue = OriginalValue;
        }
        #region Commands 

        public ICommand SetOverrideCommand { get; }

        /// <summary>
        /// SetOverrideCommand passes its command parameter in as newValue. On failure, CurrentValue
        /// and HasOverride are left unchanged.
        /// </summary>
        public void SetOverride(TValue newValue)
        {
            try
            {
                SetOverrideInternal(newValue);
                CurrentValue = newValue;
                HasOverride = true;
            }
            catch (Exception ex)
            {
                OnFlagSaveError(ex);
            }
        }
        #endregion
    }
}
