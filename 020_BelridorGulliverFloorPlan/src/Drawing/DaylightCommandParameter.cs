/*
 * Holds the inputs of a daylight or relay group add/remove command: the selected shapes, the
 * connection shapes tied to the device, the daylight row and the action to take. It stands alone,
 * with no handler type or canvas. Each value is set once in the constructor and read through
 * properties with private setters.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;

    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to add/remove Daylight/Relay group.
    /// </summary>
    public class DaylightCommandParameter
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="DaylightCommandParameter"/> class.
        /// </summary>
        /// <param name="selectedShapes">
        /// The Selected shape/shapes which will be performed the actions.
        /// </param>
        /// <param name="connectionShapes">
        /// The Connection Shape which are connected to Device.
        /// </param>
        /// <param name="daylightRow">
        /// The daylight row.
        /// </param>
        /// <param name="daylightAction">
        /// The daylight action.
        /// </param>
        public DaylightCommandParameter(
            IEnumerable<IDrawableShape> selectedShapes,
            IEnumerable<ConnectionShape> connectionShapes,
            DaylightRow daylightRow,
            DaylightActions daylightAction)
        {
            // Both sequences are stored as given, without being enumerated or copied. A deferred
            // LINQ query passed in is therefore evaluated again each time a handler enumerates it.
            // Null is not rejected here.
            this.SelectedShapes = selectedShapes;
            this.DaylightRow = daylightRow;
            this.DaylightAction = daylightAction;
            // Because the connection shapes are assigned last, nothing in the constructor depends
            // on the order of these four assignments.
            this.ConnectionShapes = connectionShapes;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets Selected Shapes.
        /// </summary>
        public IEnumerable<IDrawableShape> SelectedShapes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets Row For Daylight.
        /// </summary>
        public DaylightRow DaylightRow
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets Connected Connection Shapes.
        /// </summary>
        public IEnumerable<ConnectionShape> ConnectionShapes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets Daylight Action.
        /// </summary>
        public DaylightActions DaylightAction
        {
            get;
            private set;
        }

        #endregion
    }
}
