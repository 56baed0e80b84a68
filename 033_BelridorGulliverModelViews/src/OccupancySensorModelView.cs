/*
 * Exposes an occupancy sensor to the UI: its area-occupancy flag, the occupancy group it is
 * assigned to, whether that group has real press or release programming, and which programming
 * types the sensor's type allows. A SensorOccupancySettings helper is built lazily on first read,
 * loaded from the group's values and then subscribed to the group's changes. When the domain
 * object's ModelInfo changes, the helper is reloaded. HasOccupancyProgrammingChanged lets callers
 * refresh the programming flag here and on the area together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews
{
    public class OccupancySensorModelView : SensorModelView
    {
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            // A ModelInfo change reloads the group values. Reading SensorOccupancySettings here
            // also builds the helper if no earlier read has done so.
            if (e.PropertyName == "ModelInfo")
            {
                SensorOccupancySettings.UpdateSettingsWithOccupancyGroupValues();
            }
        }

        internal OccupancySensor OccupancySensor
        {
            get { return (OccupancySensor)DomainObject; }
        }

        public bool DoesnotParticipateInAreaOccupancy
        {
            get { return OccupancySensor.DoesnotParticipateInAreaOccupancy; }
        }

        public bool HasOccupancyProgramming
        {
            // True only when a group is assigned and it has programming other than unaffected on
            // the press preset or the release preset. No group gives false.
            get { return OccupancyGroupModelView != null && (OccupancyGroupModelView.HasProgrammingOtherThanUnaffected(PresetType.PressPreset) || OccupancyGroupModelView.HasProgrammingOtherThanUnaffected(PresetType.ReleasePreset)); }
        }

        /// <summary>
        /// Gets the Occupancy Group ModelView for the assigned Occupancy Sensor
        /// </summary>
        public OccupancyGroupModelView OccupancyGroupModelView
        {
            get
            {
                // Null when no group is assigned; otherwise the group's view is fetched from
                // ModelViewCache on every read.
                return OccupancySensor.OccupancyGroupAssignedTo != null ? ModelViewCache.GetModelView<OccupancyGroupModelView>(OccupancySensor.OccupancyGroupAssignedTo) : null;
            }
        }

        private SensorOccupancySettings sensorOccupancySettings;

        public SensorOccupancySettings SensorOccupancySettings
        {
            get        {

                // Created once. Values are loaded from the group before the subscription is made,
                // so the helper starts in step with the group and then follows later group
                // changes.
                if (sensorOccupancySettings == null)
                {
                    sensorOccupancySettings = new SensorOccupancySettings(this);
                    sensorOccupancySettings.UpdateSettingsWithOccupancyGroupValues();
                    sensorOccupancySettings.SubscribeFromOccupancyGroupPropertyChanged();
                }

                return sensorOccupancySettings;
            }
            
        }

        public IList<OccupancyProgrammingType> OccupancyProgrammingTypes
        {
            get
            {

                IList<OccupancyProgrammingType> occuProTypesList = new List<OccupancyProgrammingType>();

                // Occupancy sensors get every enum value and vacancy sensors get only Vacancy. Any
                // other sensor type yields an empty list. A new list is built on each read.
                if (SensorTypes.IsOccupancySensor())
                {
                    foreach (OccupancyProgrammingType programType in Enum.GetValues(typeof(OccupancyProgrammingType)))
                    {
                        occuProTypesList.Add(programType);
                    }
                }
                else if (SensorTypes.IsVacancySensor())
                {
                    occuProTypesList.Add(OccupancyProgrammingType.Vacancy);
                }

                return occuProTypesList;
            }
        }

        /// <summary>
        /// Raises HasOccupancyProgramming on this view and HasSensorProgrammed on the area view, so
        /// bindings on both re-read after the group's programming changes.
        /// </summary>
        public void HasOccupancyProgrammingChanged()
        {
            OnPropertyChanged("HasOccupancyProgramming");
            AreaModelView.NotifyPropertyChange("HasSensorProgrammed");
        }

    }
}
