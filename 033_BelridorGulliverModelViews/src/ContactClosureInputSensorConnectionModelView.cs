/*
 * Model view for one contact-closure input connection on a device. It exposes the input's security
 * flags, normal state and input type, its first engraving text, whether a door sensor is assigned,
 * and a localized default name. Changing the normal state or input type writes through to the
 * domain object and then refreshes trigger names in an advanced conditional programming model.
 * When the parent is a device model view, changes to the first engraving position's Text are
 * passed on to the parent as a ContactClosureButtonEngravings notification. An assigned door
 * sensor blocks clearing preset assignments and changing the programming model.
 */
using System;
using System.ComponentModel;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{

    public class ContactClosureInputSensorConnectionModelView : SensorConnectionModelViewBase
    {
        /// <summary>
        /// Created lazily from the domain object's observable engraving positions, either during
        /// initialization or by the EngravingPositionModelViewCollection getter.
        /// </summary>
        private EngravingPositionModelViewCollection engravingPositionModelViewCollection;

        internal ContactClosureInputSensorConnection ContactClosureInputSensorConnection
        {
            get
            {
                return (ContactClosureInputSensorConnection)this.DomainObject;
            }
        }

        protected override void InitializeMyself()
        {
            base.InitializeMyself();

            // Only a device parent gets the engraving relay, because the handler casts
            // ParentModelView to DeviceModelViewBase. Reading FirstEngravingPositionModelView goes
            // through the collection getter, which already builds the collection when the domain
            // object is present.
            if (null != this.ContactClosureInputSensorConnection && this.ParentModelView is DeviceModelViewBase)
            {
                if (null != FirstEngravingPositionModelView)
                {
                    // Only the position at index 0 at the time this runs is watched.
                    FirstEngravingPositionModelView.PropertyChanged += FirstEngravingPositionModelView_PropertyChanged;
                }

                if (null == this.engravingPositionModelViewCollection)
                {
                    this.engravingPositionModelViewCollection = new EngravingPositionModelViewCollection(this.ContactClosureInputSensorConnection.ObservableEngravingPositions, this);
                }
            }
        }

        public bool IsSecurityCCI => IsFullSecurityCCI || IsFlashSecurityCCI;

        public bool IsFullSecurityCCI => this.ContactClosureInputSensorConnection.IsFullSecurityCCI;

        public bool IsFlashSecurityCCI => this.ContactClosureInputSensorConnection.IsFlashSecurityCCI;

        public ContactNormalState ContactClosureInputNormalState
        {
            get
            {
                return this.ContactClosureInputSensorConnection.ContactClosureInputNormalState;
            }
            // Written by property name through DomainObjectBase.SetProperty; the trigger names are
            // refreshed after the write, so they see the new state.
            set
            {
                (this.ContactClosureInputSensorConnection as DomainObjectBase).SetProperty("ContactClosureInputNormalState", value);
                // Have to make sure previously set valued in Trigger.Name willl throwout. Eg: Scene - Open (Closed) becomes Scene - Open (Open) if Normal State is changed
                this.UpdateTriggerNameForEachTrigger();
            }
        }

        public ContactClosureInputType ContactClosureInputType
        {
            get
            {
                return this.ContactClosureInputSensorConnection.ContactClosureInputType;
            }
            set
            {
                (this.ContactClosureInputSensorConnection as DomainObjectBase).SetProperty("ContactClosureInputType", value);
                // Have to make sure previously set valued in Trigger.Name willl throwout. Eg: Scene - Open (Closed) becomes Scene - Open (Open) if Normal State is changed
                this.UpdateTriggerNameForEachTrigger();
            }
        }


        public EngravingPositionModelViewCollection EngravingPositionModelViewCollection
        {
            get
            {
                // Stays null while there is no domain object, and FirstEngravingPositionModelView
                // then returns null because the null-conditional count check is false.
                if (null == this.engravingPositionModelViewCollection && this.ContactClosureInputSensorConnection != null)
                {
                    this.engravingPositionModelViewCollection = new EngravingPositionModelViewCollection(this.ContactClosureInputSensorConnection.ObservableEngravingPositions, this);
                }
                return this.engravingPositionModelViewCollection;
            }
        }

        public EngravingPositionModelView FirstEngravingPositionModelView
        {
            get
            {
                if (this.EngravingPositionModelViewCollection?.Count > 0)
                {
                    return this.EngravingPositionModelViewCollection[0];
                }
                return null;
            }
        }

        public string EngravingText
        {
            get
            {
                // With no engraving position, reads return an empty string and writes are dropped.
                // An unchanged value raises no notification.
                if (null != this.FirstEngravingPositionModelView)
                {
                    return this.FirstEngravingPositionModelView.Text;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (null != this.FirstEngravingPositionModelView && this.FirstEngravingPositionModelView.Text != value)
                {
                    this.FirstEngravingPositionModelView.Text = value;
                    OnPropertyChanged("EngravingText");
                }
            }
        }

        public Boolean IsDoorSensorAssigned
        {
            get
            {
                return this.ContactClosureInputSensorConnection.IsDoorSensorAssigned;
            }
        }

        public bool IsAnySensorAssigned
        {
            get
            {
                // True when the connection reports at least one assigned sensor of any kind, not
                // only a door sensor.
                return ContactClosureInputSensorConnection.GetAssignedSensors().Count > 0;
            }
        }

        public override void ClearPresetAssignments()
        {
            // Door sensor can not be overridden
            if (!this.IsDoorSensorAssigned)
            {
                base.ClearPresetAssignments();
            }
        }

        public void ResetNameToDefault()
        {
            // Overwrites any custom name with the current default from
            // GetDefaultNameForCCIConnection.
            this.Name = this.GetDefaultNameForCCIConnection();
        }

        internal string GetDefaultNameForCCIConnection()
        {
            string name;
            // Programmable inputs use the localized CCTITLE string plus the plain connection
            // number. Others use CCINPUT plus the number zero-padded to three digits in the
            // current culture, so connection 7 becomes 007 and 12 becomes 012.
            if (this.IsProgrammable)
            {
                name = $"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCTITLE)} {this.SensorConnectionNumber}";
            }
            else
            {
                name = $"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCINPUT)} {this.SensorConnectionNumber.ToString(new string('0', 3), I18NManager.CurrentCulture)}";
            }
            return name;
        }

        public bool HasCustomName()
        {
            bool result = true;
            // Ordinal, case-sensitive comparison against a freshly computed default. The result
            // can therefore change when IsProgrammable or SensorConnectionNumber changes, even
            // though Name did not.
            if (this.Name.Equals(this.GetDefaultNameForCCIConnection()))
            {
                result = false;
            }
            return result;
        }

        protected void FirstEngravingPositionModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Text changes are passed on; other property changes on the engraving position
            // are ignored.
            if (e.PropertyName == "Text")
            {
                ((DeviceModelViewBase)this.ParentModelView).OnPropertyChanged("ContactClosureButtonEngravings");
            }
        }

        private void UpdateTriggerNameForEachTrigger()
        {
            // If there is no programming model, or the model is anything other than the advanced
            // conditional one, trigger names are left untouched.
            if (this.ProgrammingModelView == null)
            {
                return;
            }

            if(this.ProgrammingModelView is AdvancedConditionalProgrammingModelView advancedConditionalProgrammingModelView)
            {
                advancedConditionalProgrammingModelView.UpdateTriggersName();
            }
        }

        public override void PasteProgrammableItemIn(ProgrammableItemModelViewBase targetProgrammableItem)
        {
            this.ContactClosureInputSensorConnection.PasteObjectIn(targetProgrammableItem.DomainObject);
        }

        public override void SetProgrammingModel(ProgrammingModelType type)
        {
            // CCI as Door sensor does not support simple programming as it is non programmable.
            if (this.IsDoorSensorAssigned)
            {
                return;
            }
            base.SetProgrammingModel(type);
        }
    }

}
