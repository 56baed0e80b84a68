/*
 * Implements the behaviour shared by every floor-plan shape as a DrawingVisual that wraps a typed
 * shape-data object and links to a parent graphical item. Redrawing goes through RefreshDrawing,
 * which opens the visual's render context, pushes ShapeTransform and calls Draw; Draw layers
 * highlighting, trackers and the rotation anchor, while subclasses supply geometry, bounds and
 * tracker lists. When a grouping engine is set and claims an operation, the public selection,
 * draw, move, commit, transform, rotation, centroid and bounds calls hand that work to the engine
 * instead of the Internal methods. Handlers on the shape data, the parent item and the
 * dependent-shape collection keep the cached pen and brush, notifications and deletion in step,
 * and Dispose detaches them all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Automation;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Converters;
using Belridor.Gulliver.FloorPlan.Grouping;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// An abstract base class, designed to be inherited by all concrete shapes used to implement
    /// a Floor Plan. Acts as the <see cref="IShape"/> and <see cref="IDrawableShape"/> implementation.
    /// </summary>
    /// <typeparam name="T">The data object encapsulating information for this shape.</typeparam>
    /// <remarks>Creation-date: 09/03/2011</remarks>
    public abstract class Shape<T> : DrawingVisual, INotifyPropertyChanged, IDrawableShape, IShape, IDisposable, IAnimatable
           where T : IShapeData
    {
        #region Static Variables

        /// <summary>
        /// Area of the tracker width.
        /// </summary>
        protected static double TrackerWidth = Singleton<FloorPlanShapeConfigurationManager>.Instance.TrackerShapeConfiguration.ShapeDimension.Width;

        #endregion Static Variables

        #region Private Variables

        /// <summary>
        /// Value indicating if event for the Property Changed have to be suppressed or not.
        /// </summary>
        private bool suppressEvent = false;

        /// <summary>
        /// DeleteShape sets this the first time it runs, so repeated DeleteShape calls raise
        /// IsDeleted only once; nothing else in this class reads or clears it.
        /// </summary>
        private bool isMarkedForDeletion;

        /// <summary>
        /// Backing store for the <see cref="SupportedFeatureType"/> property.
        /// </summary>
        private SupportedFeatureType supportedFeatureType;

        /// <summary>
        /// Backing store for the <see cref="DependentShapes"/> property.
        /// </summary>
        private ObservableCollection<IDrawableShape> dependentShapes;

        /// <summary>
        /// Backing store for the <see cref="ShapeTransform"/> property.
        /// </summary>
        private Transform shapeTransform;

        /// <summary>
        /// Backing store for the <see cref="BoundingFrame"/> property.
        /// </summary>
        private Rect boundingFrame = Rect.Empty;

        /// <summary>
        /// The grouping engine this shape belongs to, if any.
        /// </summary>
        protected IGroupingEngine groupingEngine;

        #endregion Private Variables

        #region Events
        /// <summary>
        /// Event that is thrown when a property in this class changes value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method to fire the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised while SuppressEvent is true. The null check covers a shape with no
            // listeners, and also one whose handlers Dispose has already stripped.
            if (!SuppressEvent && PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Abstract Members

        /// <summary>
        /// Updates the position of the tracker at the given index.
        /// </summary>
        /// <param name="trackerIndex">The index of the tracker.</param>
        /// <param name="point">The new tracker point.</param>
        /// <param name="refreshDrawing">Causes the shape to be redrawn afterwards.</param>
        /// <returns>The resulting geometry.</returns>
        public abstract Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing);

        #endregion Abstract Members

        #region Interface Implementations

        /// <summary>
        /// Gets the label for this shape.
        /// </summary>
        public virtual string Label
        {
            get
            {
                // The cast depends on GraphicalItemType: fixture assignments show their associated
                // fixture name, fixture groups show their fixture group name, and every other type
                // is read as a BindableBase name. With no parent item the label stays empty, and
                // ToString then falls back to the type name.
                string label = string.Empty;

                if (ParentGraphicalItem != null)
                {
                    if (ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Assigned_Fixture)
                    {
                        label = ((GraphicalFixtureAssignment)ParentGraphicalItem).AssociatedFixtureName;
                    }
                    else if (ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureGroup)
                    {
                        label = ((GraphicalSwitchLegGroup)ParentGraphicalItem).AssociatedFixtureGroupName;
                    }
                    else
                    {
                        label = ((BindableBase)ParentGraphicalItem).Name;
                    }
                }

                return label;
            }
        }

        /// <summary>
        /// Backing value for IsMouseDirectlyOver; only the setter below changes it, and a
        /// notification is raised only when the value actually flips.
        /// </summary>
        private bool isMouseDirectlyOver;

        /// <summary>
        /// Checks whether the mouse is over the shape or not.
        /// </summary>
        public bool IsMouseDirectlyOver
        {
            get
            {
                return isMouseDirectlyOver;
            }
            set
            {
                if (isMouseDirectlyOver != value)
                {
                    isMouseDirectlyOver = value;
                    OnPropertyChanged("IsMouseDirectlyOver");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the shape is in the process of being deleted or not.
        /// </summary>
        public bool IsDeleting { get; set; }

        /// <summary>
        /// Backing value for IsSelected. The setter writes it before the grouping engine or the
        /// redraw runs, because Draw and CanShowRotationAnchor read IsSelected to decide whether to
        /// draw trackers and the anchor.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Gets or sets a value indicating whether this shape is selected or not.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    // In data-only rendering mode nothing is styled or redrawn, but the
                    // notification below is still raised so bound views and handlers stay in step.
                    if (!FloorPlanRenderer.Instance.IsOnlyDataMode)
                    {
                        // A group that claims selection receives the canvas and the new state and
                        // handles the whole group. Otherwise this shape restyles and redraws
                        // itself alone, and that redraw is what draws or removes its trackers and
                        // rotation anchor.
                        if (groupingEngine != null && groupingEngine.IsGroupOperation(GroupingOperation.Selection))
                        {
                            groupingEngine.PerformOperation(GroupingOperation.Selection, GetParentDrawingCanvas(), isSelected);
                        }
                        else
                        {
                            ApplySelectionStyles();
                            RefreshDrawing();
                        }
                    }

                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Gets or sets the supported feature type, i.e. whether the shape is to be used for selection, transparency, connections or links.
        /// </summary>
        public virtual SupportedFeatureType SupportedFeatureType
        {
            get
            {
                // The connect-cursor flag is masked out only under all of these conditions: the
                // canvas's active handler is the connect handler, a parent item exists, its type
                // does not support connections, and that type is not one that still needs
                // selection. For example, Selection|ConnectCursor then reads back as Selection.
                // The stored value is never changed, so leaving connect mode restores the flag.
                if (IsParentCanvasInConnectionModeAndConnectionNotSupported() && !ParentGraphicalItem.GraphicalItemType.IsConnectionNotSupportedButSelectionRequired())
                {
                    return supportedFeatureType & ~SupportedFeatureType.ConnectCursor;
                }

                return supportedFeatureType;
            }

            set
            {
                // Stored exactly as given; the connection-mode masking is applied only when the
                // value is read.
                supportedFeatureType = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether shape can exist without domain object or not.
        /// </summary>
        public bool CanExistWithoutDomainObject { get; set; }

        /// <summary>
        /// Gets or sets the line width for a specific shape.
        /// </summary>
        public double LineWidth
        {
            get
            {
                // These style properties read and write straight through to ShapeData. A write
                // reaches the cached BorderPen or FillBrush only if ShapeData raises
                // PropertyChanged for it, because ShapeData_PropertyChanged is what clears the
                // cache.
                return ShapeData.LineWidth;
            }

            set
            {
                this.ShapeData.LineWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return ShapeData.FillColor;
            }

            set
            {
                this.ShapeData.FillColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return ShapeData.BorderColor;
            }

            set
            {
                this.ShapeData.BorderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the dash.
        /// </summary>
        public double DashWidth
        {
            get
            {
                return ShapeData.DashWidth;
            }

            set
            {
                this.ShapeData.DashWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the offset of the dash.
        /// </summary>
        public double DashOffset
        {
            get
            {
                return ShapeData.DashOffset;
            }

            set
            {
                this.ShapeData.DashOffset = value;
            }
        }

        /// <summary>
        /// Backing store for the border pen.
        /// </summary>
        private Pen borderPen;

        /// <summary>
        /// Gets the border pen.
        /// </summary>
        public Pen BorderPen
        {
            get
            {
                if (borderPen == null)
                {
                    // The pen is built on first read and cached. Its brush starts fully opaque and
                    // is then set to the stored border opacity, so a level applied earlier by
                    // UpdateOpactity survives when a style change forces the pen to be rebuilt.
                    borderPen = new Pen(
                        new SolidColorBrush
                        {
                            Color = this.BorderColor,
                            Opacity = 1.0
                        },
                        LineWidth);

                    // A dash pattern is used only for a positive DashWidth; zero or a negative
                    // value leaves the pen solid. WPF measures DashStyle entries in multiples of
                    // the pen thickness, and the entries alternate dash and gap. So DashWidth 3
                    // and DashOffset 2 on a LineWidth 2 pen give 6-unit dashes with 4-unit gaps.
                    if (DashWidth > 0)
                    {
                        // Set up style for dashed pens
                        var dashStyle = new DashStyle(new List<double> { DashWidth, DashOffset }, 0d);
                        borderPen.DashStyle = dashStyle;
                        // Round caps are drawn on both ends of every dash.
                        borderPen.DashCap = PenLineCap.Round;
                    }

                    // Assign the current opacity level
                    borderPen.Brush.Opacity = borderBrushOpacity;
                }

                return borderPen;
            }
        }

        /// <summary>
        /// Backing store for the fill brush.
        /// </summary>
        private Brush fillBrush;

        /// <summary>
        /// Gets or sets the fill brush.
        /// </summary>
        public Brush FillBrush
        {
            get
            {
                // Created on first read with the stored fill opacity, so a level set by
                // UpdateOpactity carries over. A FillColor change clears the cache, and the next
                // read rebuilds the brush from the current colour.
                if (fillBrush == null)
                {
                    fillBrush = new SolidColorBrush { Color = this.FillColor, Opacity = this.fillBrushOpacity };
                }

                return fillBrush;
            }

            set
            {
                // An assigned brush replaces the cached one until the next FillColor change clears
                // it. If the brush is frozen, UpdateOpactity leaves its opacity unchanged.
                fillBrush = value;
            }
        }

        /// <summary>
        /// Gets or sets an indicator as to whether shapes can be placed on top of each other or not.
        /// </summary>
        public bool IsOverlappingAllowed { get; set; }

        /// <summary>
        /// Gets or sets the decorator for this shape.
        /// </summary>
        public IDecorator Decorator { get; set; }

        /// <summary>
        /// Returns the trackerRectangles
        /// </summary>
        public virtual List<Tracker> TrackerRectangles
        {
            // The base shape has no trackers and returns a new empty list on every read. Code that
            // edits the list, such as UpdateTracker, depends on an override that returns the same
            // stored list each time.
            get { return new List<Tracker>(); }
        }

        /// <summary>
        /// Gets a collections of all the shapes directly underneath this item.
        /// </summary>
        /// <value>A <see cref="ObservableCollection{T}"/> object continaing a list of all associated shapes.</value>
        public ObservableCollection<IDrawableShape> DependentShapes
        {
            get
            {
                if (dependentShapes == null)
                {
                    // The collection is created on first read, and the collection-change handler
                    // is attached at that moment. From then on, every Add and Remove reaches
                    // DependentShapes_CollectionChanged.
                    dependentShapes = new ObservableCollection<IDrawableShape>();
                    HookDependentShapesCollectionChange(false);
                }

                return dependentShapes;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this shape is resizable or not
        /// </summary>
        public virtual bool IsResizable => true;

        /// <summary>
        /// Gets the origin of this shape.
        /// </summary>
        public virtual Point Origin
        {
            get { return new Point(0d, 0d); }
        }

        /// <summary>
        /// Gets the graphical item type of the parent graphical item.
        /// </summary>
        private GraphicalItemType GraphicalItemType
        {
            get
            {
                // Reports Unknown when no parent item is set, so callers need no null check.
                if (ParentGraphicalItem == null)
                {
                    return GraphicalItemType.Unknown;
                }

                return ParentGraphicalItem.GraphicalItemType;
            }
        }

        /// <summary>
        /// Gets or sets the layer type of this shape.
        /// </summary>
        public LayerType LayerType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether transparency is allowed for this shape.
        /// </summary>
        public bool IsTransparencyAllowed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this shape can intersect itself.
        /// </summary>
        public bool CanSelfIntersect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this shape is highlighted.
        /// </summary>
        public virtual bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }

            set
            {
                // Highlighting only affects drawing, so the setter redraws on a real change and
                // raises no property notification.
                if (isHighlighted != value)
                {
                    isHighlighted = value;
                    RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this shape is visible.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the shape this shape depends on.
        /// </summary>
        public IDrawableShape DependeeShape { get; set; }

        /// <summary>
        /// Gets a value indicating whether the shape this shape depends on is visible.
        /// </summary>
        public virtual bool AreAllDependeeVisible
        {
            get
            {
                // A shape with no dependee counts as having all dependees visible; otherwise the
                // single DependeeShape's IsVisible decides.
                if (DependeeShape == null)
                {
                    return true;
                }

                return DependeeShape.IsVisible;
            }
        }

        /// <summary>
        /// Gets or sets the transform applied to this shape.
        /// </summary>
        public Transform ShapeTransform
        {
            get
            {
                return shapeTransform;
            }

            protected set
            {
                // The comparison is by reference: assigning the same transform object does not
                // redraw, while a new object with equal values does.
                if (shapeTransform != value)
                {
                    shapeTransform = value;
                    RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// Gets or sets the bounding frame used by the decorator.
        /// </summary>
        public Rect BoundingFrame
        {
            get
            {
                return boundingFrame;
            }

            set
            {
                // Starts as Rect.Empty and is passed unchanged to the decorator in Draw; this
                // class only stores what callers assign.
                boundingFrame = value;
            }
        }

        /// <summary>
        /// Gets the domain object associated with the parent graphical item.
        /// </summary>
        public virtual ProjectDomainObjectBase UnderneathDomainObject
        {
            get
            {
                // Only a parent implementing IGraphicalDomainObject can yield a domain object; any
                // other parent, or no parent, gives null.
                if (ParentGraphicalItem != null && ParentGraphicalItem is IGraphicalDomainObject)
                {
                    return ((IGraphicalDomainObject)ParentGraphicalItem).GetAssociatedDomainObject();
                }

                return null;
            }

            internal set
            {
            }
        }

        /// <summary>
        /// Gets or sets the anchor alignment.
        /// </summary>
        public AnchorAlignment AnchorAlignment { get; set; }

        /// <summary>
        /// Gets a value indicating whether step rotation is supported.
        /// </summary>
        public virtual bool SupportsStepRotation
        {
            // The base reports step rotation as supported.
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the clip geometry.
        /// </summary>
        Geometry IDrawableShape.Clip
        {
            get
            {
                // This explicit interface member forwards to the visual's own Clip, so a clip set
                // through IDrawableShape applies to the rendered drawing.
                return base.Clip;
            }

            set
            {
                base.Clip = value;
            }
        }

        #endregion Interface Implementations

        #region Fields

        /// <summary>
        /// Indicates that the instance is in a newly created state.
        /// </summary>
        protected bool isNew = true;

        /// <summary>
        /// Backing stores for the fill and border opacity levels.
        /// </summary>
        private double fillBrushOpacity = 1.0;
        /// <summary>
        /// The opacity levels are kept separately from the brushes so that rebuilt pens and brushes
        /// pick up the last level UpdateOpactity applied; both start fully opaque.
        /// </summary>
        private double borderBrushOpacity = 1.0;

        /// <summary>
        /// Set at the end of Dispose(bool). Both Dispose overloads check it, so a second call does
        /// nothing.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Backing value for IsHighlighted; Draw reads it through the property to decide whether
        /// DrawHighligting runs.
        /// </summary>
        private bool isHighlighted;

        /// <summary>
        /// The collection of ui elements associated with the shape.
        /// </summary>
        protected List<UIElement> uiChildren;

        #endregion Fields

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Shape{T}"/> class.
        /// </summary>
        /// <param name="shapeData">Data encapsulating information required to create this shape.</param>
        protected Shape(T shapeData)
        {
            // ShapeData is assigned through its setter, so the shape-data change handler is
            // attached from the start. Every shape begins with selection, context menu, move,
            // delete and copy enabled, transparency and overlapping allowed, an empty UI-children
            // list and top anchor alignment. IsVisible and IsSelected start false.
            this.ShapeData = shapeData;
            this.CanExistWithoutDomainObject = false;
            this.SupportedFeatureType = SupportedFeatureType.Selection | SupportedFeatureType.ContextMenu | SupportedFeatureType.Move | SupportedFeatureType.Delete | SupportedFeatureType.Copy;

            this.IsTransparencyAllowed = true;
            this.IsOverlappingAllowed = true;

            this.uiChildren = [];

            this.AnchorAlignment = AnchorAlignment.Top;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the shape is disposed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>
        /// Backing store for the <see cref="ParentGraphicalItem" /> property.
        /// </summary>
        protected GraphicalObjectBase parentGraphicalItem;

        /// <summary>
        /// Gets or sets an object that is associated with the controller.
        /// </summary>
        /// <value>The renderee object.</value>
        public virtual GraphicalObjectBase ParentGraphicalItem
        {
            get
            {
                return this.parentGraphicalItem;
            }

            set
            {
                // Assignment always goes through SetParentGraphicalItem with hooking enabled, so
                // the old item's handler is detached and the new item's handler is attached.
                SetParentGraphicalItem(value);
            }
        }

        #endregion

        #region Backing Stores

        /// <summary>
        /// A value indicating whether events are to be suppressed or not.
        /// </summary>
        protected bool SuppressEvent
        {
            get
            {
                return this.suppressEvent;
            }

            set
            {
                // Only OnPropertyChanged reads this flag. While it is true, every notification of
                // this shape is dropped rather than queued, so listeners never learn of changes
                // made during that time.
                this.suppressEvent = value;
            }
        }

        #endregion

        #region Grouping

        /// <summary>
        /// Gets the shape owning the group this shape belongs to, or this shape itself if not grouped.
        /// </summary>
        /// <returns>The owner shape.</returns>
        public IDrawableShape GetOwnerShape()
        {
            // Without a grouping engine the shape is its own owner; a grouped shape reports the
            // engine's owner. CanShowRotationAnchor compares the owner with this shape, so only
            // the owner draws the anchor.
            if (groupingEngine != null)
            {
                return groupingEngine.GroupOwnerShape;
            }

            return this;
        }

        /// <summary>
        /// Sets the grouping engine for this shape.
        /// </summary>
        /// <param name="groupingEngine">The grouping engine, or null to leave the current group.</param>
        public void SetGroupingEngine(IGroupingEngine groupingEngine)
        {
            // The field is replaced before the engine is called. Passing null removes the shape
            // from its previous engine, as Dispose does. Switching directly from one engine to
            // another calls only AddShapeInGroup on the new engine.
            IGroupingEngine previousGroupingEngine = this.groupingEngine;
            this.groupingEngine = groupingEngine;
            if (this.groupingEngine != null)
            {
                this.groupingEngine.AddShapeInGroup(this);
                return;
            }

            if (previousGroupingEngine != null)
            {
                previousGroupingEngine.RemoveShapeFromGroup(this);
            }
        }

        /// <summary>
        /// Applies the selection styles to this shape.
        /// </summary>
        public virtual void ApplySelectionStyles()
        {
        }

        /// <summary>
        /// Adds the coverage range for an RF device.
        /// </summary>
        public virtual void AddCoverageRangeForRFDevice()
        {
        }

        #endregion Grouping

        #region Hook Property Changes

        /// <summary>
        /// Hooks the or unhooks the parent graphical item property change.
        /// Assumption - If it is call to unhook then it will be called before setting new parentGraphical item to null or new value.
        /// </summary>
        /// <param name="isOnlyUnhookEventHandler">if set to <c>true</c> [is only unhook event handler].</param>
        protected void HookParentGraphicalItemPropertyChange(bool isOnlyUnhookEventHandler)
        {
            // The handler is always detached first and reattached only on request, so it is never
            // attached twice. Because this works on the current field, an unhook must run before
            // the field is replaced, which is the order SetParentGraphicalItem uses.
            if (parentGraphicalItem != null)
            {
                parentGraphicalItem.PropertyChanged -= new PropertyChangedEventHandler(this.parentGraphicalItem_PropertyChanged);

                if (!isOnlyUnhookEventHandler)
                {
                    parentGraphicalItem.PropertyChanged += new PropertyChangedEventHandler(this.parentGraphicalItem_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Hooks the or unhooks the dependent shapes collection change.
        /// Assumption - If it is call to unhook then it will be called before setting new dependentshapes to null or new value.
        /// </summary>
        /// <param name="isOnlyUnhookEventHandler">if set to <c>true</c> [is only unhook event handler].</param>
        protected void HookDependentShapesCollectionChange(bool isOnlyUnhookEventHandler)
        {
            // Uses the same detach-then-attach pattern as the parent-item hook. Nothing happens
            // until DependentShapes has created the collection.
            if (dependentShapes != null)
            {
                dependentShapes.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.DependentShapes_CollectionChanged);
                if (!isOnlyUnhookEventHandler)
                {
                    dependentShapes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.DependentShapes_CollectionChanged);
                }
            }
        }

        /// <summary>
        /// add or remove dependentshapes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void DependentShapes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // ObservableCollection raises one event per Add or Remove, so only the first item of
            // NewItems or OldItems is read. A new dependent gets this shape's property-change
            // handler, which watches for its deletion, and its visibility is then brought in line
            // with this shape. Reset, Replace and Move actions are not handled here.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                INotifyPropertyChanged inotify = e.NewItems[0] as INotifyPropertyChanged;
                if (inotify != null)
                {
                    inotify.PropertyChanged += new PropertyChangedEventHandler(dependentShape_PropertyChanged);
                }
                AddOrRemoveDependentShape(e.NewItems[0] as IDrawableShape);
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                // Removal only detaches the handler; visibility and disposal of the removed shape
                // are left to whoever removed it.
                INotifyPropertyChanged inotify = e.OldItems[0] as INotifyPropertyChanged;
                if (inotify != null)
                {
                    inotify.PropertyChanged -= new PropertyChangedEventHandler(dependentShape_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Brings a newly added dependent's visibility in line with this shape. If this shape is
        /// visible and the dependent is hidden although all its dependees are visible, this shape's
        /// canvas resets it. If this shape is hidden and the dependent is visible, the dependent's
        /// own canvas resets it. Other combinations are left unchanged.
        /// </summary>
        private void AddOrRemoveDependentShape(IDrawableShape dependentShape)
        {
            if (IsVisible)
            {
                if (dependentShape.AreAllDependeeVisible && !dependentShape.IsVisible)
                {
                    DrawingCanvas parentCanvas = GetParentDrawingCanvas();
                    if (parentCanvas != null)
                    {
                        parentCanvas.DrawingLayerController.ResetItemVisiblityInLayer(dependentShape);
                    }
                }
            }
            else if (dependentShape.IsVisible)
            {
                DrawingCanvas parentCanvas = dependentShape.GetParentDrawingCanvas();
                if (parentCanvas != null)
                {
                    parentCanvas.DrawingLayerController.ResetItemVisiblityInLayer(dependentShape);
                }
            }
        }

        /// <summary>
        /// Dependents the shape_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected virtual void dependentShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A dependent that raises IsDeleted is removed from the collection. That raises a
            // Remove event, which detaches this handler from it.
            if (e.PropertyName == "IsDeleted")
            {
                this.DependentShapes.Remove(sender as IDrawableShape);
            }
        }

        /// <summary>
        /// Parents the graphical item_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event Arguments.</param>
        protected virtual void parentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Name changes are re-raised as Text for bindings on this shape.
            if (e.PropertyName == "Name")
            {
                OnPropertyChanged("Text");
            }
            else if (e.PropertyName == "IsDeleted")  // If domain object is deleted - then delete shape (this will dispose the shape)
            {
                // Deletion of the domain object tears the shape down in a fixed order. The
                // dependents are copied and the collection cleared first, so Dispose below finds
                // none, and they are disposed from the copy afterwards. The shape then leaves the
                // canvas and stops listening to the parent item. IsDeleted is raised before
                // Dispose strips all listeners, so dependees watching this shape can still drop
                // it.
                List<IDrawableShape> aux = new List<IDrawableShape>(DependentShapes);
                DependentShapes.Clear();
                DrawingCanvas parentCanvas = GetParentDrawingCanvas();
                if (parentCanvas != null)
                {
                    parentCanvas.DeleteShape(this);
                }
                HookParentGraphicalItemPropertyChange(true);
                OnPropertyChanged("IsDeleted");
                this.Dispose();
                aux.ForEach(dShape => dShape.Dispose());
                return;
            }
            else if (e.PropertyName == "CreateReferenceText")
            {
                // Reference text is created only for shapes with the Connection or DeviceContainer
                // feature, and only when a parent canvas exists. The return skips the forwarding
                // check below.
                if ((this.SupportedFeatureType & SupportedFeatureType.Connection) == SupportedFeatureType.Connection || (this.SupportedFeatureType & SupportedFeatureType.DeviceContainer) == SupportedFeatureType.DeviceContainer)
                {
                    DrawingCanvas canvas = GetParentDrawingCanvas();
                    canvas?.CreateAndAddReferenceText(ParentGraphicalItem as GraphicalDomainObjectBase, this);
                }
                return;
            }
            else if (this.IsRaisePropertyChangeRequired(e.PropertyName))
            {
                // Whitelisted parent-item changes are forwarded under the same name, so listeners
                // on the shape see them without subscribing to the parent item.
                OnPropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// Lists the parent-item property names that OnPropertyChanged repeats on this shape; any
        /// other name, including null, is not forwarded.
        /// </summary>
        private bool IsRaisePropertyChangeRequired(string propertyName)
        {
            switch (propertyName)
            {
                case "ReferenceTextUpdated":
                case "DrawingDataReCreated":
                case "AssociatedAreaTemplate":
                case "IsAreaTemplateValid":
                case "IsInstanceArea":
                case "LinkAssignedTo":
                case "OblaniaCableInfo":
                case "ObservableAssignedRFIAreaAssociations":
                case "ObservableDomainObjectAssociations":
                case "PowerInformationUpdated":
                case "PoweredByUpdated":
                case "IsSetAsEmergency":
                case "HideShape":
                case "AssociatedRiser":
                case "MultiplierCount":
                    return true;
                default:
                    return false;
            }
        }
        #endregion Hook Property Changes

        #region Methods

        /// <summary>
        /// Method to get shape data for this shape
        /// </summary>
        /// <returns>Returns shape data</returns>
        public virtual IShapeData GetShapeData()
        {
            // Returns the typed ShapeData through the untyped interface; Draw passes this to the
            // decorator.
            return ShapeData;
        }

        /// <summary>
        /// Chooses a resize cursor for a tracker from the directions to its two neighbours,
        /// treating the list as a ring: the last tracker's next is the first, and the first's
        /// previous is the last. The cursor angle is the midpoint of the two direction angles. For
        /// trackers (10,10), (20,10), (20,20), (10,20) at index 0, the next direction is 180 and
        /// the previous is 270, so the midpoint 225 gives SizeNWSE. An index out of range returns
        /// null.
        /// </summary>
        public virtual Cursor GetTrackerCursor(int trackerIndex)
        {
            List<Tracker> trackers = TrackerRectangles;
            if (trackerIndex >= 0 && trackerIndex < trackers.Count)
            {
                int nextTrackerIndex = trackerIndex + 1 < trackers.Count ? trackerIndex + 1 : 0;
                int previousTrackerIndex = trackerIndex - 1 >= 0 ? trackerIndex - 1 : trackers.Count - 1;
                Tracker nextTracker = trackers[nextTrackerIndex];
                Tracker previousTracker = trackers[previousTrackerIndex];
                Tracker currentTracker = trackers[trackerIndex];

                double slopeAngleInDegreesWithXAxisToNextTracker = GetAngleBetweenTwoPointsWithYAxis(currentTracker.GetTrackerPoint(), nextTracker.GetTrackerPoint());
                double slopeAngleInDegreesWithXAxisToPreviousTracker = GetAngleBetweenTwoPointsWithYAxis(currentTracker.GetTrackerPoint(), previousTracker.GetTrackerPoint());
                // Half the absolute difference, added to the smaller angle, gives the midpoint.
                // With a single tracker, both neighbours are the tracker itself, both angles are
                // NaN, and the cursor falls back to SizeAll.
                double averageCursorAngle = Math.Abs((slopeAngleInDegreesWithXAxisToNextTracker - slopeAngleInDegreesWithXAxisToPreviousTracker) / 2);
                double cursorAngle = slopeAngleInDegreesWithXAxisToNextTracker > slopeAngleInDegreesWithXAxisToPreviousTracker ? slopeAngleInDegreesWithXAxisToPreviousTracker + averageCursorAngle : slopeAngleInDegreesWithXAxisToNextTracker + averageCursorAngle;
                return GetCursorForAngle(cursorAngle);
            }

            return null;
        }

        /// <summary>
        /// Maps an angle in degrees to one of four resize cursors, using 45-degree sectors centred
        /// on 0, 45, 90 and 135 and their opposites. For example, 100 falls between 67.5 and 112.5
        /// and gives SizeNS. NaN, negative values and values above 360 match no sector and leave
        /// SizeAll.
        /// </summary>
        private Cursor GetCursorForAngle(double angle)
        {
            Cursor cursor = Cursors.SizeAll;
            if ((angle >= 0 && angle < 22.5) || (angle >= 157.5 && angle < 202.5) || (angle >= 337.5 && angle <= 360))
            {
                cursor = Cursors.SizeWE;
            }
            else if ((angle >= 22.5 && angle < 67.5) || (angle >= 202.5 && angle < 247.5))
            {
                cursor = Cursors.SizeNWSE;
            }
            else if ((angle >= 67.5 && angle < 112.5) || (angle >= 247.5 && angle < 292.5))
            {
                cursor = Cursors.SizeNS;
            }
            else if ((angle >= 112.5 && angle < 157.5) || (angle >= 292.5 && angle < 337.5))
            {
                cursor = Cursors.SizeNESW;
            }
            return cursor;
        }

        /// <summary>
        /// Returns the angle, in degrees, between the vector from firstPoint to secoundPoint and
        /// the horizontal vector from firstPoint to the point at x = 0 on the same row. Acos gives
        /// 0 to 180; when the second point lies below (greater Y), the result is mirrored to 360
        /// minus that. So first (10,10) and second (10,20) give 90, then 270. Coincident points, or
        /// a first point at x = 0, divide by zero and return NaN.
        /// </summary>
        private double GetAngleBetweenTwoPointsWithYAxis(Point firstPoint, Point secoundPoint)
        {
            Point yPoint = new Point(0, firstPoint.Y);
            double admx = yPoint.X - firstPoint.X;
            double admy = yPoint.Y - firstPoint.Y;
            double dmx = secoundPoint.X - firstPoint.X;
            double dmy = secoundPoint.Y - firstPoint.Y;

            double magnitudeOfAPoint = Math.Sqrt((admx * admx) + (admy * admy));
            double magnitudeOfBPoint = Math.Sqrt((dmx * dmx) + (dmy * dmy));
            double angle = Math.Acos(((admx * dmx) + (admy * dmy)) / (magnitudeOfAPoint * magnitudeOfBPoint)) * (180.0 / Math.PI);
            if (!double.IsNaN(angle) && secoundPoint.Y > yPoint.Y)
            {
                angle = 360 - angle;
            }

            return angle;
        }

        /// <summary>
        /// Updates the <see cref="Tracker"/> associated with the given trackerindex to the new position.
        /// </summary>
        /// <param name="trackerIndex">The index to set the tracker</param>
        /// <param name="xCoordinate">X - coordinate of the tracker</param>
        /// <param name="yCoordinate">Y - coordinate of the tracker</param>
        /// <param name="width">the width to set to tracker</param>
        /// <param name="fillBrush">The fill brush.</param>
        protected void UpdateTracker(int trackerIndex, double xCoordinate, double yCoordinate, double width, Brush fillBrush = null)
        {
            // An index of -1, an index past the end, or an empty list leave the trackers
            // untouched. The replacement is made by removal and insertion at the same index, which
            // keeps the order that GetTrackerCursor relies on.
            if (trackerIndex == -1 || this.TrackerRectangles.Count == 0 || trackerIndex >= this.TrackerRectangles.Count)
            {
                // Don't update anything for invalid tracker index or if tracker is not found
                return;
            }

            this.TrackerRectangles.RemoveAt(trackerIndex);                   // Remove the tracker at the index
            // The new tracker is always full style and takes the given fill brush, which may be
            // null.
            Tracker tracker = new Tracker(xCoordinate, yCoordinate, width, TrackerStyle.Full)
            {
                FillBrush = fillBrush
            };
            this.TrackerRectangles.Insert(trackerIndex, tracker);         // Using the index, insert tracker at the same position in the list
        }

        /// <summary>
        /// Request to this shape object to perform hit-test against a geometry and collect result in a GeometryHitTestResult object.
        /// </summary>
        /// <param name="hitTestParameters">
        /// Parameters for hit-testing with a geometry against this shape, which is also
        /// used to store hit-test results.  See Remarks.
        /// </param>
        /// <returns>GeometryHitTestResult.</returns>
        /// <exclude/>
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            // An uncommitted displayable shape never registers a hit. Otherwise the parameters
            // must implement IShapeHitTestParameter, must not list this shape as excluded, and
            // must share at least one feature flag with SupportedFeatureType. For example, a
            // Selection|Move shape answers a Selection query but not a Connection-only one.
            // Feature-typed parameters then choose the intersection rule, and other shape
            // parameters use plain intersection.
            GeometryHitTestResult hitTestResult = null;
            if (!(this is IDisplayableWithoutCommit) || ((IDisplayableWithoutCommit)this).IsCommited)
            {
                if (hitTestParameters is IShapeHitTestParameter shapeHitTestParameter && !shapeHitTestParameter.ShapesToExclude.Contains(this))
                {
                    // The flags are read through the property, so the connect-mode masking also
                    // applies to hit testing.
                    SupportedFeatureType hitFeatureTypeSupported = this.SupportedFeatureType & shapeHitTestParameter.SupportedFeatureType;
                    if (hitFeatureTypeSupported != SupportedFeatureType.None && (shapeHitTestParameter.SupportedFeatureType & hitFeatureTypeSupported) == hitFeatureTypeSupported)
                    {
                        if (hitTestParameters is SupportedFeatureTypeGeometryHitTestParameter featureTypeGeometryHitTestParameter)
                        {
                            hitTestResult = GeometryHitTestCore(hitTestParameters, featureTypeGeometryHitTestParameter);
                        }
                        else
                        {
                            hitTestResult = CheckForHitTestParametersForIntersection(hitTestParameters) ? new GeometryHitTestResult(this, IntersectionDetail.Intersects) : null;
                        }
                    }
                }
            }

            return hitTestResult;
        }

        /// <summary>
        /// Hit testing core for <see cref="GeometryHitTestParameters"/>.
        /// </summary>
        /// <param name="hitTestParameters">The <see cref="GeometryHitTestParameters"/> to perform hit testing.</param>
        /// <returns>Returns <see cref="GeometryHitTestResult"/> instance if hits, otherwise null.</returns>
        public GeometryHitTestResult GeometryHitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            // Public entry for callers that already hold geometry parameters. Anything other than
            // feature-typed parameters yields null, because the private overload needs an
            // intersection type.
            SupportedFeatureTypeGeometryHitTestParameter featureTypeGeometryHitTestParameter = hitTestParameters as SupportedFeatureTypeGeometryHitTestParameter;
            return GeometryHitTestCore(hitTestParameters, featureTypeGeometryHitTestParameter);
        }

        private GeometryHitTestResult GeometryHitTestCore(GeometryHitTestParameters hitTestParameters, SupportedFeatureTypeGeometryHitTestParameter featureTypeGeometryHitTestParameter)
        {
            GeometryHitTestResult hitTestResult = null;
            if (featureTypeGeometryHitTestParameter != null)
            {
                // ContainCentroid reports FullyInside when the shape's containment point lies
                // inside the query geometry's fill. Intersect and FullContains use the checks
                // below, and any other intersection type returns null.
                if (featureTypeGeometryHitTestParameter.IntersectionType == GeometryIntersectionType.ContainCentroid)
                {
                    if (hitTestParameters.HitGeometry.FillContains(GetShapePointFor(ShapePointTypes.Containment)))
                    {
                        hitTestResult = new GeometryHitTestResult(this, IntersectionDetail.FullyInside);
                    }
                }
                else if (featureTypeGeometryHitTestParameter.IntersectionType == GeometryIntersectionType.Intersect)
                {
                    hitTestResult = CheckForHitTestParametersForIntersection(hitTestParameters) ? new GeometryHitTestResult(this, IntersectionDetail.Intersects) : null;
                }
                else if (featureTypeGeometryHitTestParameter.IntersectionType == GeometryIntersectionType.FullContains)
                {
                    hitTestResult = CheckForHitTestParametersForFullContainment(hitTestParameters) ? new GeometryHitTestResult(this, IntersectionDetail.FullyContains) : null;
                }
            }

            return hitTestResult;
        }

        private bool CheckForHitTestParametersForIntersection(GeometryHitTestParameters hitTestParameters)
        {
            IntersectionDetail intersectionDetail;
            // Snapping queries are tested against the shape's snapping geometry, and all others
            // against its complete geometry. Any outcome other than Empty or NotCalculated counts
            // as a hit: Intersects, FullyInside or FullyContains.
            if (hitTestParameters is IShapeHitTestParameter shapeHitTestParameter && shapeHitTestParameter.SupportedFeatureType.IsSupportedFeatureTypeSnapping())
            {
                intersectionDetail = hitTestParameters.HitGeometry.FillContainsWithDetail(GetShapeGeometry(ShapeGeometryTypes.Snapping));
            }
            else
            {
                intersectionDetail = hitTestParameters.HitGeometry.FillContainsWithDetail(GetShapeGeometry());
            }

            return intersectionDetail != IntersectionDetail.Empty && intersectionDetail != IntersectionDetail.NotCalculated;
        }

        /// <summary>
        /// Checks if the given hit test geometry has fully containing intersection detail.
        /// </summary>
        /// <param name="hitTestParameters">The hit test geometry.</param>
        /// <returns>Returns true if the intersection detail is fully contained else returns false.</returns>
        protected virtual bool CheckForHitTestParametersForFullContainment(GeometryHitTestParameters hitTestParameters)
        {
            // Before testing, the drag-selection geometry is rotated around the shape's rotation
            // point, but only for shapes with the RotateTransform feature and a positive angle.
            // The transform is set on the geometry object that GetShapeGeometry returned. Only
            // FullyContains counts, so a rubber band that merely crosses the shape does not select
            // it.
            Geometry transformedShapeGeometry = GetShapeGeometry(ShapeGeometryTypes.DragSelection);

            if ((this.SupportedFeatureType & SupportedFeatureType.RotateTransform) == SupportedFeatureType.RotateTransform)
            {
                if (this.ShapeData.RotationAngle > 0)
                {
                    Point rotationPoint = GetShapePointFor(ShapePointTypes.Rotation);
                    transformedShapeGeometry.Transform = new RotateTransform(this.ShapeData.RotationAngle, rotationPoint.X, rotationPoint.Y);
                }
            }

            return hitTestParameters.HitGeometry.FillContainsWithDetail(transformedShapeGeometry) == IntersectionDetail.FullyContains;
        }

        /// <summary>
        /// Request to this shape object to perform hit-test against a point and collect result in a PointHitTestResult object.
        /// </summary>
        /// <param name="hitTestParameters">
        /// Parameters for hit-testing with a point against this shape, which is also
        /// used to store hit-test results.  See Remarks.
        /// </param>
        /// <returns>HitTestResult.</returns>
        /// <exclude/>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // Applies the same commit, exclusion and feature-flag filter as geometry hit testing,
            // then runs PointHitTestCore.
            HitTestResult hitTestResult = null;
            if (!(this is IDisplayableWithoutCommit) || ((IDisplayableWithoutCommit)this).IsCommited)
            {
                if (hitTestParameters is IShapeHitTestParameter shapeHitTestParameter && !shapeHitTestParameter.ShapesToExclude.Contains(this))
                {
                    SupportedFeatureType hitFeatureTypeSupported = this.SupportedFeatureType & shapeHitTestParameter.SupportedFeatureType;
                    if (hitFeatureTypeSupported != SupportedFeatureType.None && (shapeHitTestParameter.SupportedFeatureType & hitFeatureTypeSupported) == hitFeatureTypeSupported)
                    {
                        hitTestResult = PointHitTestCore(hitTestParameters);

                        // A selected shape also answers for points on its trackers, because
                        // trackers can lie outside the rendered content that the base point test
                        // checks.
                        if (hitTestResult == null
                            && this.IsSelected
                            && this.TrackerRectangles.Any(traker => traker.Contains(hitTestParameters.HitPoint)))
                        {
                            hitTestResult = new PointHitTestResult(this, hitTestParameters.HitPoint);
                        }
                    }
                }
            }

            return hitTestResult;
        }

        /// <summary>
        /// Hits test core for point hit test parameters.
        /// </summary>
        /// <param name="hitTestParameters">The instance containing the event data.</param>
        /// <returns>Returns <see cref="HitTestResult"/></returns>
        public virtual HitTestResult PointHitTestCore(PointHitTestParameters hitTestParameters)
        {
            // Default point hit testing is the visual's own hit test against its rendered content.
            return base.HitTestCore(hitTestParameters);
        }

        /// <summary>
        /// Implement this method to draw the shape in a particular style.
        /// </summary>
        /// <seealso cref="FillBrush"/>
        /// <seealso cref="BorderPen"/>
        /// <exception cref="ArgumentNullException">context is null.</exception>
        public void Draw(DrawingContext drawingContext)
        {
            // The shape draws with its cached fill brush. If a decorator is set, it draws
            // afterwards with the shape data and BoundingFrame, and the shape is then raised to
            // the top of its container.
            this.Draw(drawingContext, this.FillBrush);

            if (this.Decorator != null)
            {
                this.Decorator.Decorate(drawingContext, this.GetShapeData(), this.BoundingFrame);
                MoveToTop(this);
            }
        }

        /// <summary>
        /// Moves the specified shape to top.
        /// </summary>
        /// <param name="shape">The shape.</param>
        protected virtual void MoveToTop(IDrawableShape shape)
        {
            // A shape inside a composite shape is reordered within that composite. Otherwise it is
            // brought to the top of its layer on the canvas, and without a canvas nothing happens.
            if (this.Parent is CompositeShape compositeShape)
            {
                compositeShape.MoveToTop(this);
                return;
            }

            DrawingCanvas parentCanvas = GetParentDrawingCanvas();
            if (parentCanvas != null)
            {
                parentCanvas.BringShapeToTopInParentLayer(this);
            }
        }

        /// <summary>
        /// Implement this method to draw the shape in a particular style.
        /// </summary>
        /// <param name="drawingContext">Drawing context.</param>
        /// <param name="fillBrush">Fill brush.</param>
        /// <seealso cref="FillBrush"/>
        /// <seealso cref="BorderPen"/>
        /// <exception cref="ArgumentNullException">context is null.</exception>
        public virtual void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            // Draw Highlighted if applicable
            if (this.IsHighlighted)
            {
                // The base draws only overlays, in this order: highlight, trackers when selected,
                // then the rotation anchor. The fillBrush argument is not used here.
                this.DrawHighligting(drawingContext);
            }

            // Draw Tracker if object is selected
            if (this.IsSelected)
            {
                // A group that claims tracker drawing draws the trackers on behalf of the group
                // instead of this shape drawing its own.
                if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.DrawTracker))
                {
                    this.groupingEngine.PerformOperation(GroupingOperation.DrawTracker, this, drawingContext);
                }
                else
                {
                    DrawTracker(drawingContext);
                }
            }

            // Draw the rotation shape
            this.DrawRotationAnchor(drawingContext);
        }

        /// <summary>
        /// Draws the highligting.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        protected virtual void DrawHighligting(DrawingContext drawingContext)
        {
        }

        /// <summary>
        /// Backing store for the rotation anchor shape.
        /// </summary>
        private ShapeRotationProvider rotationDecorator;

        /// <summary>
        /// Draws the rotation anchor if applicable.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        private void DrawRotationAnchor(DrawingContext drawingContext)
        {
            // The anchor is a separate ShapeRotationProvider shape added to the canvas, not part
            // of this visual. It is created on the first draw that allows it, given a zoom-bound
            // scale and the current ShapeTransform, and refreshed on later draws. Any draw that no
            // longer allows it deletes it. Without a canvas, nothing is created.
            if (CanShowRotationAnchor())
            {
                if (rotationDecorator != null)
                {
                    rotationDecorator.RefreshDrawing();
                }
                else
                {
                    DrawingCanvas parentCanvas = GetParentDrawingCanvas();
                    if (parentCanvas != null)
                    {
                        this.rotationDecorator = new ShapeRotationProvider(this, GetRotationShapeTransform(parentCanvas));
                        this.rotationDecorator.ApplyTransform(this.ShapeTransform);
                        this.rotationDecorator.RefreshDrawing();
                        parentCanvas.AddShape(this.rotationDecorator);
                    }
                }
            }
            else
            {
                DeleteRotationDecoratorShape();
            }
        }

        private bool CanShowRotationAnchor()
        {
            // All four conditions must hold: the RotateTransform feature, a selection or area
            // handler active on the canvas, this shape selected, and this shape being its group's
            // owner (an ungrouped shape owns itself).
            return this.SupportedFeatureType.HasRotateTransfrom() && IsInSelectionMode() && this.IsSelected && this.GetOwnerShape().Equals(this);
        }

        private ScaleTransform GetRotationShapeTransform(DrawingCanvas parentCanvas)
        {
            // Both scale factors are bound to the canvas DataContext's ZoomLevel through
            // ScalingConverter, so the anchor's size follows zoom changes without this shape being
            // redrawn.
            ScaleTransform shapeTransform = new ScaleTransform();
            Binding binding = new Binding("DataContext.ZoomLevel")
            {
                Converter = new ScalingConverter(),
                Source = parentCanvas
            };

            BindingOperations.SetBinding(shapeTransform, ScaleTransform.ScaleXProperty, binding);
            BindingOperations.SetBinding(shapeTransform, ScaleTransform.ScaleYProperty, binding);
            return shapeTransform;
        }

        private void DeleteRotationDecoratorShape()
        {
            // Deletes the anchor shape from its canvas and forgets it, so the next permitted draw
            // builds a fresh one.
            if (rotationDecorator != null)
            {
                rotationDecorator.DeleteShape();
                rotationDecorator = null;
            }
        }

        /// <summary>
        /// Draw tracker for shape.
        /// </summary>
        /// <param name="drawingContext">Drawing context.</param>
        internal virtual void DrawTracker(DrawingContext drawingContext)
        {
            // One shared selection pen, sized from LineWidth, is used for every tracker. Its brush
            // is switched to each tracker's border brush before drawing, and trackers without
            // geometry are skipped.
            Pen pen = Singleton<DrawingCommonData>.Instance.GetSelectionTrackerPen(this.LineWidth);

            foreach (Tracker tracker in TrackerRectangles)
            {
                var trackerGeometry = tracker.TrackerGeometry;
                pen.Brush = tracker.BorderBrush;
                if (trackerGeometry != null)
                {
                    drawingContext.DrawGeometry(tracker.FillBrush, pen, trackerGeometry);
                }
            }
        }

        /// <summary>
        /// Updates the position of this shape based upon a 'base' tracker
        /// that is being dragged.
        /// </summary>
        /// <param name="point">Base tracker position.</param>
        public virtual void UpdatePosition(Point point)
        {
        }

        /// <summary>
        /// Appends a point to the collection of points currently composing the shape.
        /// </summary>
        /// <param name="point">Point to append.</param>
        /// <remarks>This method is for use when drawing the shape.</remarks>
        public virtual void AddPoint(Point point)
        {
        }

        /// <summary>
        /// Appends a point to the collection of points currently composing the shape.
        /// </summary>
        /// <param name="index">Index of the shape.</param>
        /// <param name="point">Point to append.</param>
        /// <remarks>This method is for use when drawing the shape.</remarks>
        public virtual void InsertPoint(int index, Point point)
        {
        }

        /// <summary>
        /// Removes a point from the collection of points currently composing the shape.
        /// </summary>
        /// <param name="point">Point to remove.</param>
        /// <remarks>This method is for use when drawing the shape.</remarks>
        public virtual void RemovePoint(Point point)
        {
        }

        /// <summary>
        /// Finalizes a shape that is being drawn.
        /// </summary>
        /// <param name="revertLastPoint">
        /// Set to true to cause the last point to be removed if
        /// not required.
        /// </param>
        /// <param name="normalizeShapeOnly">
        /// Set to true to normalize the shape only and no informs
        /// are required (for altering an existing shape say).
        /// </param>
        /// <returns>True if successful.</returns>
        /// <remarks>This method is for use when drawing the shape.</remarks>
        public bool Commit(bool revertLastPoint = false, bool normalizeShapeOnly = false)
        {
            // A group that claims commit commits on behalf of the whole group, and its result is
            // unboxed to bool.
            if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.CommitShape))
            {
                return (bool)this.groupingEngine.PerformOperation(GroupingOperation.CommitShape, this, revertLastPoint, normalizeShapeOnly);
            }
            else
            {
                return CommitInternal(revertLastPoint, normalizeShapeOnly);
            }
        }

        /// <summary>
        /// The internal 'Commit' method for this shape (to be used by wrapper routine).
        /// </summary>
        /// <param name="revertLastPoint">
        /// Set to true to cause the last point to be removed if
        /// not required.
        /// </param>
        /// <param name="normalizeShapeOnly">
        /// Set to true to normalize the shape only and no informs
        /// are required (for altering an existing shape say).
        /// </param>
        /// <returns>True if successful.</returns>
        /// <remarks>This method is for use when drawing the shape.</remarks>
        protected virtual bool CommitInternal(bool revertLastPoint, bool normalizeShapeOnly)
        {
            // If parent domain object associated then update shape data within it.
            if (this.ParentGraphicalItem != null)
            {
                // Shape data is written to the parent's DrawingData only when the parent accepts
                // this data type, but UpdateGraphicalData is called either way. Without a parent
                // the base commit does nothing, and it always reports success.
                if (this.ParentGraphicalItem.SupportsDrawingData(this.ShapeData))
                {
                    this.ParentGraphicalItem.SetProperty("DrawingData", this.ShapeData);
                }

                this.ParentGraphicalItem.UpdateGraphicalData();
            }

            return true;
        }

        /// <summary>
        /// Retrieves the geometry representing the shape, after it has been normalized
        /// and if it moves after drawing, then transformed.
        /// </summary>
        /// <param name="geometryType">Enum type to get specified geometry.</param>
        /// <returns>Returns geometry based on geometrytype enum type</returns>
        public virtual Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // The base shape has no geometry and returns null. Hit testing, intersection and
            // containment checks all depend on a subclass supplying one.
            return null;
        }

        /// <summary>
        /// Gets the optimized point without overlapping.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="referencePoint">The reference point.</param>
        /// <returns>Returns point for optimization</returns>
        public virtual Point GetOptimizedPointWithoutOverlapping(Geometry geometry, Point referencePoint)
        {
            // The base shape offers no optimised point and returns the drawing utility's
            // EmptyPoint.
            return DrawingUtilityFactory.GetDrawingUtility.EmptyPoint;
        }

        /// <summary>
        /// Determines whether this shape is overapping with given geometry or not.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <returns>
        ///   <c>true</c> if given geometry is within shape geometry; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsIntersectingWith(Geometry geometry)
        {
            bool isIntersecting = false;
            // Splits this shape's complete geometry into line segments and stops at the first one
            // that crosses the given geometry. A shape with no segments never intersects.
            Geometry shapeGeometry = GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
            List<LineSegment> lineSegmentList = DrawingUtilityFactory.GetDrawingUtility.GetGeometryLineSegments(shapeGeometry);
            foreach (LineSegment lineSegment in lineSegmentList)
            {
                if (IsLineIntersectingGeometry(geometry, shapeGeometry, lineSegment))
                {
                    isIntersecting = true;
                    break;
                }
            }

            return isIntersecting;
        }

        /// <summary>
        /// Determines whether the specified line is in geometry.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="currentShapeGeometry">The current shape geometry.</param>
        /// <param name="lineSegment">The line segment.</param>
        /// <returns>
        ///   <c>true</c> if the specified line is in geometry; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsLineIntersectingGeometry(Geometry geometry, Geometry currentShapeGeometry, LineSegment lineSegment)
        {
            bool isIntersecting = false;
            // The other geometry is split into segments, and every crossing point with lineSegment
            // is checked. A point counts only if it lies on this shape's stroke at BorderPen's
            // width, lies within the segment, is more than 1 unit from both segment ends, and is
            // inside or on the border of the other geometry. The end-distance rule ignores
            // touching corners: on a segment from (0,0) to (10,0), a crossing at (0.5,0) is
            // ignored, while one at (5,0) counts.
            List<LineSegment> overlappingGeometry = DrawingUtilityFactory.GetDrawingUtility.GetGeometryLineSegments(geometry);
            if (DrawingUtilityFactory.GetDrawingUtility.GetLineSegmentIntersectionPointInGeometry(overlappingGeometry, lineSegment).Any(intersectionPoint =>
                currentShapeGeometry.StrokeContains(this.BorderPen, intersectionPoint) && lineSegment.LineSegmentContains(intersectionPoint) &&
                  DrawingUtilityFactory.GetDrawingUtility.GetPointsDistance(intersectionPoint, lineSegment.FirstPoint) > 1
                  && DrawingUtilityFactory.GetDrawingUtility.GetPointsDistance(intersectionPoint, lineSegment.SecondPoint) > 1 && (geometry.FillContains(intersectionPoint)
                  || geometry.StrokeContains(this.BorderPen, intersectionPoint))))
            {
                isIntersecting = true;
            }

            return isIntersecting;
        }

        /// <summary>
        /// Draws the intersections represented by the intersected geometry array.
        /// </summary>
        /// <param name="overlappingGeometry">The overlapping geometry array.</param>
        /// <param name="overlappingBrush">The overlapping brush.</param>
        public void DrawIntersections(IEnumerable<Geometry> overlappingGeometry, Brush overlappingBrush)
        {
            // Replaces the visual's content. The shape is drawn under its ShapeTransform with the
            // overlap brush, then each overlapping geometry is filled and outlined with that brush
            // without the transform. The result stays until the next RefreshDrawing replaces it.
            var drawingContext = RenderOpen();
            drawingContext.PushTransform(this.ShapeTransform);
            this.Draw(drawingContext, overlappingBrush);
            drawingContext.Pop();
            foreach (Geometry geometry in overlappingGeometry)
            {
                drawingContext.DrawGeometry(overlappingBrush, this.BorderPen, geometry);
            }

            drawingContext.Close();
        }

        /// <summary>
        /// Refreshes the drawing.
        /// </summary>
        public void RefreshDrawing()
        {
            // A group that claims redraws redraws the group instead, but not once the parent item
            // is marked deleted. This grouped path reads ParentGraphicalItem and so expects one to
            // be set.
            if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.RefreshDrawing))
            {
                if (!this.ParentGraphicalItem.IsDeleted)
                {
                    this.groupingEngine.PerformOperation(GroupingOperation.RefreshDrawing, this);
                }
            }
            else
            {
                // RenderOpen starts a new drawing that replaces the previous content. The shape is
                // drawn inside ShapeTransform, so its geometry stays in untransformed coordinates,
                // and moves, scaling or rotation applied by transform appear only through that
                // push.
                var drawingContext = RenderOpen();

                try
                {
                    drawingContext.PushTransform(this.ShapeTransform);
                    this.Draw(drawingContext);
                }
                finally
                {
                    // V.Imp. After pushing transformation, if drawing context is not closed then it will not draw the shape.
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        drawingContext.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Moves this shape by a delta X and Y value.
        /// </summary>
        /// <param name="deltaX">X value of the vector.</param>
        /// <param name="deltaY">Y value of the vector.</param>
        /// <param name="refreshDrawing">Causes the shape to be redrawn afterwards.</param>
        public void Move(double deltaX, double deltaY, bool refreshDrawing = true)
        {
            // A grouped move goes to the engine, which moves the group. Otherwise MoveInternal
            // runs, and its base version only raises Position, leaving the geometry to subclasses.
            if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.Move))
            {
                this.groupingEngine.PerformOperation(GroupingOperation.Move, this, deltaX, deltaY, refreshDrawing);
            }
            else
            {
                MoveInternal(deltaX, deltaY, refreshDrawing);
            }
        }

        /// <summary>
        /// Movement internal method, to be called by wrapper routine.
        /// </summary>
        /// <param name="deltaX">X value of the vector.</param>
        /// <param name="deltaY">Y value of the vector.</param>
        /// <param name="refreshDrawing">Causes the shape to be redrawn afterwards.</param>
        protected virtual void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            OnPropertyChanged("Position");
        }

        /// <summary>
        /// Gets the centroid of the bounding outline of this shape.
        /// </summary>
        /// <returns>The centroid (center of gravity).</returns>
        public Point GetCentroid()
        {
            // A group that claims centroid calculation returns the group's centroid, unboxed to
            // Point, instead of this shape's.
            if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.CalculateCentroid))
            {
                return (Point)this.groupingEngine.PerformOperation(GroupingOperation.CalculateCentroid);
            }
            else
            {
                return GetCentroidInternal();
            }
        }

        /// <summary>
        /// Gets the centroid of the bounding outline of this shape.
        /// </summary>
        /// <returns>The centroid (center of gravity).</returns>
        protected virtual Point GetCentroidInternal()
        {
            // The base shape has no centroid and returns (-1, -1). GetShapePointFor and
            // GetParentContainerShape use whatever this returns.
            return new Point(-1, -1);
        }

        /// <summary>
        /// Indicates to the shape that origin of a 'revert-able' operation is about to
        /// occur.
        /// </summary>
        /// <remarks>
        /// Certain operations in the Floor Plan Editor may not be permenant, eg it is
        /// possible to move objects, resize them and other operations but these may be
        /// reverted - thus the database does not get updated. However, for changes to be
        /// effected, the database may have to be potentially updated prior to these
        /// changes occuring so that it can be seen how it looks. This is the purpose of
        /// these 'Start', 'Eventuate' and 'Undo' methods, which facilitate this mechanism.
        /// This will occur in both new and existing shapes so the eventuation and 'undo'
        /// will depend upon the context in which the shape was created/edited.
        /// </remarks>
        public virtual void StartRevertableOperation()
        {
            // If parent domain object associated then update shape data within it.
            if (this.ParentGraphicalItem != null)
            {
                // Make sure the renderee is cloned so that any changes to the renderee are
                // not persisted against the active
                // user document when they should not be.
                this.ParentGraphicalItem.SetProperty("DrawingData", this.ShapeData.Clone());
            }
        }

        /// <summary>
        /// Indicates to the shape that an undo action should occur, reverting back to the
        /// previous state as required.
        /// </summary>
        /// <remarks>
        /// Certain operations in the Floor Plan Editor may not be permenant, eg it is
        /// possible to move objects, resize them and other operations but these may be
        /// reverted - thus the database does not get updated. However, for changes to be
        /// effected, the database may have to be potentially updated prior to these
        /// changes occuring so that it can be seen how it looks. This is the purpose of
        /// these 'Start', 'Eventuate' and 'Undo' methods, which facilitate this mechanism.
        /// This will occur in both new and existing shapes so the eventuation and 'undo'
        /// will depend upon the context in which the shape was created/edited.
        /// </remarks>
        public virtual void Undo()
        {
            // If parent domain object associated then update shape data with it.
            if (this.ParentGraphicalItem != null)
            {
                // Reads back the data the parent item holds, such as the clone
                // StartRevertableOperation stored, and makes it the shape data. The stored object
                // must be a T, or the cast throws InvalidCastException. Without a parent, undo
                // does nothing.
                T unDoShapeData = (T)((IGraphicalObject)this.ParentGraphicalItem).GetDrawingData();
                UpdateShapeData(unDoShapeData);
            }
        }

        /// <summary>
        /// Updates the shape data.
        /// </summary>
        /// <param name="newShapeData">The new shape data.</param>
        internal virtual void UpdateShapeData(T newShapeData)
        {
            // Going through the ShapeData setter moves the shape-data handler from the old object
            // to the new one.
            this.ShapeData = newShapeData;
        }

        /// <summary>
        /// Sets the parent graphical item. .
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetParentGraphicalItem(GraphicalObjectBase value, bool hookPropertyChangeRequired = true)
        {
            // Setting the same item again does nothing. Otherwise the old item's handler is
            // removed while the field still holds it, the new item is stored, and it is watched
            // unless hookPropertyChangeRequired is false. Text and ParentGraphicalItem are raised
            // in both cases. Passing null, as Dispose does, only detaches.
            if (this.parentGraphicalItem != value)
            {
                // Unhook any existing property changes
                HookParentGraphicalItemPropertyChange(true);

                this.parentGraphicalItem = value;
                if (hookPropertyChangeRequired)
                {
                    HookParentGraphicalItemPropertyChange(false);
                }
                this.OnPropertyChanged("Text");
                this.OnPropertyChanged("ParentGraphicalItem");
            }
        }

        /// <summary>
        /// Gets the smallest rectangle in which this shape fits exactly.
        /// </summary>
        /// <returns>The enclosing rectangle.</returns>
        public RectangleData GetBounds()
        {
            // A group that claims bounds calculation returns the group's bounds instead of this
            // shape's.
            if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.CalculateBounds))
            {
                return (RectangleData)this.groupingEngine.PerformOperation(GroupingOperation.CalculateBounds);
            }
            else
            {
                return GetBoundsInternal();
            }
        }

        /// <summary>
        /// Determines the smallest rectangle in which this shape fits exactly.
        /// </summary>
        /// <returns>The enclosing rectangle.</returns>
        protected abstract RectangleData GetBoundsInternal();

        /// <summary>
        /// Gets the smallest rectangle in which this shape fits exactly.
        /// </summary>
        /// <param name="shapeBoundsType">Type of shape's bounds for which bound shape needed.</param>
        /// <returns>The rectangle that encloses the shape.</returns>
        public virtual RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType)
        {
            // The base ignores the bounds type and returns the ordinary bounds, which may be
            // group-wide.
            return GetBounds();
        }

        /// <summary>
        /// Method to update shape opacity based on option.
        /// </summary>
        /// <param name="opacityOption">Specified option to whether to apply opacity on border or background.</param>
        /// <param name="opacityLevel">Opacity level value.</param>
        public virtual void UpdateOpactity(OpacityOptions opacityOption, double opacityLevel = 1.0)
        {
            // Stop any animations that may be occuring
            StopAnimation();

            // Determine what action to take, if any
            if ((opacityOption & OpacityOptions.Full) == OpacityOptions.Full)
            {
                // Full opacity available on this renderee, so apply opacity to combolete item
                Opacity = opacityLevel;
            }

            // The options are flags and can be combined: Full sets the whole visual's Opacity,
            // Background sets the fill brush and Border sets the border pen's brush. Frozen
            // brushes report IsSealed and cannot change, so they are skipped and their stored
            // level stays as it was. For example, Background|Border with 0.5 leaves the visual's
            // opacity unchanged and sets both brushes to half, and any rebuilt brush also starts
            // at 0.5.
            if ((opacityOption & OpacityOptions.Background) == OpacityOptions.Background)
            {
                // Refresh fill brush if it's not sealed
                if (!this.FillBrush.IsSealed)
                {
                    // The level is stored alongside the brush update, so a later rebuild of the
                    // fill brush keeps it.
                    this.fillBrushOpacity = opacityLevel;
                    this.FillBrush.Opacity = opacityLevel;
                }
            }

            if ((opacityOption & OpacityOptions.Border) == OpacityOptions.Border)
            {
                if (!this.BorderPen.Brush.IsSealed)
                {
                    this.borderBrushOpacity = opacityLevel;
                    this.BorderPen.Brush.Opacity = opacityLevel;
                }
            }
        }

        /// <summary>
        /// Gets the optimized point avoiding overlapping.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="referencePoint">The reference point.</param>
        /// <param name="mediamPoint">The medium point of drawable shape reference point.</param>
        /// <returns>Returns point for optimization</returns>
        protected Point CalculateOptimizedPointWithoutOverlapping(Geometry geometry, Point referencePoint, Point mediamPoint)
        {
            // Builds a segment from the mid point to the reference point and returns the crossing
            // with the geometry that the drawing utility finds closest to the mid point, with
            // BorderPen giving the stroke width.
            LineSegment lineSegment = new LineSegment(mediamPoint, referencePoint);
            return DrawingUtilityFactory.GetDrawingUtility.GetClosestIntersectionPointOfShapeAndLine(geometry, lineSegment, mediamPoint, this.BorderPen);
        }

        /// <summary>
        /// Applies the transform.
        /// </summary>
        /// <param name="newTransform">The new Transformation value.</param>
        public void ApplyTransform(Transform newTransform)
        {
            // A grouped transform goes to the engine; otherwise the shape merges the new transform
            // itself.
            if (groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.Transform))
            {
                this.groupingEngine.PerformOperation(GroupingOperation.Transform, this, newTransform);
            }
            else
            {
                ApplyTransformInternal(newTransform);
            }
        }

        /// <summary>
        /// Applies the transform internal.
        /// </summary>
        /// <param name="newTransform">The new Transformation value.</param>
        protected virtual void ApplyTransformInternal(Transform newTransform)
        {
            // Shapes without any transform feature keep their current transform. Otherwise the
            // provider merges the new transform with the current one, and the result is checked
            // against the feature flags before it is stored. Storing it redraws the shape when the
            // object differs.
            if (SupportedFeatureType.HasAnyTransfrom())
            {
                Transform updatedTransform = Singleton<ShapeTransfromProvider>.Instance.HandleShapeNewTransfrom(ShapeTransform, newTransform);
                this.ShapeTransform = Singleton<ShapeTransfromProvider>.Instance.ValidateTransfromBasedOnFeatureType(SupportedFeatureType, updatedTransform);
            }

            // Apply Transform to rotation anchor shape (Not applied to clip so that we can see the scaled shape when cursor moves out of drawing canvas bounds)
            if (this.rotationDecorator != null)
            {
                // The rotation anchor takes the stored, validated transform, so it stays aligned
                // with the shape.
                this.rotationDecorator.ApplyTransform(this.ShapeTransform);
            }
        }

        /// <summary>
        /// Sets the decorator.
        /// </summary>
        /// <param name="decorator">If not null, the decorator to be applied to this shape.</param>
        public void SetDecorator(IDecorator decorator)
        {
            this.Decorator = decorator;
            // Setting a decorator, or null to remove one, takes effect at once through a redraw.
            this.RefreshDrawing();
        }

        #endregion Methods

        #region ShapeData

        /// <summary>
        /// Backing store for the <see cref="ShapeData"/> property.
        /// </summary>
        private T shapeData;

        /// <summary>
        /// Gets or sets a data object encapsulating information for this shape.
        /// </summary>
        public T ShapeData
        {
            get
            {
                return this.shapeData;
            }

            protected set
            {
                // The handler is detached from the old data before the field changes and attached
                // to the new data afterwards, so only the current data can clear the cached pen
                // and brush.
                HookShapeDataPropertyChange(true);
                this.shapeData = value;
                HookShapeDataPropertyChange();
            }
        }

        /// <summary>
        /// Hooks the or unhooks shapedata property change event.
        /// Assumption - If it is unhook then it will be called before setting new shapedata to null or new value.
        /// </summary>
        /// <param name="isOnlyUnhook">if set to <c>true</c> [is only unhook event].</param>
        protected virtual void HookShapeDataPropertyChange(bool isOnlyUnhook = false)
        {
            // Detaching before attaching keeps a single subscription even if this runs twice; a
            // null ShapeData is skipped.
            if (this.shapeData != null)
            {
                this.shapeData.PropertyChanged -= new PropertyChangedEventHandler(this.ShapeData_PropertyChanged);
                if (!isOnlyUnhook)
                {
                    this.shapeData.PropertyChanged += new PropertyChangedEventHandler(this.ShapeData_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Called when [shape data property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected virtual void ShapeData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // LineWidth, BorderColor, DashWidth and DashOffset make the next BorderPen read rebuild
            // the pen, and FillColor does the same for the brush. Any other property name leaves
            // both caches as they are.
            if (e.PropertyName == "LineWidth" || e.PropertyName == "BorderColor" || e.PropertyName == "DashWidth" || e.PropertyName == "DashOffset")
            {
                // Reset border pen so that it will recreate with new properties lazily
                this.borderPen = null;
            }
            else if (e.PropertyName == "FillColor")
            {
                // Reset fill brush so that it will recreate with new properties lazily
                this.fillBrush = null;
            }
        }

        #endregion

        #region ParentCanvas

        /// <summary>
        /// Gets the parent drawing canvas.
        /// </summary>
        /// <returns>DrawingCanvas instance</returns>
        public DrawingCanvas GetParentDrawingCanvas()
        {
            // Walks up from the visual parent through the visual tree until it finds a
            // DrawingCanvas. A null result means the shape is not on a canvas, and many callers
            // then do nothing. The walk runs again on every call.
            DependencyObject parent = this.Parent;
            while (parent != null)
            {
                if (parent is DrawingCanvas)
                {
                    break;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as DrawingCanvas;
        }

        private bool IsParentCanvasInConnectionModeAndConnectionNotSupported()
        {
            DrawingCanvas parentCanvas = GetParentDrawingCanvas();
            // True only when the canvas's active handler is the connect handler and the parent
            // item's type does not support connections. A missing canvas, handler or parent item
            // gives false.
            return parentCanvas != null && parentCanvas.SelectedHandler != null && parentCanvas.SelectedHandler.Type == HandlerType.Connect && this.ParentGraphicalItem != null && !this.ParentGraphicalItem.GraphicalItemType.IsConnectionSupported();
        }

        private bool IsInSelectionMode()
        {
            DrawingCanvas parentCanvas = GetParentDrawingCanvas();
            // Selection mode means the selection handler or any area handler is active; a missing
            // canvas or handler counts as not selecting.
            return parentCanvas != null && parentCanvas.SelectedHandler != null && (parentCanvas.SelectedHandler.Type == HandlerType.Selection || parentCanvas.SelectedHandler.Type.IsAreaHandler());
        }
        #endregion

        #region UI Children

        /// <summary>
        /// Gets the associated UI children.
        /// </summary>
        /// <returns>Returns read only collection of ui children</returns>
        public virtual ReadOnlyCollection<UIElement> GetAssociatedUIChildren()
        {
            // The wrapper reads the live list, so later changes to uiChildren show through it, but
            // callers cannot modify the list through it.
            return new ReadOnlyCollection<UIElement>(this.uiChildren);
        }

        #endregion

        #region OnAddedInCanvas

        /// <summary>
        /// Run logic once shape has added in canvas using new style AddShape routines.
        /// </summary>
        public virtual void OnAddedInCanvas()
        {
            // Marks the shape as placed, after which OnVisualParentChanged stops looking for a
            // canvas. An override that skips this base call keeps that check running.
            this.isNew = false;
        }

        /// <summary>
        /// Executes when shape visual item parent changed.
        /// </summary>
        /// <param name="oldParent">The old parent.</param>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            if (isNew)
            {
                // If shape's isnew value true then check for parent change using visual parent changed
                // Reason: Since we are using lambda expression to attach shape notification if we use
                // old style AddShape(not using shape.OnAddedInCanvas) then we will not be finding any requirement for this.
                DrawingCanvas canvas = GetParentDrawingCanvas();
                // OnAddedInCanvas runs for the first parent change that places the shape under a
                // canvas. A move to a parent outside any canvas leaves isNew true, so a later move
                // is checked again.
                if (canvas != null)
                {
                    OnAddedInCanvas();
                }
            }
        }

        #endregion

        #region Rotation Provider
        /// <summary>
        /// Sets the rotation provider if that is applicable for specific shape.
        /// </summary>
        /// <param name="shapeRotationProvider">The shape rotation provider.</param>
        public void SetRotationProvider(ShapeRotationProvider shapeRotationProvider)
        {
            // Stores a provider created elsewhere, so DrawRotationAnchor refreshes it instead of
            // creating its own. Any previous provider held in the field is replaced.
            this.rotationDecorator = shapeRotationProvider;
        }
        #endregion

        #region Rotation Functions

        /// <summary>
        /// Applies the rotation.
        /// </summary>
        /// <param name="angle">The angle.</param>
        public void ApplyRotation(double angle)
        {
            // Snapping is on by default.
            ApplyRotation(angle, true);
        }

        /// <summary>
        /// Applies the rotation.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="applySnapping">if set to <c>true</c> [apply snapping].</param>
        public void ApplyRotation(double angle, bool applySnapping)
        {
            if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.Rotation))
            {
                // The group engine receives only the angle; the snapping flag is not passed on.
                this.groupingEngine.PerformOperation(GroupingOperation.Rotation, this, angle);
            }
            else
            {
                ApplyRotationInternal(angle, applySnapping);
            }
        }

        /// <summary>
        /// Applies the rotation internally.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="applySnapping">if set to <c>true</c> [apply snapping].</param>
        protected virtual void ApplyRotationInternal(double angle, bool applySnapping)
        {
            if (rotationDecorator != null)
            {
                // Rotation is carried out by the anchor provider, so without one the base does
                // nothing.
                rotationDecorator.ApplyRotation(angle, applySnapping);
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes the shape.
        /// </summary>
        public virtual void DeleteShape()
        {
            // Delete the shape
            DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();
            // Removal, notification and disposal run in this order. The canvas drops the shape
            // first. IsDeleted is raised at most once, so dependees watching this shape remove it.
            // Dispose comes last because it strips every listener.
            if (parentDrawingCanvas != null)
            {
                parentDrawingCanvas.DeleteShape(this);
            }

            // Need to raise Property 'IsDeleted'.
            if (!isMarkedForDeletion)
            {
                isMarkedForDeletion = true;
                OnPropertyChanged("IsDeleted");
            }

            // Dispose current shape, dependon shapes will get diposed when domain object will indicate that domain object is deleted (From parentGraphicalItem_PropertyChanged)
            Dispose();
        }
        #endregion

        #region GetParentContainerShape

        /// <summary>
        /// Gets the parent container shape.
        /// </summary>
        /// <returns>The first container shape.</returns>
        public IDrawableShape GetParentContainerShape()
        {
            // Searches the shape's canvas for the first container shape at this shape's centroid.
            // The result is null when the utility returns nothing or an object that is not an
            // IDrawableShape.
            var centerPoint = GetCentroid();
            var shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstContainerOrAnyShapeOnPoint(GetParentDrawingCanvas(), centerPoint, SupportedFeatureType.Container);
            return shape as IDrawableShape;
        }
        #endregion

        #region RemoveFromCanvas

        /// <summary>
        /// Removes this instance from parent canvas.
        /// </summary>
        public virtual void RemoveFromCanvas()
        {
            // Only detaches the shape from the canvas. Unlike DeleteShape, it raises no IsDeleted
            // and does not dispose, so the shape stays usable.
            DrawingCanvas parentCanvas = GetParentDrawingCanvas();
            if (parentCanvas != null)
            {
                parentCanvas.DeleteShape(this);
            }
        }
        #endregion

        #region Animation Functions

        /// <summary>
        /// Backing store for the currently active animation (if any).
        /// </summary>
        private IShapeAnimation shapeAnimation;

        /// <summary>
        /// Applies the animation.
        /// </summary>
        /// <param name="shapeAnimation">The shape animation.</param>
        public void ApplyAnimation(IShapeAnimation shapeAnimation)
        {
            // Stop any existing animation
            StopAnimation();

            // Assign new animation
            this.shapeAnimation = shapeAnimation;

            // Start the animation
            this.shapeAnimation.Start(this);
        }

        /// <summary>
        /// Use this method to stop any animation currently underway.
        /// </summary>
        public void StopAnimation()
        {
            // Stopping clears the reference, so repeated calls do nothing. ApplyAnimation and
            // UpdateOpactity both call this before changing the shape.
            if (this.shapeAnimation != null)
            {
                this.shapeAnimation.Stop();
                this.shapeAnimation = null;
            }
        }
        #endregion

        #region Fixture Grouping

        /// <summary>
        /// Gets the group id for the <see cref="GraphicalFixtureAssignment" />.
        /// </summary>
        /// <returns>Unique id for rendering group representation.</returns>
        public int GetGroupId()
        {
            // -1 means no shared group. An old-style fixture assignment gets an id only when
            // GetGraphicalObjectsOfParent on its domain object returns more than one old-style
            // assignment. The id is then the hash code of the domain object's parent member, so
            // assignments reaching the same parent share it. New-style assignments and other
            // parent types always get -1.
            int groupId = -1;
            if (this.ParentGraphicalItem is GraphicalFixtureAssignment gfa)
            {
                var fa = gfa.AssociatedDomainObject;
                if (!gfa.IsNewStyleAssignment && fa.GetGraphicalObjectsOfParent().OfType<GraphicalFixtureAssignment>().Count(p => !p.IsNewStyleAssignment) > 1)
                {
                    groupId = fa.BelridorParent.GetHashCode();
                }
            }

            return groupId;
        }
        #endregion

        #region MouseOver

        /// <summary>
        /// Called on the mouse move.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public virtual void OnMouseOver(params object[] args)
        {
        }
        /// <summary>
        /// Called on the mouse move.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public virtual void OnMouseMove(params object[] args)
        {
        }

        #endregion

        #region Shape Point Types

        /// <summary>
        /// Gets the location point reference for rotation anchor for this shape. By default it will consider the top middle point of complete shape geometry.
        /// </summary>
        /// <returns>Location point reference for rotation anchor.</returns>
        public virtual Point GetRotationAnchorPoint()
        {
            // The anchor sits above the horizontal centre of the bounds, half a tracker width
            // above the top edge. Bounds from x 10 to 30 with top 50 and a TrackerWidth of 8 give
            // (20, 46). Grouped shapes use the group's bounds through GetBounds.
            var bounds = GetBounds();
            return new Point((bounds.Left + bounds.Right) / 2, bounds.Top - (TrackerWidth / 2));
        }

        /// <summary>
        /// Gets the shape point for.
        /// </summary>
        /// <param name="shapePointType">Type of the shape point.</param>
        /// <returns>The shape point for.</returns>
        public Point GetShapePointFor(ShapePointTypes shapePointType)
        {
            // A group that claims this calculation returns the group's point for the requested
            // type. Otherwise the shape returns its own point, which by default is its centroid.
            if (this.groupingEngine != null && this.groupingEngine.IsGroupOperation(GroupingOperation.CalculateGroupedCenter))
            {
                return (Point)this.groupingEngine.PerformOperation(GroupingOperation.CalculateGroupedCenter, (object)shapePointType);
            }
            else
            {
                return GetShapePointForInternal(shapePointType);
            }
        }

        /// <summary>
        /// Gets the shape point for internal.
        /// </summary>
        /// <param name="shapePointType">Type of the shape point.</param>
        /// <returns>The shape point for internal.</returns>
        protected virtual Point GetShapePointForInternal(ShapePointTypes shapePointType)
        {
            // By default centroid of the shape will be considered as a point.
            return GetCentroid();
        }
        #endregion

        #region IsWithInCanvas

        /// <summary>
        /// Determines whether the shape's bounds are within a specified canvas.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <returns>
        ///   <c>true</c> if [is with in canvas] [the specified canvas]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsWithInCanvas(DrawingCanvas canvas)
        {
            // Every tracker point, after ShapeTransform when one is set, must lie within 0 to
            // ActualWidth and 0 to ActualHeight, edges included. A shape with no trackers always
            // counts as inside.
            return !this.TrackerRectangles.Any(tracker =>
            {
                Point rotatedPoint = this.ShapeTransform != null ? this.ShapeTransform.Transform(tracker.GetTrackerPoint()) : tracker.GetTrackerPoint();
                return rotatedPoint.X < 0 || rotatedPoint.X > canvas.ActualWidth || rotatedPoint.Y < 0 || rotatedPoint.Y > canvas.ActualHeight;
            });
        }
        #endregion

        #region AutomationPeer

        /// <summary>
        /// Creates <see cref="DrawableShapeAutomationPeer"/> for the shape.
        /// </summary>
        /// <returns>The instance for <see cref="DrawableShapeAutomationPeer"/>.</returns>
        public virtual DrawableShapeAutomationPeer CreateAutomationPeer()
        {
            // Gives UI automation a peer for this shape.
            return new DrawableShapeAutomationPeer(this);
        }
        #endregion

        /// <summary>
        /// Returns the shape's <see cref="Label"/>, or the type name if there is none.
        /// </summary>
        /// <returns>The shape's <see cref="Label"/>, or the type name if there is none.</returns>
        public override string ToString()
        {
            // Uses the label unless it is null, empty or whitespace, so shapes without a named
            // parent item show their type name.
            if (!string.IsNullOrWhiteSpace(this.Label))
            {
                return this.Label;
            }
            else
            {
                return this.GetType().Name;
            }
        }

        #region Disposable Pattern
        /// <summary>
        /// Dispose class.
        /// </summary>
        /// <remarks>Creation-date: 29-May-2012</remarks>
        public void Dispose()
        {
            // Repeated calls return at once, and SuppressFinalize is requested only on the first
            // call.
            if (!this.isDisposed)
            {
                this.Dispose(true);

                // Take object off the finalization queue and prevent disposing again.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Dispose specified classes.
        /// </summary>
        /// <param name="disposing">The disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                // Managed teardown runs only when disposing is true; with false, only the disposed
                // flag is set.
                if (disposing)
                {
                    // All three subscriptions are removed first, so later changes on the parent
                    // item, shape data or dependent collection no longer reach this shape.
                    HookParentGraphicalItemPropertyChange(true);
                    HookShapeDataPropertyChange(true);
                    HookDependentShapesCollectionChange(true);

                    // The rotation anchor is removed from the canvas. Dependents are then disposed
                    // from a copied list, so changes to the collection during disposal cannot
                    // disturb the loop.
                    DeleteRotationDecoratorShape();

                    // Dispose dependent shapes
                    foreach (IDrawableShape shape in DependentShapes.ToList())
                    {
                        shape.Dispose();
                    }

                    // Leaving the group removes the shape from its engine, so the engine no longer
                    // includes it in group operations.
                    SetGroupingEngine(null);

                    // IsDisposed is raised while listeners are still attached; the loop that
                    // follows then detaches every handler from the event.
                    this.OnPropertyChanged("IsDisposed");

                    // Clear property changed to avoid any memory leaks
                    if (this.PropertyChanged != null)
                    {
                        foreach (var del in PropertyChanged.GetInvocationList())
                        {
                            this.PropertyChanged -= (PropertyChangedEventHandler)del;
                        }
                    }

                    // Clearing the parent through its setter detaches from the old item and raises
                    // Text and ParentGraphicalItem, which no listener receives any more.
                    this.ParentGraphicalItem = null;
                }

                // The flag is set whether or not disposing is true.
                this.isDisposed = true;
            }
        }

        #endregion

        #region Shape Click Animation
        /// <summary>
        /// Applies the click effect to the shape.
        /// </summary>
        public void ApplyClickEffect()
        {
            // Click effects apply only to shapes with the scale-and-translate transform feature.
            // The base builds a shrink transform from the bounds and passes it through
            // ApplyTransform, so grouped shapes hand it to their engine.
            if (SupportedFeatureType.HasScaleAndTranslateTransfrom())
            {
                ApplyClickEffectInternal();
            }
        }

        /// <summary>
        /// Applies the click effect to the shape internal.
        /// </summary>
        protected virtual void ApplyClickEffectInternal()
        {
            Transform shrinkTransform = DrawingStyleFactory.GetShapeShrinkAnimation(GetBounds());
            ApplyTransform(shrinkTransform);
        }

        /// <summary>
        /// Resets to default values the translation and tranform component applied on this shape.
        /// </summary>
        public void ResetToDefault()
        {
            if (SupportedFeatureType.HasScaleAndTranslateTransfrom())
            {
                ResetToDefaultInternal();
            }
        }

        /// <summary>
        /// Resets to default values the translation and tranform component applied on this shape.
        /// </summary>
        protected virtual void ResetToDefaultInternal()
        {
            // The shape is captured for the completion callback, which applies a null transform
            // once the grow-back animation ends.
            var animatedShape = this;

            // If shape transformation is set to null that means shape has reverted back to its original position, means animation is completed now.
            // We should remove the animation feature if applicable.
            Action animOnCompleted = () => { animatedShape.ApplyTransform(null); };
            Transform revertBackTransform = DrawingStyleFactory.GetShapeGrowToOriginalAnimation(GetBounds(), this.ShapeTransform, animOnCompleted);
            ApplyTransform(revertBackTransform);
        }

        /// <summary>
        /// Updates the click effect on move.
        /// </summary>
        public virtual void UpdateClickEffectOnMove()
        {
            // While a shrunk shape is moved, the animation transform is rebuilt from the new
            // bounds and the current transform, under the same transform-feature check as the
            // click effect.
            if (SupportedFeatureType.HasScaleAndTranslateTransfrom())
            {
                Transform translateTransform = DrawingStyleFactory.UpdateShrinkAnimationOnMove(GetBounds(), this.ShapeTransform);
                ApplyTransform(translateTransform);
            }
        }
        #endregion
    }
}
