/*
 * Collects what is needed to show the bind or connection point popup for a dragged shape: the
 * canvas, the shape, an error message and the end point where that message appears. Every value is
 * fixed at construction and exposed through properties with private setters.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// Encapsulates the parameters required to show pop up for bind Or connectionPoint Popup.
    /// </summary>
    public class ShowPopUpCommandParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPopUpCommandParameters"/> class.
        /// </summary>
        /// <param name="floorPlanCanvas">floorPlanCanvas that this command is performed on.</param>
        /// <param name="shape">It is the shape which is being dragged.</param>
        /// <param name="errorMessage">Error Message represent if we cannot bind device to that area.</param>
        /// <param name="errorMessageLocation">It represent where the error message should be shown.</param>
        public ShowPopUpCommandParameters(DrawingCanvas floorPlanCanvas, Shape<DomainObjects.IShapeData> shape, string errorMessage, EndPointType errorMessageLocation)
        {
            // The location only says where the message is shown. The message itself is stored
            // separately below.
            this.ErrorMessageLocation = errorMessageLocation;            
            this.FloorPlanCanvas = floorPlanCanvas;
            // The message is stored as given. Nothing here treats a null or empty message
            // specially.
            this.ErrorMessage = errorMessage;
            this.Shape = shape;
            // The same canvas argument is stored twice, in FloorPlanCanvas and in DrawingCanvas,
            // so both properties always return the same reference.
            this.DrawingCanvas = floorPlanCanvas;
        }

        /// <summary>
        /// Gets the floor plan canvas.
        /// </summary>
        public DrawingCanvas FloorPlanCanvas { get; private set; }

        /// <summary>
        /// Gets the Error message location.
        /// </summary>
        public EndPointType ErrorMessageLocation { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets the drawable shape.
        /// </summary>
        public Shape<Belridor.Gulliver.DomainObjects.IShapeData> Shape { get; private set; }

        /// <summary>
        /// Gets the drawing canvas.
        /// </summary>
        public DrawingCanvas DrawingCanvas { get; private set; }
    }
}
