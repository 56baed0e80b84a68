/*
 * Measures readings for switched daylighting on a background worker. It waits for the lamps before
 * taking lights-on readings, then turns gain groups off one at a time and stores each group's on
 * and off photosensor readings, averaged over two sensors when a second one exists. Unlike the
 * lights-off step, it computes no gain and writes no feedback to the sensor connections. Only the
 * final lights-off readings are stored on the page. Next is enabled once every populated group has
 * a nonzero lights-off work-plane level.
 */
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class SwitchedDaylightingMeasurementViewModel : GatherMeasurementsViewModel
    {
        /// <summary>
        /// WaitOne takes milliseconds, so 30000 is a 30-second wait.
        /// </summary>
        private const int TimeToWaitBeforeLampsHeatsUp = 30000;

        protected override void GatherMeasurements(DoWorkEventArgs e)
        {
            this.CurrentProgressBarStep += 1;

            // Returns early if the shared event is signalled; the result is ignored, so the
            // reading follows either way.
            GatherMeasurementsViewModel.sensorReadingEvent.WaitOne(TimeToWaitBeforeLampsHeatsUp);

            this.POnForPrimarySensor = this.GetSensorReading(this.SelectedDaylightingRegion.Sensor1);

            // A cancellation sets e.Cancel and returns before any later reading or write.
            if (this.IsCancellationPending)
            {
                e.Cancel = true;
                return;
            }

            this.POnForSecondarySensor = this.GetSensorReading(this.SelectedDaylightingRegion.Sensor2);

            if (this.IsCancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // Nothing is measured or stored unless the primary sensor returned a lights-on value.
            if (this.POnForPrimarySensor.HasValue)
            {
                int lightsOnReadingSensor1 = this.POnForPrimarySensor.Value;
                int lightsOnReadingSensor2 = 0;
                if (this.SelectedDaylightingRegion.Sensor2 != null && this.POnForSecondarySensor.HasValue)
                {
                    lightsOnReadingSensor2 = this.POnForSecondarySensor.Value;
                }

                int pOffForPrimarySensor = 0;
                int pOffForSecondarySensor = 0;

                // Only groups with at least one assigned daylightable load are turned off; lights
                // stay off cumulatively across groups.
                foreach (GainGroupModelView gainGroup in this.SelectedDaylightingRegion.GainGroupModelViewCollection.Where(gg => gg.AssignedDaylightableModelViewCollection.Count > 0))
                {
                    if (IsCancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    GatherMeasurementsViewModel.SendLightsToOffAllLoadsInGainGroup(gainGroup);

                    // Read after this group's loads are off; the following line may retake the
                    // reading when it differs too much from the on reading.
                    pOffForPrimarySensor = (int)this.GetSensorReading(this.SelectedDaylightingRegion.Sensor1).Value;

                    //Perform a second reading in case the sensor reading variation exceed the acceptable threshold.
                    pOffForPrimarySensor = CheckAndCorrectSensorReadingVariation(lightsOnReadingSensor1, pOffForPrimarySensor);

                    // The secondary off reading is taken only when the second sensor exists and
                    // gave a lights-on value.
                    if (this.SelectedDaylightingRegion.Sensor2 != null)
                    {
                        if (this.POnForSecondarySensor.HasValue)
                        {
                            pOffForSecondarySensor = (int)this.GetSensorReading(this.SelectedDaylightingRegion.Sensor2).Value;
                            pOffForSecondarySensor = CheckAndCorrectSensorReadingVariation(lightsOnReadingSensor2, pOffForSecondarySensor);
                        }
                    }

                    // The primary readings are stored first and then replaced by the integer mean
                    // of both sensors when a second sensor exists; for example 400 and 360 give
                    // 380.
                    gainGroup.PhotoSensorReadingOn = lightsOnReadingSensor1;
                    gainGroup.PhotoSensorReadingOff = pOffForPrimarySensor;

                    if (this.SelectedDaylightingRegion.Sensor2 != null)
                    {
                        gainGroup.PhotoSensorReadingOn = (lightsOnReadingSensor1 + lightsOnReadingSensor2) / 2;
                        gainGroup.PhotoSensorReadingOff = (pOffForPrimarySensor + pOffForSecondarySensor) / 2;
                    }

                    // This group's off readings become the next group's on readings, so each pair
                    // reflects turning off one group.
                    lightsOnReadingSensor1 = pOffForPrimarySensor;
                    lightsOnReadingSensor2 = pOffForSecondarySensor;

                    this.CurrentProgressBarStep += 1;
                }

                if (this.IsCancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // The values stored are the readings taken with every measured group off.
                this.POffForPrimarySensor = pOffForPrimarySensor;
                if (this.SelectedDaylightingRegion.Sensor2 != null)
                {
                    this.POffForSecondarySensor = pOffForSecondarySensor;
                }
            }
        }

        public override void OnGainGroupPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
            if (eventArgument.Value.PropertyName == "WorkPlaneLightLevelOff")
            {
                // Next stays disabled while any populated group has a zero lights-off level; no
                // full-on warning is shown here.
                this.CanMoveNext = !this.SelectedDaylightingRegion.GainGroupModelViewCollection.Any(gainGroup => (gainGroup.AssignedDaylightableModelViewCollection.Count > 0) && (gainGroup.WorkPlaneLightLevelOff == 0));
            }
        }
    }
}
