/*
 * Base for the override-settings containers that sit on shade group owners. Each setter compares
 * the new value with the subclass's getter and, if they differ, creates and executes an update
 * command. Subclasses supply the storage through SetValue, SetRampSlopeValue and Recalculate.
 * After a write, RecalculateForParent asks the owner's parent container to re-merge the property.
 * That parent repeats the step for its own parent, so a change climbs the tree until a level's
 * merged value stops changing, and listeners are told through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
namespace Belridor.Gulliver.DomainObjects
{
public abstract class HyperionOverrideSettingsContainer<HOS> : IHyperionOverrideSettingsContainer<HOS>, INotifyPropertyChanged where HOS : HyperionOverrideSettings
    {
        #region construct
        internal HyperionOverrideSettingsContainer(IHyperionOverrideSettingsOwner<HOS> owner)
        {
            this.Owner = owner;
        }
            #endregion

            #region Properties


        /// <summary>
        /// Another container into which the real container mirrors TimeUntilOverride and
        /// VisorPosition edits. Null disables the mirroring.
        /// </summary>
        public IHyperionOverrideSettingsContainer AssociatedContainer { get; set; }

        /// <summary>
        /// Owner of the container
        /// </summary>
        public IHyperionOverrideSettingsOwner<HOS> Owner { get; set; }

        public virtual int LightLevelThresholdValue
        {
            // The getters here always throw, and each setter reads its getter to compare. A
            // subclass must therefore override the getter of any property it lets callers set.
            get { throw new NotSupportedException(); }
            set
            {
                if (value != this.LightLevelThresholdValue)
                {
                    SetProperty("LightLevelThresholdValue", value);
                }
            }
        }

        public virtual int TimeUntilOverride
        {
            get { throw new NotSupportedException(); }
            set
            {
                if (value != this.TimeUntilOverride)
                {
                    SetProperty("TimeUntilOverride", value);
                }
            }
        }

        public virtual int Hysteresis
        {
            get { throw new NotSupportedException(); }
            set
            {
                if (value != this.Hysteresis)
                {
                    SetProperty("Hysteresis", value);
                }
            }
        }

        public virtual RampSlopeParameters RampSlopeParameter
        {
            get { throw new NotSupportedException(); }
            set 
            {
                // Compares all six ramp fields. A difference goes straight to SetRampSlopeValue
                // rather than through a command.
                if (!IsRampSlopeEqual(value))
                {
                    SetRampSlopeValue("RampSlopeParameter", value);
                }
            }
        }

        public virtual int VisorPosition
        {
            get { throw new NotSupportedException(); }
            set
            {
                if (value != this.VisorPosition)
                {
                    SetProperty("VisorPosition", value);
                }
            }
        }

        private bool IsRampSlopeEqual(RampSlopeParameters value)
        {
            return value.sunriseDarkLowAngleCutOff == this.RampSlopeParameter.sunriseDarkLowAngleCutOff &&
            value.sunriseDarkRampEnd == this.RampSlopeParameter.sunriseDarkRampEnd &&
            value.sunriseDarkRampStart == this.RampSlopeParameter.sunriseDarkRampStart &&
            value.sunsetDarkLowAngleCutOff == this.RampSlopeParameter.sunsetDarkLowAngleCutOff &&
            value.sunsetDarkRampEnd == this.RampSlopeParameter.sunsetDarkRampEnd &&
            value.sunsetDarkRampStart == this.RampSlopeParameter.sunsetDarkRampStart;

        }
        #endregion

        /// <summary>
        /// Routes setter changes through UpdateHyperionOverrideParameterCommand, so they are
        /// applied through the command framework rather than by writing fields directly.
        /// </summary>
        internal void SetProperty(string propertyname, int value)
        {
            new UpdateHyperionOverrideParameterCommand<HOS>(this, propertyname, (uint)value).Execute();
        }

        /// <summary>
        /// Writes the value and then, when recursiveUpdate is set, re-merges the parent's value.
        /// When it is false the parent is left as it is.
        /// </summary>
        internal void SetPropertyInternal(string propertyName, int value, bool recursiveUpdate)
        {
            this.SetValue(propertyName, value, recursiveUpdate);
            if (recursiveUpdate)
                RecalculateForParent(propertyName);
        }

        /// <summary>
        /// Writes all four values at once through the parameters overload, which only the real
        /// container implements. The four parent recalculations that follow refresh every merged
        /// property on the ancestors.
        /// </summary>
        public void SetAllProperties(HyperionOverrideParameters overrideParameters,bool recursiveUpdate = true)
        {
            this.SetValue(overrideParameters, recursiveUpdate);
            if (recursiveUpdate)
            {
                RecalculateForParent("LightLevelThresholdValue");
                RecalculateForParent("TimeUntilOverride");
                RecalculateForParent("Hysteresis");
                RecalculateForParent("VisorPosition");
            }
        }



        #region Private functions
        /// <summary>
        /// Does nothing at the top of the tree, where ParentOwner is null. The cast gives access to
        /// the protected Recalculate on the parent's container.
        /// </summary>
        protected void RecalculateForParent(string propertyName)
        {
            IHyperionOverrideSettingsCalculatedOwner<HOS> parent = this.Owner.ParentOwner;

            if(parent != null)
                ((HyperionOverrideSettingsContainer<HOS>)parent.HyperionOverrideSettingsContainer).Recalculate(propertyName);
        }
        #endregion
            
        #region Methods
            /// <summary>
        /// Notifies the subscribers of OnPropertyChanged event.
        /// </summary>
            public void OnPropertyChanged(string propertyName)
            {
                // Skips raising the event when nobody is subscribed.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion

        internal abstract void SetValue(string p, int value, bool recursiveUpdate);

        internal abstract void SetRampSlopeValue(string p, RampSlopeParameters value);

        protected abstract void Recalculate(string p);

        /// <summary>
        /// Only subclasses that store all parameters together override this. The calculated
        /// container keeps the throwing default, so SetAllProperties throws there.
        /// </summary>
        internal virtual void SetValue(HyperionOverrideParameters parameters, bool recursiveUpdate)
        {
            throw new NotSupportedException();
        }

        public abstract ValidateOverrideVisorPositionsResult CheckDarkVisorPosition(uint value);

        public abstract ValidateOverrideVisorPositionsResult CheckBrightVisorPosition(uint value);

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
