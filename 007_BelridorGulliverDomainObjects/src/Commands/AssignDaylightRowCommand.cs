/*
 * Assigns a daylight row number to one daylightable item or to a collection of them, for a sensor
 * within an area that is the command target. Each constructor fills either the single item or the
 * collection, never both. ExecuteDo calls the matching overload of the area's internal daylight
 * row assignment, depending on which of the two was set. The properties expose the stored inputs,
 * and undo always throws NotImplementedException.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command assigns a daylight assignment.
    /// </summary>
    public class AssignDaylightRowCommand : CommandBase
    {
        private Sensor sensor;
        /// <summary>
        /// Set only by the collection constructor; stays null when the single-item constructor is
        /// used.
        /// </summary>
        private IEnumerable<IDaylightable> daylightables;
        /// <summary>
        /// Set only by the single-item constructor; a non-null value here is what sends ExecuteDo
        /// to the single-item overload.
        /// </summary>
        private IDaylightable singleDaylightable;
        /// <summary>
        /// Unsigned, so a negative row number cannot be passed in.
        /// </summary>
        private uint daylightRowNumber;

        private const string CommandDefaultName = "AssignDaylightRowCommand";

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignDaylightRowCommand"/> class.
        /// </summary>
        /// <param name="targetArea">The area.</param>
        /// <param name="sensor">The sensor.</param>
        /// <param name="daylightable">The daylightable.</param>
        /// <param name="daylightRowNumber">The daylight row number.</param>
        internal AssignDaylightRowCommand(Area targetArea, Sensor sensor, IDaylightable daylightable, uint daylightRowNumber) : base(targetArea)
        {
            this.sensor = sensor;
            this.singleDaylightable = daylightable;
            this.daylightRowNumber = daylightRowNumber;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignDaylightRowCommand"/> class.
        /// </summary>
        /// <param name="targetArea">The area.</param>
        /// <param name="sensor">The sensor.</param>
        /// <param name="daylightables">List of daylightables.</param>
        /// <param name="daylightRowNumber">The daylight row number.</param>
        internal AssignDaylightRowCommand(Area targetArea, Sensor sensor, IEnumerable<IDaylightable> daylightables, uint daylightRowNumber) : base(targetArea)
        {
            this.sensor = sensor;
            this.daylightables = daylightables;
            this.daylightRowNumber = daylightRowNumber;
        }

        /// <summary>
        /// Executes the do.
        /// </summary>
        protected override void ExecuteDo()
        {
            // If the single-item constructor was given null, execution falls through to the
            // collection overload with a null collection.
            if (singleDaylightable is not null)
            {
                this.TargetArea.AssignDaylightRowInternal(this.sensor, this.singleDaylightable, this.daylightRowNumber);
            }
            else
            {
                this.TargetArea.AssignDaylightRowInternal(this.sensor, this.daylightables, this.daylightRowNumber);
            }
        }

        /// <summary>
        /// Returns the name of the Command
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            return CommandDefaultName;
        }

        /// <summary>
        /// Dummy implementation of UndoDo method
        /// </summary>
        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets the target area.
        /// </summary>
        public Area TargetArea
        {
            get
            {
                // The cast always succeeds for commands built through either constructor, since
                // both pass an area to the base.
                return ((Area)Target);
            }
        }

        /// <summary>
        /// Gets the single daylightable object that is assigned a row.
        /// </summary>
        public IDaylightable DaylightableObject
        {
            get
            {
                // Null when the collection constructor was used.
                return this.singleDaylightable;
            }
        }

        /// <summary>
        /// Gets the sensor.
        /// </summary>
        public Sensor Sensor
        {
            get
            {
                return this.sensor;
            }
        }

        /// <summary>
        /// Gets the daylightables.
        /// </summary>
        public IEnumerable<IDaylightable> DaylightableObjects
        {
            get
            {
                // Null when the single-item constructor was used.
                return this.daylightables;
            }
        }
    }
}
