/*
 * Adds time clock verification settings, tied to a daylight sensor, to an Area. The constructor
 * stores the sensor. ExecuteDo has the target Area create the settings and keeps the result.
 * AssociatedSensor and ParentArea expose the inputs.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewTimeClockVerificationSettingsCommand : CommandBase
    {
        internal Sensor AssociatedSensor
        {
            get { return this.associatedSensor; }
        }

        internal Area ParentArea
        {
            get
            {
                // Uses as, so this gives null instead of throwing when the target is not an Area.
                return Target as Area;
            }


        }

        Sensor associatedSensor;
        TimeClockVerificationSettings childTimeClockVerificationSettings;
        const string DefaultCommandName = "AddNewTimeClockVerificationSettingsCommand";
        internal AddNewTimeClockVerificationSettingsCommand(Area parentArea, Sensor daylightSensor)
            : base(parentArea)
        {
            this.associatedSensor = daylightSensor;
        }

        protected override void ExecuteDo()
        {
            // The cast here is direct, so a non-Area target throws InvalidCastException.
            childTimeClockVerificationSettings = ((Area)Target).AddNewTimeClockVerificationSettingsInternal(associatedSensor);
        }

        protected override void UndoDo()
        {

        }

        protected override string GetName()
        {
            return DefaultCommandName;
        }
    }
}
