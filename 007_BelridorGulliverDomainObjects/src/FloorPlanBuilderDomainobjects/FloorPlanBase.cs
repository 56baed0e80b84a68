/*
 * Provides the shared state and tree contract for floor-plan design objects such as the project
 * and its hierarchy nodes: page size, background image placement, zoom, measurement, page type,
 * audit statuses and a per-page fixture status list. The full constructor takes an ID from
 * FloorPlanIdFetcher, links the object to its parent through a lazy reference and adds it to the
 * cache. The parameterless constructor sets only defaults. Image paths are built from the root
 * project's name, which is found by walking up the parents. Subclasses supply child handling,
 * cloning, XML loading and hierarchy duplication.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    /// <summary>
    /// Abstract class for the all the floor plan domain class. This class is derived from Domain Object.
    /// This class contains all the base methods and features that different design classes like HierarchyNode, FloorPlanProject contain.
    /// </summary>
    public abstract class FloorPlanBase : ProjectDomainObjectBase, ICloneable
    {
        /// <summary>
        /// Created with the object; DeepCopy gives the same instance to the copy.
        /// </summary>
        private FixtureStatusList fixtureStatusList = new();

        #region Variables

        protected bool isImageAssociated;
        protected bool isBackgroundConfiguration;

        protected PageType nodePageType;
        protected uint associationId;

        /// <summary>
        /// Both audit statuses start as UnAudited in either constructor.
        /// </summary>
        private AuditStatus isValidPageAssociation;
        private AuditStatus isValidHotspotAssociation;

        /// <summary>
        /// Represents rectangle bound for Zoom
        /// </summary>
        private Rectangle zoomRectBounds;

        private int zoomValue;

        protected int shapeId;

        ///<summary>
        /// Represents the height of the design page.
        ///</summary>
        protected double pageHeight;
        ///<summary>
        /// Represents the width of the design page.
        ///</summary>
        protected double pageWidth;

        //<summary>
        //Width of the (Background) image on the page
        //</summary>
        protected int imageWidth;

        //<summary>
        //Height of the (Background) image on the page
        //</summary>
        protected int imageHeight;

        //<summary>
        //Left co-ordinate of the (Background) image on the page
        //</summary>
        protected int imageLeft;

        //<summary>
        //Top co-ordinate of the (Background) image on the page
        //</summary>
        protected int imageTop;

        //<summary>
        //Unscaled measurement value
        //</summary>
        protected float measurementLength;
        //<summary>
        //Measurement Units
        //</summary>
        protected Units measurementUnits;
        #endregion Variables

        /// <summary>
        /// Sets the page type to Organizational and both audit statuses to UnAudited, and leaves
        /// the Id, name, parent and cache untouched.
        /// </summary>
        protected FloorPlanBase()
        {
            NodePageType = PageType.Organizational;
            IsValidHotspotAssociation = AuditStatus.UnAudited;
            isValidPageAssociation = AuditStatus.UnAudited;
        }
        /// <summary>
        /// The object is added to the cache only at the end, after its ID, type, name and parent
        /// have been set; page height and width and the association and shape IDs start at 0.
        /// </summary>
        protected FloorPlanBase(ObjectType objectType, string name, DomainObjectBase parent)
        {
            Id = FloorPlanIdFetcher.getNextId();
            NodePageType = PageType.Organizational;
            associationId = 0;
            shapeId = 0;

            ObjectType = objectType;
            Name = name;
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parent));
            pageHeight = 0;
            pageWidth = 0;

            IsValidHotspotAssociation = AuditStatus.UnAudited;
            isValidPageAssociation = AuditStatus.UnAudited;

            Cache.GetCache().Add(this);
        }
        #region Properties

        public int ImageWidth
        {
            get { return imageWidth; }
            protected set { imageWidth = value; }
        }
        public int ImageHeight
        {
            get { return imageHeight; }
            protected set { imageHeight = value; }
        }
        public int ImageLeft
        {
            get { return imageLeft; }
            protected set { imageLeft = value; }
        }
        public int ImageTop
        {
            get { return imageTop; }
            protected set { imageTop = value; }
        }
        public float MeasurementLength
        {
            get { return measurementLength; }
            protected set { measurementLength = value; }
        }
        public Units MeasurementUnits
        {
            get { return measurementUnits; }
            protected set { measurementUnits = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers such as FixtureStatusList.SetDirtyBit
        /// change this page's fixture state directly.
        /// </summary>
        public FixtureStatusList FixutreStatusList
        {
            get { return fixtureStatusList; }
        }
        /// <summary>
        /// Worked out on every read from the project name and Id, so it follows a renamed project.
        /// </summary>
        public string ImagePath
        {
            get
            {
                return GetImagePath();
            }
        }
        public bool IsImageAssociated
        {
            get { return isImageAssociated; }
            protected set { isImageAssociated = value; }
        }
        public PageType NodePageType
        {
            get { return nodePageType; }
            protected set { nodePageType = value; }
        }
        public uint AssociationId
        {
            get { return associationId; }
            protected set { associationId = value; }
        }

        public Rectangle ZoomRectBounds
        {
            get { return zoomRectBounds; }
            protected set { zoomRectBounds = value; }
        }

        public int ZoomValue
        {
            get { return zoomValue; }
            protected set { zoomValue = value; }
        }
        public int ShapeId
        {
            get { return shapeId; }
            protected set { shapeId = value; }
        }

        public bool IsBackgroundConfigurationMode
        {
            get { return isBackgroundConfiguration; }
            protected set { isBackgroundConfiguration = value; }
        }

        public double PageHeight
        {
            get { return pageHeight; }
            protected set { pageHeight = value; }
        }

        public double PageWidth
        {
            get { return pageWidth; }
            protected set { pageWidth = value; }
        }
        /// <summary>
        /// Enum to check the Audit status of a design page.
        /// The Auditing can be as below:
        /// Valid             -   If design page association is OK  
        /// InValid           -   If any of the references to page is invalid
        /// PageNotAssociated -   If a design page not associated with any domain object
        /// UnAudited         -   The auditing is not done
        /// </summary>
        public AuditStatus IsValidPageAssociation
        {
            get { return isValidPageAssociation; }
            protected set { isValidPageAssociation = value; }
        }

        /// <summary>
        /// Enum to check the Audit status of a hotspot which is on design page and associated 
        /// to any of the layouts. The Auditing can be:
        /// Valid - If Hotspot association is OK
        /// InValid - If any of the references to Hotspot is invalid
        /// UnAudited - The auditing is not done
        /// </summary>
        public AuditStatus IsValidHotspotAssociation
        {
            get { return isValidHotspotAssociation; }
            protected set { isValidHotspotAssociation = value; }
        }
        #endregion Properties

        /// <summary>
        /// Left empty because floor-plan objects are loaded through the FloorPlanDataReader
        /// overload instead.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader) { }

        public override void CompileProcessorsToTransferTo() { }

        /// <summary>
        /// Joins BasePath exactly as stored, the trimmed project name, the Images folder and the
        /// trimmed Id. For project "Office " with Id 12 this gives BasePath + "Office\Images\12".
        /// The object must sit under a FloorPlanProject, because a null project name would make
        /// Trim throw.
        /// </summary>
        private string GetImagePath()
        {
            return FloorPlanProject.BasePath +
                GetProjectName().Trim() +
                 "\\Images\\" + Id.ToString().Trim();
        }

        /// <summary>
        /// Get the name of the opened project.
        /// </summary>
        /// <returns>Returns the name of an opened project, that is root project name.</returns>
        public string GetProjectName()
        {
            if (this is FloorPlanProject)
                return Name;
            else
            {
                FloorPlanBase parentObj = (FloorPlanBase)BelridorParent;
                while (parentObj != null && (!(parentObj is FloorPlanProject)))
                {
                    parentObj = (FloorPlanBase)parentObj.BelridorParent;
                }

                if (parentObj is FloorPlanProject)
                    return parentObj.Name;
            }

            return null;
        }

        /// <summary>
        /// Copies page size, image placement, zoom, measurement, page type, association and shape
        /// IDs, and audit statuses onto hNode, writing fields directly or through the protected
        /// setters. Id, name and parent are not copied. The fixture status list is shared by
        /// reference, so counts and flags changed on either object show on both.
        /// </summary>
        public virtual void DeepCopy(HierarchyNode hNode)
        {
            hNode.fixtureStatusList = fixtureStatusList;

            hNode.isImageAssociated = isImageAssociated;
            hNode.isBackgroundConfiguration = isBackgroundConfiguration;
            hNode.nodePageType = nodePageType;
            hNode.associationId = associationId;

            hNode.IsValidPageAssociation = IsValidPageAssociation;
            hNode.IsValidHotspotAssociation = IsValidHotspotAssociation;

            hNode.zoomRectBounds = zoomRectBounds;
            hNode.ZoomValue = ZoomValue;
            hNode.shapeId = shapeId;
            hNode.PageHeight = PageHeight;
            hNode.pageWidth = pageWidth;

            hNode.imageWidth = imageWidth;
            hNode.imageHeight = imageHeight;

            hNode.ImageLeft = ImageLeft;
            hNode.ImageTop = ImageTop;
            hNode.measurementLength = measurementLength;
            hNode.measurementUnits = measurementUnits;
        }

        #region Abstract Methods

        /// <summary>
        /// Subclasses implement descendant removal, property writing, XML loading, Clone for
        /// ICloneable, child lookup and hierarchy duplication.
        /// </summary>
        protected abstract override void DeleteDescendants();
        internal abstract override void WriteProperties(IWriter writer);
        /// <summary>
        /// FloorPlanDataReader.Read calls this after pointing its current element at this object's
        /// XML element; implementations read their values through the reader's Read*PropertyValue
        /// methods.
        /// </summary>
        internal abstract void InitializeFromDatabase(FloorPlanDataReader reader);
        public abstract bool IsDescendantOf(FloorPlanBase parent);
        public abstract object Clone();
        public abstract int GetChildIndex(FloorPlanBase child);
        /// <summary>
        /// Fills saveList with children of the given type; FixtureStatusList.SetDirtyBit relies on
        /// this to reach every HierarchyNode of a project.
        /// </summary>
        public abstract void GetChildrenByObjectType(List<FloorPlanBase> saveList, ObjectType objType);
        public abstract void GetChildrenByObjectType(List<FloorPlanBase> saveList,
            ObjectType objType, bool AreAllAreasAvailable, Dictionary<Area, UserAreaAssociation> userAreaAssociationDictionary);
        /// <summary>
        /// Takes parent by ref, so an implementation can replace the caller's reference.
        /// </summary>
        public abstract void GenerateDuplicateProjectHierarchy(ref FloorPlanBase parent);

        #endregion Abstract Methods
        #region Internal Methods
        public abstract override object SetPropertyInternal(string propertyName, object propertyValue);
        internal abstract void RemoveChild(FloorPlanBase child);
        #endregion Internal Methods
    }
}
