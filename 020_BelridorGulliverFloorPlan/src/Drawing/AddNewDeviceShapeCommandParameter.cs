/*
 * Extends the add-shape parameter for devices by reading the shared
 * SameCircuitLoadsStampingHandler singleton once, at construction, and keeping its fixture shape
 * so a handler can continue same-circuit load stamping from it. The shorter constructor passes a
 * null parent and chains to the main one, so both paths run the singleton check. Because the value
 * is captured when the object is built, later changes to the singleton's FixtureShapeToAppend do
 * not reach an existing parameter.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to add new device handler.
    /// </summary>
    public class AddNewDeviceShapeCommandParameter : AddNewShapeCommandParameter
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewDeviceShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="handlerType">HandlerType identifier of the command sending this.</param>
        /// <param name="newShape">The NEW shape that has to be added to the parent.</param>
        /// <param name="parentShape">The parent shape in which new shape has to be added.</param>
        /// <param name="floorplanCanvas">floorPlanCanvas that this command is performed on.</param>
        public AddNewDeviceShapeCommandParameter(HandlerType handlerType, IDrawableShape newShape, IDrawableShape parentShape, DrawingCanvas floorplanCanvas)
            : base(handlerType, newShape, parentShape, floorplanCanvas)
        {
            // A shape is taken only when FixtureShapeToAppend is non-null and its
            // ParentGraphicalItem has type Fixture. The null test comes first, so the second test
            // never reads a member of a null shape. In every other case
            // ParentShapeForLoadContinuation stays null.
            if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null
                && Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                // The singleton is read again here, and the shape it returns is what the handler
                // sees through ParentShapeForLoadContinuation.
                ParentShapeForLoadContinuation = Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewDeviceShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="handlerType">HandlerType identifier of the command sending this.</param>
        /// <param name="newShape">The NEW shape that has to be added to the parent.</param>
        /// <param name="floorplanCanvas">floorPlanCanvas that this command is performed on.</param>
        public AddNewDeviceShapeCommandParameter(HandlerType handlerType, IDrawableShape newShape, DrawingCanvas floorplanCanvas)
            : this(handlerType, newShape, null, floorplanCanvas)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the ParentShape which will be required to continue loads stamping if its a fixture.
        /// </summary>
        public IDrawableShape ParentShapeForLoadContinuation { get; private set; }

        #endregion
    }
}
