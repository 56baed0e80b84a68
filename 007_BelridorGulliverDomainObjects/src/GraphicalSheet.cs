/*
 * Declares the per-area sheet state: separate typed lists for each kind of child drawing element,
 * a lazily resolved floor plan image reference keyed by a uint and an ObjectType, a two-way
 * association to an Area, the active page size, a nullable cached count, the activation state, and
 * the hidden flag. A null count means no value has been stored yet.
 */
#region Using directives
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Windows;
using Belridor.Gulliver.Infrastructure;

#endregion Using directives

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class manages layout information for a particular area. A sheet can have
    /// graphical objects as a child.
    /// </summary>
    public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
    {
        #region Private Members

        // Used to store child graphical objects.
        GraphicalDomainObjectList childGraphicalObjects;

        // Used to store child graphical lines.
        GraphicalLineList childGraphicalLines;

        // Used to store child graphical perimeters.
        GraphicalPerimeterList childGraphicalPerimeters;

        // Used to store Child Graphical Clouds
        GraphicalCloudList childGraphicalClouds;

        // Used to store child floor plan images.
        FloorPlanImageList childFloorPlanImages;
        // Used to lazly load the DrawingData attribute
        private ReferenceLazyLoad<uint, ObjectType, FloorPlanImage> drawingData;

        // Used to store the reference of assigned warehouse.
        Association<Area, GraphicalSheet> assignedWarehouseRef;

        /// <summary>
        /// Active page size
        /// </summary>
        System.Windows.Size size;

        /// <summary>
        /// Area without graphical object count.
        /// </summary>
        int? areaWithoutGraphicalObjectCount = null;

        /// <summary>
        /// Keeps the activation state property's name as a single constant string, so that every
        /// place using the name shares one spelling.
        /// </summary>
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";
        /// <summary>
        /// Backs the activation state required by IObjectActivationState. It has no initializer, so
        /// it starts at its type's default value.
        /// </summary>
        Belridor.Gulliver.Infrastructure.ObjectActivationState objectActivationState;
        #endregion Private Members

        // This variable is used to check whether the floor plan is Hidden or visible
        private bool isFloorHidden = false;

        /// <summary>
        /// Default page size
        /// </summary>
        public static readonly System.Windows.Size D_PAGE_SIZE;
    }
}
