/*
 * Model view for one daylighting gain group inside a DaylightingRegionModelView, where the order
 * of GainGroupModelViewCollection drives every gain check. Gain edits arrive through
 * NormalizedGain and are range-checked against the neighbouring groups. They are then written to
 * the domain object and to the runtime object, and turned into normalised values relative to the
 * region's master gain, which the first group in the collection sets. Photo-sensor readings and
 * the work-plane off level are held locally until UpdateGainGroupProperties copies them to the
 * domain object. Each runtime write blocks the calling thread for the configured command delay.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
	public class GainGroupModelView : DomainObjectModelViewBase, IParentModelViewType<DaylightingRegionModelView, DaylightingRegion>
	{
		/// <summary>
		/// Created on the first read of AssignedDaylightableModelViewCollection and reused after
		/// that.
		/// </summary>
		private DaylightableModelViewCollection daylightableModelViewCollection;
		/// <summary>
		/// This value and the next two live only in this model view until UpdateGainGroupProperties
		/// copies them to the GainGroup.
		/// </summary>
		private int photoSensorReadingOff;
		private int photoSensorReadingOn;
		private ushort workPlaneLightLevelOff;
		/// <summary>
		/// Held only here; UpdateGainGroupProperties does not copy it to the domain object.
		/// </summary>
		private ushort? lightLevel;

        internal DomainObjects.GainGroup GainGroup
        {
            get { return (DomainObjects.GainGroup)DomainObject; }
        }

		public int SortOrder
		{
			get { return GainGroup.SortOrder; }
		}

        public uint? Gain
        {
            get { return GainGroup.Gain; }
            // Writes go through SetProperty with the property name, so the domain object raises
            // its own change, which DomainObject_PropertyChanged relays.
            set { GainGroup.SetProperty("Gain", value); }
        }

        public GainGroupRuntimeDomainObject GainGroupRuntimeDomainObject
        {
            get { return GainGroup.RuntimeDomainObject as GainGroupRuntimeDomainObject; }
        }

        /// <summary>
        /// Relays changes between the two views of the gain: a new NormalizedValue is announced as
        /// a Gain change and a new Gain as a NormalizedGain change, so bindings on either one
        /// refresh.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "NormalizedValue":
                    OnPropertyChanged("Gain");
                    break;
                case "Gain":
                    OnPropertyChanged("NormalizedGain");
                    break;
            }
        }

        /// <summary>
        /// Reads the raw Gain. A write is checked by IsValidGrainGroupValue, which throws instead
        /// of returning false, and only then goes through ProcessGainValueChange.
        /// </summary>
        public uint? NormalizedGain
        {
            get { return Gain; }
            set
            {
                if (IsValidGrainGroupValue(value))
                {
                    ProcessGainValueChange(value);
                }
            }
        }

        public int PhotoSensorReadingOff
        {
            get { return photoSensorReadingOff; }
            set
            {
                if (value != photoSensorReadingOff)
                {
                    photoSensorReadingOff = value;
                    this.OnPropertyChanged("PhotoSensorReadingOff");
                }
            }
        }

        public int PhotoSensorReadingOn
        {
            get { return photoSensorReadingOn; }
            set
            {
                if (value != photoSensorReadingOn)
                {
                    photoSensorReadingOn = value;
                    this.OnPropertyChanged("PhotoSensorReadingOn");
                }
            }
        }

        public ObservableCollection<IDaylightableModelView> AssignedDaylightableModelViewCollection
        {
            get
            {
                if (daylightableModelViewCollection == null)
                {
                    daylightableModelViewCollection = new DaylightableModelViewCollection(GainGroup.ObservableAssignedDaylightables, this);
                }
                return daylightableModelViewCollection;
            }
        }

        public ushort? LightLevel
        {
            get { return lightLevel; }
            set
            {
                if (lightLevel != value)
                {
                    lightLevel = value;
                    OnPropertyChanged("LightLevel");
                }
            }
        }

        /// <summary>
        /// Reading this creates the daylightable collection if it does not exist yet.
        /// </summary>
        public bool IsEmpty
        {
            get { return AssignedDaylightableModelViewCollection.Count == 0; }
        }

        public ushort WorkPlaneLightLevelOff
        {
            get { return workPlaneLightLevelOff; }
            set
            {
                // Only the last group in collection order that has at least one assigned
                // daylightable is limited. When the region's LOn is above zero the value must be
                // below it: with LOn 500, a value of 500 throws PreValidationException and leaves
                // the field unchanged, while 499 is stored. Other groups accept any value. The
                // notification is raised even when the value is unchanged.
                DaylightingRegionModelView parent = (DaylightingRegionModelView)ParentModelView;
                /* Check that the last GainGroup containing ballasts has a WPLLO which is smaller than the top of the range */
                if (parent.GainGroupModelViewCollection.Any(gainGroup => gainGroup.AssignedDaylightableModelViewCollection.Count > 0))
                {
                    GainGroupModelView lastGainGroupContainingSensors = parent.GainGroupModelViewCollection.Last(gainGroup => gainGroup.AssignedDaylightableModelViewCollection.Count > 0);
                    if (this.Equals(lastGainGroupContainingSensors))
                    {
                        if (parent.LOn > 0 && value >= parent.LOn)
                        {
                            throw new PreValidationException(I18NStringKey.ExceedsGreaterThanGainGroupOn, parent.LOn);
                        }
                    }
                }
                workPlaneLightLevelOff = value;
                OnPropertyChanged("WorkPlaneLightLevelOff");
            }
        }

		public void AssignDaylightable(IDaylightableModelView daylightableModelView)
		{
            GainGroup.AssignDaylightable(daylightableModelView.Daylightable);
		}

		public void UnassignDaylightable(IDaylightableModelView daylightableModelView)
		{
			GainGroup.UnassignDaylightable(daylightableModelView.Daylightable);
		}

        /// <summary>
        /// Bounds the new gain by its neighbours in region order. The group before this one gives
        /// the upper limit and the group after it gives the lower limit, with 255 and 1 at the
        /// ends. A neighbour without a gain sets that limit to the new value itself, so that side
        /// always passes. Example: neighbours 200 and 80 allow 80 through 200, and 210 throws with
        /// limits 80 and 200. A null value throws as out of range.
        /// </summary>
        private bool IsValidGrainGroupValue(uint? gainValue)
        {
            DaylightingRegionModelView regionModelView = this.ParentModelView as DaylightingRegionModelView;
            int currentGainGroupIndex = regionModelView.GainGroupModelViewCollection.IndexOf(this);
            uint? previousGainGroupValue = 1;
            uint? nextGainGroupValue = 255;

            if (currentGainGroupIndex > 0)
            {
                uint? adjacentGainGroupValue = regionModelView.GainGroupModelViewCollection[currentGainGroupIndex - 1].Gain;
                nextGainGroupValue = adjacentGainGroupValue ?? gainValue;
            }
            if (currentGainGroupIndex < (regionModelView.GainGroupModelViewCollection.Count - 1))
            {
                uint? adjacentGainGroupValue = regionModelView.GainGroupModelViewCollection[currentGainGroupIndex + 1].Gain;
                previousGainGroupValue = adjacentGainGroupValue ?? gainValue;
            }
            if (!gainValue.HasValue || gainValue > nextGainGroupValue || gainValue < previousGainGroupValue)
            {
                throw new BelridorException(I18NStringKey.GainValueOutOfRange, previousGainGroupValue, nextGainGroupValue);
            }
            return true;
        }

        /// <summary>
        /// Writes the gain to the domain and runtime objects, then recomputes normalised values as
        /// a rounded percentage of the master gain. It needs a non-null gain because gain.Value is
        /// read.
        /// </summary>
        public void ProcessGainValueChange(uint? gain)
        {
            DaylightingRegionModelView regionModelView = this.ParentModelView as DaylightingRegionModelView;
            int currentGainGroupIndex = regionModelView.GainGroupModelViewCollection.IndexOf(this);
            GainGroupModelView currentGainGroupModelView = regionModelView.GainGroupModelViewCollection[currentGainGroupIndex];
            SetGainGroupGain(currentGainGroupModelView, gain);
            SetGainGroupRuntimeGain(currentGainGroupModelView, gain.Value);
            // The first group defines the master gain. It stores the gain on the region, takes 100
            // itself and rescales every later group: a master of 200 and a group gain of 80 give
            // 100 / 200 * 80 = 40. A later group without a gain throws, after the earlier groups
            // have already been updated.
            if (currentGainGroupIndex == 0)
            {
                SetMasterGain(regionModelView, gain);
                currentGainGroupModelView.GainGroup.SetProperty("NormalizedValue", 100u);
                for (int index = 1; index < regionModelView.GainGroupModelViewCollection.Count; index++)
                {
                    GainGroupModelView gainGroupModelView = regionModelView.GainGroupModelViewCollection[index];
                    if (gainGroupModelView.Gain.HasValue)
                    {
                        uint normalizedValue = 0;
                        // A zero master gain cannot be divided by, so every group is given 100.
                        if (gain.Value == 0)
                        {
                            normalizedValue = 100;
                        }
                        else
                        {
                            // Math.Round on a decimal with no mode rounds halves to even, so 12.5
                            // becomes 12.
                            normalizedValue = Convert.ToUInt32(Math.Round(((decimal)(100) / gain.Value) * gainGroupModelView.Gain.Value, 0));
                        }

                        gainGroupModelView.GainGroup.SetProperty("NormalizedValue", normalizedValue);
                        // Reassigns the group's unchanged gain after its normalised value has been
                        // written.
                        SetGainGroupGain(gainGroupModelView, gainGroupModelView.Gain.Value);
                    }
                    else
                    {
                        throw new BelridorException(I18NStringKey.DBConstraintFailure);
                    }
                }      
                return;
            }

            // get master gain value from daylighting model
            uint denominatorGainValue = uint.MaxValue;
            // A later group needs the master gain that the first group stored. Without it the
            // change fails after the gain has already been written to the domain and runtime
            // objects.
            if (regionModelView.MasterGain.HasValue)
            {  
                denominatorGainValue = regionModelView.MasterGain.Value;
            }
            else
            {
                throw new BelridorException(I18NStringKey.MasterGainNotAvailable);
            }

            uint newNormalizedValue = 0;
            if (denominatorGainValue == 0)
            {
                newNormalizedValue = 100;
            }
            else
            {
                // For example, a master of 200 and a gain of 150 give 75. Only this group's
                // normalised value changes.
                newNormalizedValue = Convert.ToUInt32(Math.Round(((decimal)(100) / denominatorGainValue) * gain.Value, 0));
            }

            currentGainGroupModelView.GainGroup.SetProperty("NormalizedValue", newNormalizedValue); 
        }

        /// <summary>
        /// Updates the run time XPJ Off property for this gain group
        /// </summary>
        public void UpdateRuntimeXPJOff()
        {
            this.GainGroupRuntimeDomainObject.XPJOff = this.GainGroup.XPJOff;
            // Blocks the calling thread for the configured delay, so consecutive runtime writes
            // are spaced apart.
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
        }

        /// <summary>
        /// Updates the run time XPJ On property for this gain group
        /// </summary>
        public void UpdateRuntimeXPJOn()
        {
            this.GainGroupRuntimeDomainObject.XPJOn = this.GainGroup.XPJOn;
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
        }

        /// <summary>
        ///  Updates the gain value for this gain group
        /// </summary>
        public void UpdateRuntimeGain()
        {
            // Requires Gain to have a value; otherwise reading Value throws
            // InvalidOperationException.
            this.GainGroupRuntimeDomainObject.Gain = this.GainGroup.Gain.Value;
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
        }

        public void UpdateGainGroupProperties()
        {
            GainGroup.WorkPlaneLightLevelOff = WorkPlaneLightLevelOff;
            GainGroup.PhotoSensorReadingOff = PhotoSensorReadingOff;
            GainGroup.PhotoSensorReadingOn = PhotoSensorReadingOn;
        }

        /// <summary>
        /// Copies the local values to the domain object first, then pushes gain, XPJOff and XPJOn
        /// to the runtime object, with one configured delay after each of the three runtime writes.
        /// </summary>
        public void UpdateGainGroupValuesForSwitchedDaylighting()
        {
            UpdateGainGroupProperties();
            UpdateRuntimeGain();
            UpdateRuntimeXPJOff();
            UpdateRuntimeXPJOn();
        }

        private static void SetGainGroupGain(GainGroupModelView gainGroup, uint? gain)
        {
            gainGroup.Gain = gain;
        }
        /// <summary>
        /// Casts the runtime object directly, so a runtime object of another type gives
        /// InvalidCastException, whereas the GainGroupRuntimeDomainObject property would yield
        /// null.
        /// </summary>
        public static void SetGainGroupRuntimeGain(GainGroupModelView gainGroup, uint gain)
        {
            ((GainGroupRuntimeDomainObject)gainGroup.GainGroup.RuntimeDomainObject).Gain = gain;
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
        }

        private static void SetMasterGain(DaylightingRegionModelView region, uint? masterGain)
        {
            region.MasterGain = masterGain;
        }
    }
}
