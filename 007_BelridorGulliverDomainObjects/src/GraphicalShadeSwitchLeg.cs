/*
 * Represents a motorized-shade control leg drawn on a sheet, tied to a ShadeSwitchLeg whose first
 * assigned fixture supplies the shade fixture. Loading, caching and creation follow the same fetch
 * path as the other graphical devices, with parent and leg held as lazy references. Pasting either
 * reuses a leg already pasted, or pastes the leg and its zone into the target area and groups them
 * by shade type and fabric. The leg image is then placed relative to the composite shape's centre.
 * Property changes from the leg redraw the shape or are forwarded, and GetFabricPanelsPoints turns
 * window widths into panel positions using the floor's scale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalShadeSwitchLeg : GraphicalDomainObject<ShadeSwitchLeg, IShapeData>
    {

        #region Constructors

        private GraphicalShadeSwitchLeg()
            : base(GraphicalItemType.ShadeSwitchLeg)
        {
        }

        private GraphicalShadeSwitchLeg(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.ShadeSwitchLeg, name, shapeData, parentGraphicalitem)
        {
        }


        private GraphicalShadeSwitchLeg(string name, ShadeSwitchLeg switchLeg, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.ShadeSwitchLeg, switchLeg, name, parentGraphicalitem)
        {
            DrawingData = GetDefaultShapeData(switchLeg);
        }

        #endregion

        #region Properties

        /// <summary>
        /// First assigned fixture of the leg, or null when no leg is associated or when that
        /// fixture is not a ShadeFixture.
        /// </summary>
        public ShadeFixture AssociatedShadeFixture
        {
            get
            {
                ShadeFixture shadeFixture = null;
                if (AssociatedDomainObject != null)
                {
                    shadeFixture = AssociatedDomainObject.AssignedFixture[0] as ShadeFixture;
                }
                return shadeFixture;
            }
        }

        public bool IsOperatorSideEditable
        {
            get { return AssociatedDomainObject.IsOperatorSideEditable; }
        }

        public bool IsShadeDrawn
        {
            get { return AssociatedDomainObject.IsShadeDrawn; }
        }

        /// <summary>
        /// Reports Valid when no leg is associated, so an unbound graphic never shows as invalid.
        /// </summary>
        public ShadeValidationState ShadeValidationState
        {
            get 
            {
                return AssociatedDomainObject == null ? ShadeValidationState.Valid : AssociatedDomainObject.ShadeValidationState; 
            }
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Default shape comes from the leg's own shape provider; used by the constructor that
        /// takes a leg and by nothing that receives shape data.
        /// </summary>
        private IShapeData GetDefaultShapeData(ShadeSwitchLeg switchLeg)
        {
            var provider = new GraphicalShadeSwitchLegShapeDataProvider(switchLeg);

            return provider.GetDefaultShapeData();
        }

        private string GetAssociatedFixtureName(ShadeSwitchLeg switchLeg)
        {
            string name = switchLeg.AssignedFixtureNames.First();
            if (name.Equals(String.Empty))
            {
                name = this.name;
            }
            return name;
        }
        #endregion

        #region Static Methods

        internal static GraphicalShadeSwitchLeg Create(string name, ShadeSwitchLeg shadeSwithLeg, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalShadeSwitchLeg(name, shadeSwithLeg, parentGraphicalitem);
        }

        internal static GraphicalDomainObjectBase Create(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalShadeSwitchLeg(name, shapeData, parentGraphicalitem);
        }

        /// <summary>
        /// Reuses the reader that already holds the row, so a cache miss builds the object without
        /// a second query.
        /// </summary>
        internal static GraphicalShadeSwitchLeg CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);
        }

        public static GraphicalShadeSwitchLeg Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// A pending deletion returns null. Otherwise a cached instance is returned, or a row is
        /// read from the supplied reader or from a new sel_GraphicalObject query. A query with no
        /// row leaves obj null before ValidateAndReturn.
        /// </summary>
        private static GraphicalShadeSwitchLeg FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.GraphicalShadeSwitchLeg, id))
            {
                return null;
            }

            GraphicalShadeSwitchLeg obj = Cache.GetCache().Get(ObjectType.GraphicalShadeSwitchLeg, id) as GraphicalShadeSwitchLeg;

            if (obj == null)
            {
                if (reader == null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();

                        if (reader.Read())
                        {
                            obj = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    obj = FetchGraphicalDomainObject(reader);
                }
            }

            return ValidateAndReturn(obj);
        }

        /// <summary>
        /// Builds an empty object and lets InitializeFromDatabase fill and cache it.
        /// </summary>
        private static GraphicalShadeSwitchLeg FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            GraphicalShadeSwitchLeg sensor = new GraphicalShadeSwitchLeg();
            sensor.InitializeFromDatabase(reader);

            return sensor;
        }





        #endregion

        #region override methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while loading, and turn back on only after the object is cached.
            // Unlike the sensor loader, the stored drawing data is kept as it is.
            SuppressEvent = true;

            base.InitializeFromDatabase(reader);

            #region InitializeFromDatabase

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));

            // The leg reference is lazy: ShadeSwitchLeg.Fetch runs on first access, and property
            // changes of the leg are hooked through HookAssociatedDomainObjectPropertyChange.
            this.associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, ShadeSwitchLeg>(reader.GetNotNullUInt32("AssociatedDomainObjectId"), ShadeSwitchLeg.Fetch, this.HookAssociatedDomainObjectPropertyChange);
            isDefaultGraphicalObject = reader.GetBool("IsDefault");

            MarkOld();

            #endregion

            Cache.GetCache().Add(this);

            SuppressEvent = false;

        }

        /// <summary>
        /// Template fields are written only when the object is not deleted, after
        /// SetTemplateIDBasedOnParent has refreshed TemplateID from the current parent.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);

            if (!IsDeleted)
            {
                this.SetTemplateIDBasedOnParent();

                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            }
        }

        /// <summary>
        /// Needs the leg already pasted, since its copy is read from the clipboard cache; the new
        /// graphic gets a cloned copy of this drawing data and is recorded in that cache.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            var obj = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];
            var graphicalItem = (parent as GraphicalSheet).AddNewGraphicalObject(GraphicalItemType.ShadeSwitchLeg, obj.Name, obj, DrawingData.Clone() as IShapeData);
            ClipboardContext.Instance.Cache.Add(this, graphicalItem);
            return graphicalItem;
        }

        /// <summary>
        /// Paste with explicit drawing data; associatedDoParent must be an Area. If the leg has no
        /// clipboard entry yet, it is pasted there along with its zone. A new shade group, built
        /// from the leg's shade type and fabric, then takes the pasted zone. After that the cache
        /// holds the leg copy, which ConfigureClonedObject attaches to the new graphic.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
        {
            ShadeSwitchLeg switchLegClipboardObj = AssociatedDomainObject;

            if (!ClipboardContext.Instance.Cache.ContainsKey(switchLegClipboardObj))
            {
                switchLegClipboardObj.PasteIn(associatedDoParent, true);
                ShadeZone zone = switchLegClipboardObj.AssociatedZone.PasteIn(associatedDoParent, true) as ShadeZone;
                (associatedDoParent as Area).AddNewShadeGroupInternal(switchLegClipboardObj.ShadeType, switchLegClipboardObj.Fabric).AssignItemInternal(zone);
            }

            var switchLegObj = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];
            return ConfigureClonedObject(parent, drawingData, switchLegObj);
        }

        /// <summary>
        /// Keeps the leg image at the same offset from the leg centre as on the source graphic: the
        /// composite's own point is the centre and its first child is the image. For example,
        /// source centre (100,50) and image (90,40) give an offset of (10,10), so a pasted centre
        /// at (300,200) puts the image at (290,190). Nothing moves when there is no child or no
        /// clipboard entry whose copy is this leg.
        /// </summary>
        internal override void ConfigureGraphicalObjectOnPaste(IShapeData drawingData)
        {
            base.ConfigureGraphicalObjectOnPaste(drawingData);

            SinglePointData switchLegDrawingData = ((CompositeShapeData)drawingData).ChildShapeDatas.FirstOrDefault() as SinglePointData;

            var domainObject = ClipboardContext.Instance.Cache.FirstOrDefault(item => item.Value == AssociatedDomainObject).Key as ShadeSwitchLeg;

            if (switchLegDrawingData != null && domainObject != null)
            {
                var selectedDrawingData = (GraphicalShadeSwitchLeg)domainObject.DefaultAssignedGraphicalObject;
                Vector switchLegImageDeltaFromLegCenterDistance = ((SinglePointData)((CompositeShapeData)selectedDrawingData.DrawingData).ShapeData).Point - ((SinglePointData)((CompositeShapeData)selectedDrawingData.DrawingData).ChildShapeDatas[0]).Point;
                switchLegDrawingData.Point = ((SinglePointData)((CompositeShapeData)drawingData).ShapeData).Point - switchLegImageDeltaFromLegCenterDistance;
            }
        }

        /// <summary>
        /// Rebuilds the default shape from the current leg, discarding any layout the user made.
        /// </summary>
        public override void ResetGraphicalData()
        {
            var provider = new GraphicalShadeSwitchLegShapeDataProvider(this.AssociatedDomainObject);
            DrawingData = provider.GetDefaultShapeData();
        }

        /// <summary>
        /// Always a one-item list; the item is null when no shade fixture is associated.
        /// </summary>
        public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            return new List<ProjectDomainObjectBase>() { AssociatedShadeFixture };
        }

        /// <summary>
        /// A shade type change rebuilds the drawing data and its connections. Name, validation
        /// state and fabric changes are re-raised as this object's own property changes. The base
        /// handler then runs for every property.
        /// </summary>
        protected override void AssociatedDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ShadeType":
                    UpdateGraphicalData(true);
                    RecreateConnections();
                    break;
                case "DisplayName":
                case "ShadeValidationState":
                case "Fabric":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }

            base.AssociatedDomainObject_PropertyChanged(sender, e);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// For each assigned fixture, one count moves from the old sheet to the new sheet.
        /// User-defined fixtures keep their own leg count. Any other fixture counts toward the
        /// project's undefined-shade count.
        /// </summary>
        protected override void UpdateCountOnMove(ShadeSwitchLeg movedObject, GraphicalSheet oldSheet, GraphicalSheet parentSheet)
        {
            movedObject.AssignedFixture.ForEach(delegate (Fixture shadeFixture)
            {
                if (shadeFixture.IsUserDefined)
                {
                    ((ShadeFixture)shadeFixture).ShadeSwitchLegCountOnFloors.Move(oldSheet.Id, parentSheet.Id);
                }
                else
                {
                    Project.Fetch().UndefinedShadeCountOnFloors.Move(oldSheet.Id, parentSheet.Id);
                }
            });
        }

        /// <summary>
        /// Collects graphics reached through the link node of the leg's controller enclosure.
        /// Duplicates are removed, and a leg with no linked node yields an empty sequence.
        /// </summary>
        protected override IEnumerable<GraphicalDomainObjectBase> GetLinkConnectedGraphicalObjects(bool isCalledForReferenceCreation)
        {
            List<GraphicalDomainObjectBase> connectedGraphicalObjects = new List<GraphicalDomainObjectBase>();

            LinkNode linkNode = GetConnectedLinkNode();
            if (linkNode != null)
            {
                connectedGraphicalObjects.AddRange(GetLinkConnectedGraphicalObjectsForConnectable(linkNode, isCalledForReferenceCreation));
            }

            return connectedGraphicalObjects.Distinct();
        }

        /// <summary>
        /// Same link node lookup as above, gathering devices on other sheets; duplicates are
        /// removed and an unlinked leg yields an empty sequence.
        /// </summary>
        protected override IEnumerable<ProjectDomainObjectBase> GetCrossSheetConnectedDevicesOnLink()
        {
            List<ProjectDomainObjectBase> connectedDevices = new List<ProjectDomainObjectBase>();

            LinkNode linkNode = GetConnectedLinkNode();
            if (linkNode != null)
            {
                connectedDevices.AddRange(GetCrossSheetLinkConnectedDevicesForConnectable(linkNode));
            }

            return connectedDevices.Distinct();
        }

        /// <summary>
        /// The controller's parent is cast to EnclosureDevice, and its link node toward the
        /// communications master counts only when that node is assigned to a link. Any missing step
        /// gives null.
        /// </summary>
        private LinkNode GetConnectedLinkNode()
        {
            if (AssociatedDomainObject != null && AssociatedDomainObject.ZonableControllerAssignedTo != null)
            {
                var linkNode = ((EnclosureDevice)AssociatedDomainObject.ZonableControllerAssignedTo.BelridorParent).LinkNodeToCommunicationsMasterDevice;
                if (linkNode != null && linkNode.LinkAssignedTo != null)
                {
                    return linkNode;
                }
            }

            return null;
        }

        #endregion
        /// <summary>
        /// Moves the given zone, not this graphic's leg, into the area through one move command.
        /// </summary>
        public void MoveShadeZoneInArea(Area area, ShadeZone shadeZone)
        {
            ((ICommand)new Commands.MoveGraphicalShapeCommand(area, shadeZone)).Execute();
        }

        /// <summary>
        /// Moves the given shade group into the area through one move command.
        /// </summary>
        public void MoveShadeGroupInArea(Area area, ShadeGroup shadeGroup)
        {
            ((ICommand)new Commands.MoveGraphicalShapeCommand(area, shadeGroup)).Execute();
        }

        /// <summary>
        /// Returns the top-left point, then one point per fabric panel stepping right at the same
        /// Y. The scale is the canvas value divided by the physical value, times 96. Project
        /// preferences fill in any value the first floor-plan image lacks, and with no image the
        /// scale is 1. Each step is width times scale divided by 12. Example: canvas 1 and physical
        /// 8 give 12, so widths 24 and 36 place points at X+24 and X+60.
        /// </summary>
        public PointData GetFabricPanelsPoints()
        {
            PointData singlePointDataGroup = new PointData();

            // .Value throws when the shape has no top-left point.
            Point topLeftPoint = DrawingData.GetLeftTopPoint().Value;

            singlePointDataGroup.Points.Add(topLeftPoint);

            double scaleFactor = 1;

            FloorPlanImage floorPlanImage = this.DefaultParentFloor.ObservableFloorPlanImages.FirstOrDefault();
            if (floorPlanImage != null)
            {
                double scalesCanvasValue = floorPlanImage.ScaleCanvasValue.HasValue ? floorPlanImage.ScaleCanvasValue.Value
                    : Convert.ToDouble(Singleton<Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AutoScaleCanvasDimension, InfoObjects.ReferenceInfo.PreferenceTypes.Project));

                double scalesPhysicalValue = floorPlanImage.ScalePhysicalValue.HasValue ? floorPlanImage.ScalePhysicalValue.Value :
                Convert.ToDouble(Singleton<Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AutoScalePhysicalDimension, InfoObjects.ReferenceInfo.PreferenceTypes.Project));

                scaleFactor = scalesCanvasValue / scalesPhysicalValue * 96;
            }

            var windowWidths = this.AssociatedDomainObject.WindowWidths.ToList();

            // For a right operator side, the first NumberOfFixtures widths are reversed so panels
            // are laid out in mirror order; for example, 24, 36, 48 with three fixtures become 48,
            // 36, 24.
            if (AssociatedDomainObject.OperatorSideType == InfoObjects.ModelInfo.OperatorSideType.Right)
            {
                windowWidths.Reverse(0, (int)AssociatedDomainObject.ObservableFixtureAssignments[0].NumberOfFixtures);
            }

            // Panel count comes from the first fixture assignment; both the reversal and the loop
            // need at least that many window widths.
            uint numberOfFabricPanels = AssociatedDomainObject.ObservableFixtureAssignments[0].NumberOfFixtures;


            for (int i = 0; i < numberOfFabricPanels; i++)
            {
                double adjustment = (windowWidths[i] * scaleFactor) / 12;
                topLeftPoint = new Point(topLeftPoint.X + adjustment, topLeftPoint.Y);
                singlePointDataGroup.Points.Add(topLeftPoint);
            }

            return singlePointDataGroup;
        }
    }
}
