/*
 * Carries what a connection-adding command needs on top of the handler type and canvas held by the
 * base class: the end point where an error message appears, whether the connection spans floors,
 * the handler mode, and an optional callback run before the bind device popup opens. Every value
 * is fixed by the constructor and exposed through properties with private setters, so a handler
 * can read them but never change them.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
	using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to add new device handler.
    /// </summary>
    public class AddNewConnectionShapeCommandParameter : ShapeActionCommandParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewConnectionShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="type">HandlerType identifier of the command sending this.</param>
        /// <param name="floorPlanCanvas">floorPlanCanvas that this command is performed on.</param>
        /// <param name="errorMessageLocation">It tell if the error message should be shown at end points.</param>
        /// <param name="isMultiFloor">It tells if this Connection Shape is multifloor Or not, we need to know this information while saving in the database.</param>
        /// <param name="connectionHandlerMode">One of the <see cref="ConnectionHandlerMode"/> values. Default value is <see cref="ConnectionHandlerMode.Connect"/>.</param>
        /// <param name="beforePopupOpens">Action that have to be executed before the bind device popup opens.</param>
        public AddNewConnectionShapeCommandParameter(HandlerType type, DrawingCanvas floorPlanCanvas, EndPointType errorMessageLocation, bool isMultiFloor, ConnectionHandlerMode connectionHandlerMode = ConnectionHandlerMode.Connect, System.Action beforePopupOpens = null)
            : base(type, floorPlanCanvas)
        {
            // The base constructor has already stored the handler type and canvas before these
            // assignments run, and each argument is kept exactly as given, with no checks.
            this.ErrorMessageLocation = errorMessageLocation;
            this.IsMultiFloor = isMultiFloor;
            // When the caller omits this argument, the default makes the mode Connect.
            this.ConnectionHandlerMode = connectionHandlerMode;
            // This may be null because the parameter defaults to null, and invoking a null
            // delegate throws, so any caller that runs it has to test it first.
            this.BeforePopupOpens = beforePopupOpens;
        }

        /// <summary>
        /// Gets a value indicating whether the connection shape is multifloor.
        /// </summary>
        public bool IsMultiFloor { get; private set; }

        /// <summary>
        /// Gets the end point at which the error message should be shown.
        /// </summary>
        public Shapes.EndPointType ErrorMessageLocation { get; private set; }

        /// <summary>
        /// Gets the connection handler mode.
        /// </summary>
        public ConnectionHandlerMode ConnectionHandlerMode { get; private set; }

        /// <summary>
        /// Gets an action that have to be executed before the bind device popup opens.
        /// </summary>
        public System.Action BeforePopupOpens
        {
            // The private setter means only the constructor assigns this callback.
            get;
            private set;
        }
    }
}
