/*
 * Derives everything a floor-plan load shape needs to draw itself from the graphical item it
 * belongs to: fixture assignments, switch-leg groups, smart lamps and emitters. Most members
 * re-read ParentGraphicalItem on every call and switch on its item type, while a few fields keep
 * the values seen in the constructor or at the last read. A second group of members reads the
 * shared SameCircuitLoadsStampingHandler singleton, whose FixtureShapeToAppend and
 * FixtureShapeOnWhichToAppend describe a same-circuit stamp in progress. Coverage members merge
 * sensor coverage from the model infos into lists grouped by layer type, and a drawing path turns
 * those lists into shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Drawing-data strategy for load shapes, also used for sensor coverage. It falls back to
    /// constructor values whenever no live parent graphical item is present, for example while a
    /// ghost image is drawn before the shape is placed.
    /// </summary>
    public class SwitchLegDrawingDataStrategy : DrawingStrategyDataBase, ILoadDrawingStrategyData, ICoverageDrawingStrategyData
    {
        /// <summary>
        /// Quantity reported by FixtureQuantity when the parent is missing, deleted or not a
        /// fixture assignment.
        /// </summary>
        private const uint DefaultFixtureQuantity = 1;
        /// <summary>
        /// Holds the name passed to the constructor until FixtureName overwrites it. The last value
        /// computed is returned later if the parent has gone or is of another type.
        /// </summary>
        private string fixtureName;
        /// <summary>
        /// Starts as the constructor value and is overwritten by each SwitchlegDrawingType read
        /// that finds a supported live parent.
        /// </summary>
        private SwitchlegDrawingType switchlegDrawingType;
        /// <summary>
        /// Built from the interface images in the constructor, then replaced wholesale each time
        /// CanvasChildImages is read while a live parent exists. GetSwitchLegStyleProvider reads
        /// whichever list is current, so its result depends on whether CanvasChildImages was read
        /// first.
        /// </summary>
        private List<SwitchLegChildShapeImageInfo> childImages;
        /// <summary>
        /// Lazily cached result for IsNewStyleFixture. Null means it has not been computed against
        /// a live parent yet.
        /// </summary>
        private bool? isNewStyleFixture;
        /// <summary>
        /// Set once in the constructor from the initial images. Later rebuilds of childImages do
        /// not change it.
        /// </summary>
        private bool isDrawingSystemTypeIcon;
        /// <summary>
        /// Optional model used when no parent graphical item exists. When present, it takes
        /// priority over a smart lamp's model in GetModelInfos.
        /// </summary>
        private ModelInfo loadModelInfo;

        /// <summary>
        /// Convenience overload that supplies no load model info, so coverage then comes only from
        /// a smart-lamp parent.
        /// </summary>
        public SwitchLegDrawingDataStrategy(SwitchlegDrawingType switchlegDrawingType, string fixtureName, Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages, DrawingType drawingType)
            : this(switchlegDrawingType, fixtureName, interfaceImages, drawingType, null)
        {

        }

        public SwitchLegDrawingDataStrategy(SwitchlegDrawingType switchlegDrawingType, string fixtureName, Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages, DrawingType drawingType, ModelInfo loadModelInfo)
            : base(drawingType)
        {
            this.switchlegDrawingType = switchlegDrawingType;
            this.fixtureName = fixtureName;
            // Child images must be built before the next line, which scans them for system-type
            // icons.
            InitializeChildImages(interfaceImages);
            isDrawingSystemTypeIcon = childImages.Any(image => image.SystemTypeIconImage != null);
            this.loadModelInfo = loadModelInfo;
        }

        /// <summary>
        /// True if either the constructor images held a system-type icon or the current parent
        /// yields a non-blank icon name.
        /// </summary>
        public bool IsDrawingSystemTypeIcon()
        {
            return isDrawingSystemTypeIcon || !string.IsNullOrWhiteSpace(SystemTypeIconName);
        }

        /// <summary>
        /// Uses the parent fixture assignment's load number when one is live. Otherwise, during a
        /// same-circuit stamp, it borrows the number of the shape being appended, when that shape
        /// belongs to a fixture assignment. With neither, the result is empty.
        /// </summary>
        public string LoadNumber
        {
            get
            {
                string loadNumber = string.Empty;
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted && ParentGraphicalItem is GraphicalFixtureAssignment)
                {
                    loadNumber = ((GraphicalFixtureAssignment)ParentGraphicalItem).LoadNumber;
                }
                else if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend?.ParentGraphicalItem is GraphicalFixtureAssignment appendFixtureAssignment)
                {
                    loadNumber = appendFixtureAssignment.LoadNumber;
                }
                return loadNumber;
            }
        }

        /// <summary>
        /// Adds one child entry per key in the dictionary. A System image becomes the system-type
        /// icon and a Fixture image becomes the interface image; any other image type leaves the
        /// entry with neither. A null dictionary yields an empty list.
        /// </summary>
        private void InitializeChildImages(Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages)
        {
            childImages = new List<SwitchLegChildShapeImageInfo>();
            if (interfaceImages != null)
            {
                foreach (ProjectDomainObjectBase switchLeg in interfaceImages.Keys)
                {
                    childImages.Add(new SwitchLegChildShapeImageInfo(switchLeg));
                    if (interfaceImages[switchLeg].ImageType == CanvasImageType.System)
                    {
                        childImages.Last().SystemTypeIconImage = interfaceImages[switchLeg];
                    }
                    else if (interfaceImages[switchLeg].ImageType == CanvasImageType.Fixture)
                    {
                        childImages.Last().InterfaceImage = interfaceImages[switchLeg];
                    }
                }
            }
        }

        /// <summary>
        /// True only for a live old-style fixture assignment whose fixture allows multiple
        /// fixtures, has no integrated controller and is not an HVAC load type. New-style
        /// assignments, groups, smart lamps and any other item types get no quantity shape.
        /// </summary>
        public bool IsFixtureQuantityShapeRequired
        {
            get
            {
                bool isNotPlugLoad = false;
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted && ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    var graphicalFixtureAssignment = ParentGraphicalItem as GraphicalFixtureAssignment;
                    // All four conditions must hold. For example, an old-style assignment of an
                    // HVAC fixture that allows multiple fixtures still returns false because of
                    // the last test.
                    isNotPlugLoad = !graphicalFixtureAssignment.IsNewStyleAssignment && graphicalFixtureAssignment.AssociatedFixture.CanAllowMultipleFixtures && !graphicalFixtureAssignment.AssociatedFixture.HasIntegratedController
                                && !graphicalFixtureAssignment.AssociatedFixture.LoadType.IsHvac();
                }
                return isNotPlugLoad;
            }
        }

        /// <summary>
        /// A live fixture assignment reports its total quantity. Every other case reports 1.
        /// </summary>
        public uint FixtureQuantity
        {
            get
            {
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted && ParentGraphicalItem is GraphicalFixtureAssignment)
                {
                    return ((GraphicalFixtureAssignment)ParentGraphicalItem).TotalFixtureQuantity;
                }
                return DefaultFixtureQuantity;
            }
        }

        /// <summary>
        /// For a smart lamp, RadioRa3 products use the load type's shortened smart-light text;
        /// other products show the name only for a user-defined fixture. For a fixture assignment,
        /// a user-defined fixture gives its name, an HVAC load gives the localized HVAC label, and
        /// anything else gives an empty string. For a group, the fixture group's name is used.
        /// </summary>
        public string FixtureName
        {
            get
            {
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
                {
                    // The smart-lamp test comes before the fixture-assignment test, so a smart
                    // lamp never reaches the fixture-assignment rules below.
                    if (ParentGraphicalItem is GraphicalSmartLamp smartLamp)
                    {
                        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                        {
                            fixtureName = smartLamp.AssociatedFixture.LoadType.GetSmartLightShortenedText();
                        }
                        else
                        {
                            fixtureName = smartLamp.AssociatedFixture.IsUserDefined ? smartLamp.AssociatedFixture.Name : string.Empty;
                        }
                    }
                    else if (ParentGraphicalItem is GraphicalFixtureAssignment fixtureAssignment)
                    {
                        if (fixtureAssignment.AssociatedFixture.IsUserDefined)
                        {
                            fixtureName = fixtureAssignment.AssociatedFixtureName;
                        }
                        else if (fixtureAssignment.AssociatedFixture.LoadType.IsHvac())
                        {
                            fixtureName = VisualIdManager.GetManager().GetString(I18NStringKey.LoadTypeHVAC);
                        }
                        else
                        {
                            fixtureName = string.Empty;
                        }
                    }
                    else if (ParentGraphicalItem is GraphicalSwitchLegGroup switchLegGroup)
                    {
                        fixtureName = switchLegGroup.AssociatedFixtureGroupName;
                    }
                }
                return fixtureName;
            }
        }

        /// <summary>
        /// Reads the emergency flag that fits the parent type: the assignment's or group's setting,
        /// or for a smart lamp the domain object's own flag. Other types and a missing or deleted
        /// parent give false.
        /// </summary>
        public bool IsEmergencyFixture
        {
            get
            {
                bool isEmergency = false;
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
                {
                    switch (ParentGraphicalItem.GraphicalItemType)
                    {
                        case GraphicalItemType.FixtureAssignment:
                            isEmergency = (ParentGraphicalItem as GraphicalFixtureAssignment).IsSetAsEmergency;
                            break;
                        case GraphicalItemType.SwitchLegGroup:
                            isEmergency = (ParentGraphicalItem as GraphicalSwitchLegGroup).IsSetAsEmergency;
                            break;
                        case GraphicalItemType.SmartLamp:
                            isEmergency = (ParentGraphicalItem as GraphicalSmartLamp).AssociatedDomainObject.IsEmergency;
                            break;
                        default:
                            break;
                    }
                }
                return isEmergency;
            }
        }

        /// <summary>
        /// Only fixture assignments and smart lamps can produce an icon name. Every other case
        /// returns null, which IsDrawingSystemTypeIcon treats as blank.
        /// </summary>
        public string SystemTypeIconName
        {
            get
            {
                string iconName = null;
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
                {
                    switch (ParentGraphicalItem.GraphicalItemType)
                    {
                        case GraphicalItemType.FixtureAssignment:
                            iconName = SwitchlegDrawingTypeHelper.GetSystemTypeIconName(((GraphicalFixtureAssignment)ParentGraphicalItem).AssociatedFixture);
                            break;
                        case GraphicalItemType.SmartLamp:
                            iconName = SwitchlegDrawingTypeHelper.GetSystemTypeIconName(((GraphicalSmartLamp)ParentGraphicalItem).AssociatedFixture);
                            break;
                        default:
                            break;
                    }
                }
                return iconName;
            }
        }

        /// <summary>
        /// Unlike its neighbours this does not check IsDeleted. It gives the base model number of
        /// the interface on the switch leg, or an empty string when the parent is not a fixture
        /// assignment or has no interface.
        /// </summary>
        public string InterfaceModelNumber
        {
            get
            {
                string modelNumber = string.Empty;
                GraphicalFixtureAssignment fixtureAssignment = ParentGraphicalItem as GraphicalFixtureAssignment;
                if (fixtureAssignment != null && fixtureAssignment.InterfaceOnSwitchLeg != null)
                {
                    modelNumber = fixtureAssignment.InterfaceOnSwitchLeg.BelridorModelNumberBase;
                }
                return modelNumber;
            }
        }

        /// <summary>
        /// Rebuilds the child image list from the current domain object whenever the parent is
        /// live. Otherwise it returns the list built in the constructor, so ghost images keep their
        /// initial images. The two permission flags are computed once per read and applied to every
        /// child.
        /// </summary>
        public IReadOnlyList<SwitchLegChildShapeImageInfo> CanvasChildImages
        {
            get
            {
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
                {
                    childImages = new List<SwitchLegChildShapeImageInfo>();
                    bool canShowELCD = CanShowELCD();
                    bool canShowInterface = CanShowInterface();

                    switch (((IGraphicalDomainObject)ParentGraphicalItem).GetAssociatedDomainObject())
                    {
                        case SwitchLegFixtureAssignment switchLegFixtureAssignment:
                            var graphicalFixtureAssignment = (GraphicalFixtureAssignment)ParentGraphicalItem;
                            // A switch-leg fixture assignment produces at most one child, for its
                            // parent switch leg and the interface the graphical item reports for
                            // it.
                            AddChildShapeInfo(canShowELCD, canShowInterface, (SwitchLeg)switchLegFixtureAssignment.BelridorParent, graphicalFixtureAssignment.InterfaceOnSwitchLeg);
                            break;

                        case SwitchLegGroup switchLegGroup:
                            var graphicalSwitchLegGroup = (GraphicalSwitchLegGroup)ParentGraphicalItem;
                            // Switch legs are visited in order, and each one sees the children
                            // added before it. That lets the ELCD rule below compare against
                            // switch legs already handled.
                            switchLegGroup.GetAssociatedSwitchLegs().ForEach(switchLeg =>
                            {
                                // An ELCD image is shown once per ballast link. Suppose switch
                                // legs A1 and A2 share link A and B1 uses link B: A1 gets an ELCD
                                // image, A2 finds A1's image on the same link and gets none, and
                                // B1 gets one. The switch leg still gets a child if its interface
                                // or icon image exists.
                                bool ELCDImageToBeAddedForSameBallast = canShowELCD && !childImages.Any(item => item.ELCDImage != null && ((SwitchLeg)item.DomainObject).AssociatedBallastLink == switchLeg.AssociatedBallastLink);
                                AddChildShapeInfo(ELCDImageToBeAddedForSameBallast, canShowInterface, switchLeg, graphicalSwitchLegGroup.GetInterfaceOnSwitchLeg(switchLeg));
                            });
                            break;

                        case EmitterFixtureAssignment emitterFixtureAssignment:
                            AddChildShapeInfoForEmitter(emitterFixtureAssignment);
                            break;

                        case SmartLamp smartLamp:
                            AddChildShapeInfoForSmarpLamp(smartLamp);
                            break;

                        default:
                            break;
                    }
                }
                return childImages.AsReadOnly();
            }
        }

        /// <summary>
        /// Builds a child for a switch leg and keeps it only if at least one image resolved. The
        /// system-type icon comes from the first assigned fixture, so a switch leg with no assigned
        /// fixture cannot be handled here.
        /// </summary>
        private void AddChildShapeInfo(bool canShowELCD, bool canShowInterface, SwitchLeg switchLeg, ModelInfo interfaceModelInfo)
        {
            var child = new SwitchLegChildShapeImageInfo(switchLeg);
            child.ELCDImage = canShowELCD && switchLeg.ELCDModelInfo != null ? switchLeg.ELCDModelInfo.GetCanvasImage(Gulliver.InfoObjects.ModelInfo.ImageType.CutSheetDrawing) : null;
            child.InterfaceImage = canShowInterface && interfaceModelInfo != null ? interfaceModelInfo.GetCanvasImage(Gulliver.InfoObjects.ModelInfo.ImageType.CutSheetDrawing) : null;
            // The icon is looked up whatever the two flags say, so a child can survive with only a
            // system-type icon.
            child.SystemTypeIconImage = SwitchlegDrawingTypeHelper.GetSystemTypeIconImage(switchLeg.AssignedFixture.First());
            if (child.ELCDImage != null || child.InterfaceImage != null || child.SystemTypeIconImage != null)
            {
                childImages.Add(child);
            }
        }

        /// <summary>
        /// Smart-lamp children are always added, even when both images are null. The ELCD image is
        /// not gated by CanShowELCD here.
        /// </summary>
        private void AddChildShapeInfoForSmarpLamp(SmartLamp smartLamp)
        {
            var child = new SwitchLegChildShapeImageInfo(smartLamp);
            child.ELCDImage = smartLamp.ELCDModelInfo != null ? smartLamp.ELCDModelInfo.GetCanvasImage(Gulliver.InfoObjects.ModelInfo.ImageType.CutSheetDrawing) : null;
            child.SystemTypeIconImage = SwitchlegDrawingTypeHelper.GetSystemTypeIconImage(smartLamp.AssignedFixture);
            childImages.Add(child);
        }

        /// <summary>
        /// The child's domain object is the emitter that owns the assignment, so it holds an
        /// emitter rather than a switch leg. Like smart lamps, this child is always added.
        /// </summary>
        private void AddChildShapeInfoForEmitter(EmitterFixtureAssignment emitterFixtureAssignment)
        {
            var child = new SwitchLegChildShapeImageInfo((Emitter)emitterFixtureAssignment.BelridorParent);
            child.ELCDImage = emitterFixtureAssignment.ParentEmitter.ELCDModelInfo?.GetCanvasImage(Gulliver.InfoObjects.ModelInfo.ImageType.CutSheetDrawing);
            child.SystemTypeIconImage = SwitchlegDrawingTypeHelper.GetSystemTypeIconImage(emitterFixtureAssignment.AssignedFixture);
            childImages.Add(child);
        }

        /// <summary>
        /// Defaults to true. Among the old-style fixture assignments drawn for the same parent, it
        /// is false only when there are at least two and this one's domain object is not the first.
        /// For example, with old-style shapes [X, Y, Z], X is first and Y and Z are not; a single
        /// shape, or a new-style assignment, is always first.
        /// </summary>
        public bool IsFirstFixtureAssignment
        {
            get
            {
                bool isFirst = true;
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted && ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    GraphicalFixtureAssignment graphicalFixtureAssignment = ParentGraphicalItem as GraphicalFixtureAssignment;
                    if (!graphicalFixtureAssignment.IsNewStyleAssignment)
                    {
                        var fixtureGraphicalItems = graphicalFixtureAssignment.AssociatedDomainObject.GetGraphicalObjectsOfParent().OfType<GraphicalFixtureAssignment>().Where(gfa => !gfa.IsNewStyleAssignment);
                        if (fixtureGraphicalItems.Count() > 1)
                        {
                            isFirst = fixtureGraphicalItems.First().AssociatedDomainObject.Equals(graphicalFixtureAssignment.AssociatedDomainObject);
                        }
                    }
                }
                return isFirst;
            }
        }

        /// <summary>
        /// Mirror of IsFirstFixtureAssignment that compares against the last old-style shape. With
        /// [X, Y, Z] only Z is last. With a single shape, a new-style assignment or any other
        /// parent type the result is true, which lets interface images and the unassigned icon
        /// appear once per group of old-style shapes.
        /// </summary>
        public bool IsLastFixtureAssignment
        {
            get
            {
                bool isLast = true;
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted && ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    GraphicalFixtureAssignment graphicalFixtureAssignment = ParentGraphicalItem as GraphicalFixtureAssignment;
                    if (!graphicalFixtureAssignment.IsNewStyleAssignment)
                    {
                        var fixtureGraphicalItems = graphicalFixtureAssignment.AssociatedDomainObject.
                                              GetGraphicalObjectsOfParent().OfType<GraphicalFixtureAssignment>().Where(gfa => !gfa.IsNewStyleAssignment);
                        if (fixtureGraphicalItems.Count() > 1)
                        {
                            isLast = fixtureGraphicalItems.Last().AssociatedDomainObject.Equals(graphicalFixtureAssignment.AssociatedDomainObject);
                        }
                    }
                }
                return isLast;
            }
        }

        /// <summary>
        /// True only while a same-circuit stamp is in progress and the shape being appended belongs
        /// to a new-style fixture assignment.
        /// </summary>
        public bool IsAppendFixtureOfNewStyle
        {
            get
            {
                return (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null) && (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem != null) &&
                    (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem is GraphicalFixtureAssignment) &&
                       ((GraphicalFixtureAssignment)Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem).IsNewStyleAssignment;
            }
        }

        /// <summary>
        /// Reads the emergency setting of the shape being appended. The parent may be a fixture
        /// assignment or a switch-leg group; any other type gives false.
        /// </summary>
        public bool IsAppendFixtureEmergencyType
        {
            get
            {
                return ((Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null) && (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem != null) &&
                                ((Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem as GraphicalFixtureAssignment)?.IsSetAsEmergency ?? (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem as GraphicalSwitchLegGroup)?.IsSetAsEmergency ?? false));
            }
        }

        /// <summary>
        /// Delegates to the parent graphical item. A parent is required, since it is dereferenced
        /// without a null check.
        /// </summary>
        public bool IsWhiteTuningGraphicalObject
        {
            get
            {
                return ParentGraphicalItem.IsWhiteTuningGraphicalObject();
            }
        }

        /// <summary>
        /// Distinct zones of the parent's zonables, recomputed on every access.
        /// </summary>
        private IEnumerable<Zone> Zones
        {
            get
            {
                return GetAssociatedZones(ParentGraphicalItem);
            }
        }

        /// <summary>
        /// The final flag tells the style provider whether any current child carries an ELCD or
        /// interface image. System-type icons alone do not count.
        /// </summary>
        public SwitchLegStyleProvider GetSwitchLegStyleProvider(LayerControlerType? layerControllerType, DrawingType drawingType)
        {
            return new SwitchLegStyleProvider(ParentGraphicalItem, layerControllerType, drawingType, childImages.Where(images => images.ELCDImage != null || images.InterfaceImage != null).Any());
        }

        /// <summary>
        /// Returns true only on the last old-style shape, or a non-old-style one, when the
        /// unassigned icon is needed. A stairwell fixture assignment never needs it; any other
        /// domain-object parent needs it when DoNotNeedUnassignedIcon is false. Parents that are
        /// not domain-object items never get the icon. The local variable's name reads opposite to
        /// the value it holds.
        /// </summary>
        public bool IsUnassignedIconNeeded()
        {
            bool doNotNeedUnasssignedIcon = false;
            if (ParentGraphicalItem is IGraphicalDomainObject)
            {
                doNotNeedUnasssignedIcon = !(ParentGraphicalItem is GraphicalFixtureAssignment) || !((GraphicalFixtureAssignment)(ParentGraphicalItem as GraphicalFixtureAssignment)).AssociatedDomainObject.AssignedFixture.IsStairwellFixture
                                            ? !DoNotNeedUnassignedIcon() : false;
            }
            return IsLastFixtureAssignment && doNotNeedUnasssignedIcon;
        }

        /// <summary>
        /// For a switch-leg group, every fixture assignment in the group is tested; for other
        /// domain-object parents, just the single associated object is tested. All of them must
        /// pass, so an empty group counts as not needing the icon. A parent that is not a
        /// domain-object item returns false.
        /// </summary>
        public override bool DoNotNeedUnassignedIcon()
        {
            List<ProjectDomainObjectBase> associatedDomainObjectList = new List<ProjectDomainObjectBase>();
            if (ParentGraphicalItem is IGraphicalDomainObject)
            {
                if (ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    associatedDomainObjectList.AddRange((ParentGraphicalItem as GraphicalSwitchLegGroup).AssociatedDomainObject.GetAssociatedFixtureAssignments());
                }
                else
                {
                    associatedDomainObjectList.Add((ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject());
                }
                // All over an empty list is true, so a group with no fixture assignments reports
                // that no icon is needed.
                return associatedDomainObjectList.All(domainObject => DoNotNeedUnassignedIcon(domainObject));
            }
            return false;
        }

        /// <summary>
        /// Walks the domain object's connectable connection types in order and returns at the first
        /// branch that decides. If no connection type decides, the result is false. The domain
        /// object must implement IConnectableOwner.
        /// </summary>
        private bool DoNotNeedUnassignedIcon(ProjectDomainObjectBase domainObject)
        {
            // Fetched once and then filtered separately for each connection type below.
            var connectables = (domainObject as IConnectableOwner).GetConnectables();
            foreach (var connType in new ConnectionInfo(domainObject).ConnectableConnectionTypes)
            {
                var connectedwith = from cnn in connectables where cnn.ConnectionTypes.Contains(connType) select cnn;
                // Keeps only fixture assignments whose controller model exists and whose enclosure
                // type cannot hold an integrated controller without a load.
                var connectedWithFixture = connectedwith.OfType<FixtureAssignment>().Where(fa => fa.AssignedFixture.FixtureControllerModelInfo != null && !fa.AssignedFixture.FixtureControllerModelInfo.EnclosureInfo.EnclosureType.CanIntegratedControllerExistWithoutLoad());
                // Any smart lamp on this connection type that is assigned to links settles the
                // question at once.
                if (connectedwith.OfType<SmartLamp>().Any(sl => sl.GetLinksAssignedTo().Any()))
                {
                    return true;
                }

                // Once some filtered fixture has an auto-associated controller device, the answer
                // depends on whether the first fixture in the filtered set has a controller device
                // with assigned links.
                if (connectedWithFixture.Any(fa => fa.AutoAssociatedControllerDevice != null))
                {
                    return connectedWithFixture.First().AutoAssociatedControllerDevice?.GetLinksAssignedTo().Any() ?? false;
                }
                else if (!connectedwith.Any(cnn => cnn.ConnectedTo().Count() == 0 || cnn.ConnectedTo().All(con => con.ConnectionTypes.All(conType => conType.IsUnassignIconRequired()))))
                {
                    return true;
                }
                else if (connectedwith.OfType<SwitchLegFixtureAssignment>().Any(conn => conn.IsAssignedOnDMXOutputDevice()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the gain group's zero-based sort order into a one-based row number. A sort
        /// order of 0 gives row 1 and 4 gives row 5. With no daylightable device or no gain group
        /// the result is -1.
        /// </summary>
        internal int GetDaylightRowNumer()
        {
            GainGroup gainGroup = null;
            IDaylightable daylightableDevice = GetDaylightable();
            if (daylightableDevice != null)
            {
                gainGroup = daylightableDevice.GainGroupAssignedTo;
            }
            int gainGroupIndex = -1;
            if (gainGroup != null)
            {
                gainGroupIndex = gainGroup.SortOrder + 1;
            }
            return gainGroupIndex;
        }

        /// <summary>
        /// For a fixture assignment, the assignment's parent is taken as the daylightable. For a
        /// group, the first switch leg that already has a gain group is used. For a smart lamp, its
        /// emitter is used. Other types, or a missing or deleted parent, give null.
        /// </summary>
        internal IDaylightable GetDaylightable()
        {
            IDaylightable daylightable = null;
            if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
            {
                switch (ParentGraphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.FixtureAssignment:
                        daylightable = (IDaylightable)((GraphicalFixtureAssignment)ParentGraphicalItem).AssociatedDomainObject.BelridorParent;
                        break;

                    case GraphicalItemType.SwitchLegGroup:
                        daylightable = ((GraphicalSwitchLegGroup)ParentGraphicalItem).AssociatedDomainObject.GetAssociatedSwitchLegs().FirstOrDefault(sl => sl.GainGroupAssignedTo != null);
                        break;

                    case GraphicalItemType.SmartLamp:
                        daylightable = ((GraphicalSmartLamp)ParentGraphicalItem).AssociatedDomainObject.Emitter;
                        break;
                    default:
                        break;
                }
            }
            return daylightable;
        }

        /// <summary>
        /// Interface images appear only on the last shape of a run of old-style shapes, and only
        /// when an interface counts as assigned.
        /// </summary>
        private bool CanShowInterface()
        {
            return IsLastFixtureAssignment && IsInterfaceAssigned();
        }

        /// <summary>
        /// ELCD is checked first. CanShowInterface is evaluated only when ELCD cannot be shown.
        /// </summary>
        public bool CanShowChildImages()
        {
            return (CanShowELCD() || CanShowInterface());
        }

        /// <summary>
        /// Zone names are drawn once per run of old-style shapes, on the first one, and only for
        /// canvas or report drawings.
        /// </summary>
        public bool CanShowZoneName()
        {
            return drawingType.DrawingOnCanvasOrForReport() && IsFirstFixtureAssignment;
        }

        /// <summary>
        /// Defaults to true, which covers old-style fixture assignments on non-ghost drawings,
        /// smart lamps and other types. Ghost images ask whether any lighting fixture has a ballast
        /// interface. Placed shapes ask whether an interface is actually present.
        /// </summary>
        public bool IsInterfaceAssigned()
        {
            bool isConnectionRepresentative = true;
            if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
            {
                switch (ParentGraphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.FixtureAssignment:
                        GraphicalFixtureAssignment fixtureAssignment = ParentGraphicalItem as GraphicalFixtureAssignment;
                        if (drawingType == DrawingType.DrawingForGhostImage)
                        {
                            isConnectionRepresentative = fixtureAssignment.AssociatedFixture.IsLightingFixture && fixtureAssignment.AssociatedFixture.BallastInterface != null;
                        }
                        else if (fixtureAssignment.IsNewStyleAssignment)
                        {
                            // For a new-style assignment, the drawing data must be single-point
                            // data that is marked as the connection representative, and an
                            // interface must exist on the switch leg.
                            isConnectionRepresentative = ((SinglePointData)fixtureAssignment.DrawingData).IsConnectionRepresentative && fixtureAssignment.InterfaceOnSwitchLeg != null;
                        }
                        break;
                    case GraphicalItemType.SwitchLegGroup:
                        bool isRepresentativeFixture = false;
                        GraphicalSwitchLegGroup graphicalObject = ParentGraphicalItem as GraphicalSwitchLegGroup;
                        isRepresentativeFixture = graphicalObject.AssociatedDomainObject.AssociatedFixtureGroup.GetAssignedFixtures().Any(fixture => fixture.IsLightingFixture && fixture.BallastInterface != null);
                        if (drawingType == DrawingType.DrawingForGhostImage)
                        {
                            isConnectionRepresentative = isRepresentativeFixture;
                        }
                        else
                        {
                            // On placed drawings, only the default graphical object of a group
                            // that has at least one interface on its switch legs qualifies.
                            isConnectionRepresentative = graphicalObject.IsDefaultGraphicalObject && graphicalObject.InterfacesOnSwitchLegGroup.Any();
                        }
                        break;

                    default:
                        break;
                }
            }
            return isConnectionRepresentative;
        }

        /// <summary>
        /// Collects the distinct zones of the graphical object's zonables, skipping null zonables.
        /// A null graphical object gives an empty sequence. A zonable without a zone contributes a
        /// null entry, which ZoneDescription later skips.
        /// </summary>
        private IEnumerable<Zone> GetAssociatedZones(GraphicalObjectBase graphicalObject)
        {
            var associatedZonableDevices = new List<IZonable>();
            if (graphicalObject != null)
            {
                associatedZonableDevices = graphicalObject.GetZonables().ToList();
            }

            IEnumerable<Zone> associatedZone = null;
            if (associatedZonableDevices != null)
            {
                associatedZone = associatedZonableDevices.Where(zonable => zonable != null).Select(zonable => zonable.AssociatedZone).Distinct();
            }
            return associatedZone;
        }

        /// <summary>
        /// ELCD images are never shown on ghost images or for emitter fixture assignments. A
        /// switch-leg assignment needs its switch leg's ELCD model and must be the default
        /// assignment for ELCD. A group needs some switch leg with an ELCD model and must be the
        /// default group for ELCD.
        /// </summary>
        private bool CanShowELCD()
        {
            bool canShowELCD = false;
            if (drawingType != DrawingType.DrawingForGhostImage && ParentGraphicalItem != null)
            {
                switch (((IGraphicalDomainObject)ParentGraphicalItem).GetAssociatedDomainObject())
                {
                    case EmitterFixtureAssignment fa:
                        canShowELCD = false;
                        break;

                    case SwitchLegFixtureAssignment switchLegFixtureAssignment:
                        var graphicalFixtureAssignment = (GraphicalFixtureAssignment)ParentGraphicalItem;
                        canShowELCD = ((SwitchLeg)switchLegFixtureAssignment.BelridorParent).ELCDModelInfo != null && graphicalFixtureAssignment.IsDefaultFAForELCD;
                        break;

                    case SwitchLegGroup switchLegGroup:
                        var graphicalSwitchLegGroup = (GraphicalSwitchLegGroup)ParentGraphicalItem;
                        canShowELCD = switchLegGroup.GetAssociatedSwitchLegs().Any(swl => swl.ELCDModelInfo != null) && graphicalSwitchLegGroup.IsDefaultSWLGForELCD;
                        break;

                    default:
                        break;
                }
            }
            return canShowELCD;
        }

        /// <summary>
        /// Zones is built from a list that is never null, so this checks only that a sequence
        /// object was produced, not that it holds any zones.
        /// </summary>
        public bool IsZoneExists => Zones != null;

        /// <summary>
        /// Maps each zone name to its colour, keeping the first colour seen when names repeat and
        /// skipping null zones. With no zones, a single entry with an empty name and a null colour
        /// is returned, so the dictionary is never empty.
        /// </summary>
        public Dictionary<string, ZoneColorInfo> ZoneDescription
        {
            get
            {
                Dictionary<string, ZoneColorInfo> zoneDescriptions = new Dictionary<string, ZoneColorInfo>();
                if (Zones != null)
                {
                    foreach (Zone zone in Zones)
                    {
                        if (zone != null && !zoneDescriptions.ContainsKey(zone.Name))
                        {
                            zoneDescriptions.Add(zone.Name, zone.ZoneColor);
                        }
                    }
                }
                if (!zoneDescriptions.Any())
                {
                    zoneDescriptions.Add(string.Empty, null);
                }
                return zoneDescriptions;
            }
        }

        /// <summary>
        /// Because ZoneDescription always holds at least one entry, this is true only when the load
        /// spans two or more differently named zones. For example, zones "Lobby" and "Hall" give a
        /// count of 2, which is true.
        /// </summary>
        public bool CanInteractWithIndividualLoads => this.ZoneDescription.Count > 1;

        /// <summary>
        /// During a same-circuit stamp, the shape being appended supports circuit stamping when it
        /// is a new-style fixture assignment. Otherwise it is treated as a switch-leg group, which
        /// supports stamping unless its fixture group type is Csl. With no stamp in progress the
        /// result is false.
        /// </summary>
        public bool SupportFixtureInCircuit
        {
            get
            {
                if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null && Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem != null)
                {
                    return Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem is GraphicalFixtureAssignment? ((GraphicalFixtureAssignment)Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem).IsNewStyleAssignment :
                                ((GraphicalSwitchLegGroup)Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem).AssociatedFixtureGroup.FixtureGroupType != Gulliver.DomainObjects.FixtureGroupType.Csl;
                }
                return false;
            }
        }

        /// <summary>
        /// Recomputes the drawing type from the parent's fixture or fixture group and stores it in
        /// the field. With no live parent, the constructor value or the last computed value is
        /// returned.
        /// </summary>
        public SwitchlegDrawingType SwitchlegDrawingType
        {
            get
            {
                if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
                {
                    switch (ParentGraphicalItem.GraphicalItemType)
                    {
                        case GraphicalItemType.FixtureAssignment:
                            var graphicalFixtureAssignment = (GraphicalFixtureAssignment)ParentGraphicalItem;
                            switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(graphicalFixtureAssignment.AssociatedFixture);
                            break;
                        case GraphicalItemType.SwitchLegGroup:
                            var graphicalSwitchLegGroup = (GraphicalSwitchLegGroup)ParentGraphicalItem;
                            switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(graphicalSwitchLegGroup.AssociatedFixtureGroup);
                            break;
                        case GraphicalItemType.SmartLamp:
                            var graphicalSmartLamp = (GraphicalSmartLamp)ParentGraphicalItem;
                            switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(graphicalSmartLamp.AssociatedFixture);
                            break;
                        default:
                            break;
                    }
                }
                return switchlegDrawingType;
            }
        }

        /// <summary>
        /// Computed once against the first live parent and cached. Later changes to the parent's
        /// style are not seen. Before any live parent has been seen the result is false, and it is
        /// not cached.
        /// </summary>
        public bool IsNewStyleFixture
        {
            get
            {
                if (!isNewStyleFixture.HasValue && ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
                {
                    isNewStyleFixture = ParentGraphicalItem is GraphicalFixtureAssignment ? ((GraphicalFixtureAssignment)ParentGraphicalItem).IsNewStyleAssignment : false;
                }
                return isNewStyleFixture.HasValue ? isNewStyleFixture.Value : false;
            }
        }

        /// <summary>
        /// True when no stamp is in progress or the parent is missing or deleted. A fixture
        /// assignment stays a source only if it shares the same parent object (compared by
        /// reference through the object cast) with the shape being appended. A group stays a source
        /// only if it shares at least one switch leg with the shape being appended.
        /// Other types stay true.
        /// </summary>
        public bool IsSourceFixture
        {
            get
            {
                bool isSourceFixture = true;
                if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null && ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
                {
                    if (ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                    {
                        if ((object)(ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject().BelridorParent != (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject().BelridorParent)
                        {
                            isSourceFixture = false;
                        }
                    }
                    else if (ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                    {
                        if (!((ParentGraphicalItem as GraphicalSwitchLegGroup)).AssociatedDomainObject.GetAssociatedSwitchLegs().
                            Any(swl => SourceFixtures.Contains(swl)))
                        {
                            return false;
                        }
                    }
                }
                return isSourceFixture;
            }
        }

        /// <summary>
        /// Lists the switch legs of the shape being appended onto: the single parent switch leg of
        /// a fixture assignment, or every switch leg of a group. Other types and no stamp in
        /// progress give an empty list.
        /// </summary>
        public List<SwitchLeg> TargetFixtures
        {
            get
            {
                List<SwitchLeg> targetFixtures = new List<SwitchLeg>();
                if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend != null && Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend.ParentGraphicalItem != null)
                {
                    switch (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend.ParentGraphicalItem.GraphicalItemType)
                    {
                        case GraphicalItemType.FixtureAssignment:
                            targetFixtures.Add((SwitchLeg)(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject().BelridorParent);
                            break;
                        case GraphicalItemType.SwitchLegGroup:
                            targetFixtures.AddRange(((SwitchLegGroup)(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject()).GetAssociatedSwitchLegs());
                            break;
                    }
                }
                return targetFixtures;
            }
        }

        /// <summary>
        /// Lists the switch legs of the shape being appended, in the same way as TargetFixtures
        /// does for the target. The guard tests the appended shape and its parent, which the
        /// switch reads.
        /// </summary>
        public List<SwitchLeg> SourceFixtures
        {
            get
            {
                List<SwitchLeg> sourceFixtures = new List<SwitchLeg>();
                if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null && Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem != null)
                {
                    switch (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem.GraphicalItemType)
                    {
                        case GraphicalItemType.FixtureAssignment:
                            sourceFixtures.Add((SwitchLeg)(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject().BelridorParent);
                            break;
                        case GraphicalItemType.SwitchLegGroup:
                            sourceFixtures.AddRange(((SwitchLegGroup)(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject()).GetAssociatedSwitchLegs());
                            break;
                    }
                }
                return sourceFixtures;
            }
        }

        /// <summary>
        /// A fixture-assignment parent returns its own domain object. Any other parent is treated
        /// as a switch-leg group, and the result is the zonable's first fixture assignment whose
        /// fixture belongs to the group, or null if none does.
        /// </summary>
        public FixtureAssignment GetFixtureAssignment(IZonable zonable)
        {
            if (this.ParentGraphicalItem is GraphicalFixtureAssignment)
            {
                return (this.ParentGraphicalItem as GraphicalFixtureAssignment).AssociatedDomainObject;
            }
            else
            {
                var fixtures = (this.ParentGraphicalItem as GraphicalSwitchLegGroup).AssociatedFixtureGroup.GetAssignedFixtures();
                return zonable.GetFixtureAssignments().FirstOrDefault(fa => fixtures.Contains(fa.AssignedFixture));
            }
        }

        /// <summary>
        /// Placed shapes scale their coverage using the floor plan's area height. A ghost image
        /// with a load model uses the ghost-image variant without a height. Otherwise, or when no
        /// coverage survives the filters, the list is empty.
        /// </summary>
        public List<IDrawableShape> GetCoverageDrawings(CompositeShape shape, GraphicalSheet graphicalFloorPlan)
        {
            var drawbleShapes = new List<IDrawableShape>();
            if (this.IsParentGraphicalObjectValid && this.IsCoverageRequired())
            {
                double areaHeightForFloorPlan = FloorPlanScaleFactorProvider.GetAreaHeight(this.ParentGraphicalItem);
                drawbleShapes = CoverageDrawingShapeProvider.Instance.GetCoverageDrawings(shape, this.GetCoverageInfos(), areaHeightForFloorPlan).ToList();
            }
            else if (this.loadModelInfo != null && this.IsCoverageRequired())
            {
                drawbleShapes = CoverageDrawingShapeProvider.Instance.GetCoverageDrawingsForGhostImage(shape, this.GetCoverageInfos()).ToList();
            }
            return drawbleShapes;
        }

        /// <summary>
        /// GetModelInfos always returns a list, so the result is whether any coverage survives the
        /// height filter. With no model infos it is false.
        /// </summary>
        public bool IsCoverageRequired()
        {
            bool isCoverageRequired = true;
            if (this.GetModelInfos() != null)
            {
                isCoverageRequired = this.GetCoverageInfos().Any();
            }
            return isCoverageRequired;
        }

        /// <summary>
        /// Asks the layer manager for the layers that go with the current model infos.
        /// </summary>
        public IEnumerable<LayerType> GetCoverageLayerTypes()
        {
            return Singleton<LayerInfoManager>.Instance.GetCoverageLayerTypes(this.GetModelInfos());
        }

        /// <summary>
        /// Groups every sensor coverage entry that passes the area-height test by its layer type.
        /// For example, two coverages on one layer and one on another give two keys with lists of 2
        /// and 1. The height is read once and reused for every model.
        /// </summary>
        public Dictionary<LayerType, IList<CoverageInfo>> GetCoverageInfos()
        {
            var coverageInfosForParentObjects = new Dictionary<LayerType, IList<CoverageInfo>>();
            double areaHeightForFloorPlan = FloorPlanScaleFactorProvider.GetAreaHeight(this.ParentGraphicalItem);
            foreach (var modelInfo in this.GetModelInfos())
            {
                var coverageInfos = modelInfo.SensorCoverageInfos.Where(coverage => CoverageShapeDimensionHelper.IsCoverageRequired(coverage, areaHeightForFloorPlan));
                foreach (var coverage in coverageInfos)
                {
                    var layerType = Singleton<LayerInfoManager>.Instance.GetLayerType(coverage, modelInfo);
                    if (coverageInfosForParentObjects.ContainsKey(layerType))
                    {
                        coverageInfosForParentObjects[layerType].Add(coverage);
                    }
                    else
                    {
                        coverageInfosForParentObjects.Add(layerType, new List<CoverageInfo>() { coverage });
                    }
                }
            }

            return coverageInfosForParentObjects;
        }

        /// <summary>
        /// At most one model info is returned. The constructor's load model takes priority;
        /// otherwise a smart-lamp parent supplies its lamp model; in every other case the list is
        /// empty.
        /// </summary>
        private IList<ModelInfo> GetModelInfos()
        {
            var modelInfos = new List<ModelInfo>();
            if (this.loadModelInfo != null)
            {
                modelInfos.Add(this.loadModelInfo);
            }
            else if (this.ParentGraphicalItem != null && this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SmartLamp)
            {
                var smartLamp = (this.ParentGraphicalItem as GraphicalSmartLamp).AssociatedDomainObject;
                modelInfos.Add(smartLamp.SmartLampInfo.ModelInfo);
            }

            return modelInfos;
        }
    }
}
