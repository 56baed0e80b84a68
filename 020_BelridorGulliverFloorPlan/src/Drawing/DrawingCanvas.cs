/*
 * Provides a WPF canvas that hosts layered drawable shapes through a DrawingLayerController and
 * exposes a large set of ICommand dependency properties for a host view to bind. ConstructorCommon
 * sets up a fixed order of state: it merges the shared resource dictionary, creates the layer
 * controller, installs an observable selected-shapes list and subscribes to it, then adds the
 * transparent rectangle and hooks layer collection changes. All selection side effects run from
 * the SelectedShapes collection-changed handler. That handler sets each shape's IsSelected flag,
 * brings the links between the same two endpoints into the same state, updates extra highlighting
 * and occupancy coverage, and redraws coverage for every affected layer. Several members are
 * created lazily and cached on first use: the static resource dictionary, the scale factor
 * provider, the non-layer children list and the unassigned devices list.
 */
#define DEBUG

#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Linq;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;
using System.Reflection;
using System.Reactive.Subjects;
using System.Windows.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Grouping;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Diagnostics.CodeAnalysis;
#endregion //Using Directives

#region Exemptions
#pragma warning disable CA1505 // Do not have overly maintainable code
#pragma warning disable CA1502 // Do not have complex code
#pragma warning disable CA1008 // Do not have enum with default value.
#pragma warning disable CA2211 // Keep Non-constant fields as Read-only.
#endregion //Exemptions

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///   This class provides functionality for creating a rectangular, 
    ///   resizable drawing area, for drawing shapes.
    /// </summary>
    [BelridorLogging(CollectSendLogData = true, CollectLogDataForDisplay = true, DisplayCompactLogData = true)]
    public sealed partial class DrawingCanvas : Canvas, IShape, IDisposable, ICanvas, IContainerShape, IRestrictable
    {
        private class LogT { }
        private static Microsoft.Extensions.Logging.ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        #region Dependency properties

        /// <summary>
        /// The Selected Handler
        /// </summary>
        public static readonly DependencyProperty SelectedHandlerProperty =
            DependencyProperty.Register(nameof(SelectedHandler), typeof(IHandler), typeof(DrawingCanvas),
                new FrameworkPropertyMetadata(null, SelectedHandlerChanged));

        /// <summary>
        /// Gets or sets the Selected Handler
        /// </summary>
        /// <remarks>
        /// Note: This item should only be altered by a call to RegisteredHandlers.SelectedHandler.
        /// </remarks>
        public IHandler SelectedHandler
        {
            // Reads go straight to the dependency property, so they also see values written
            // through SetValue or by WPF bindings, which never call this CLR setter.
            get { return (IHandler)GetValue(SelectedHandlerProperty); }
            set
            {
                // Outside test mode this setter always throws, so production code must change the
                // handler by calling SetValue on SelectedHandlerProperty rather than assigning
                // this property.
                if (UtilityFunctions.IsInTestMode)
                {
                    SetValue(SelectedHandlerProperty, value);
                }
                else
                {
                    throw new InvalidOperationException("Selected Handler cannot be set from code.");
                }
            }
        }

        /// <summary>
        /// Created only in ConstructorCommon; NonLayerChildren, Count and the ChildOpacity callback
        /// all dereference it, so none of them may run before ConstructorCommon has executed.
        /// </summary>
        private DrawingLayerController drawingLayerController;
        /// <summary>
        /// Gets the DrawingLayerController
        /// </summary>
        public DrawingLayerController DrawingLayerController => drawingLayerController;

        /// <summary>
        /// Relative component path of the canvas resources inside this assembly; Resource combines
        /// it with the assembly name to build the pack URI.
        /// </summary>
        private const string resourceDictionaryName = "Resources/DrawingCanvasResources.xaml";
        /// <summary>
        /// Static, so every canvas instance shares and merges the same dictionary object once
        /// Resource has loaded it.
        /// </summary>
        private static ResourceDictionary resourceDictionary;
        private bool isDisposed = false;
        
        private Shapes.Rectangle transparentRectangle;

        /// <summary>
        /// Raised when the validity of an area template changes on any area shape.
        /// </summary>
        public Action<AreaTemplate> ValidityChangedForAreaTemplateOnAnyAreaShape;

        /// <summary>
        /// Raised when the validity of a riser changes on any area shape.
        /// </summary>
        public Action<Riser> ValidityChangedForRiserOnAnyAreaShape;

        /// <summary>
        /// A command object for resetting the current handler to NullHandler.
        /// </summary>
        public static readonly DependencyProperty ResetHandlerCommandProperty =
            DependencyProperty.Register(nameof(ResetHandlerCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets a command object which resets the current handler to NullHandler.
        /// </summary>
        public ICommand ResetHandlerCommand
        {
            // This and the other command properties are registered without metadata, so each stays
            // null until a host binds or sets it.
            get { return (ICommand)GetValue(ResetHandlerCommandProperty); }
            set { SetValue(ResetHandlerCommandProperty, value); }
        }


        /// <summary>
        /// Command for when a shape is added.
        /// </summary>
        public static readonly DependencyProperty NewShapeAddedCommandProperty =
            DependencyProperty.Register(nameof(NewShapeAddedCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a shape is added.
        /// </summary>
        public ICommand NewShapeAddedCommand
        {
            get { return (ICommand)GetValue(NewShapeAddedCommandProperty); }
            set { SetValue(NewShapeAddedCommandProperty, value); }
        }

        /// <summary>
        /// Command for when a shape is updated.
        /// </summary>
        public static readonly DependencyProperty ShapeUpdatedCommandProperty =
            DependencyProperty.Register(nameof(ShapeUpdatedCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a shape is updated.
        /// </summary>
        public ICommand ShapeUpdatedCommand
        {
            get { return (ICommand)GetValue(ShapeUpdatedCommandProperty); }
            set { SetValue(ShapeUpdatedCommandProperty, value); }
        }

        /// <summary>
        /// Command for when a shape is rotated.
        /// </summary>
        public static readonly DependencyProperty ShapeRotatedCommandProperty =
            DependencyProperty.Register(nameof(ShapeRotatedCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a shape is rotated.
        /// </summary>
        public ICommand ShapeRotatedCommand
        {
            get { return (ICommand)GetValue(ShapeRotatedCommandProperty); }
            set { SetValue(ShapeRotatedCommandProperty, value); }
        }

        /// <summary>
        /// Command for when a shape is edited.
        /// </summary>
        public static readonly DependencyProperty ShapeEditedCommandProperty =
            DependencyProperty.Register(nameof(ShapeEditedCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a shape is edited through boundary text.
        /// </summary>
        public ICommand ShapeEditedCommand
        {
            get { return (ICommand)GetValue(ShapeEditedCommandProperty); }
            set { SetValue(ShapeEditedCommandProperty, value); }
        }

        /// <summary>
        /// Command for when the popup is opened.
        /// </summary>
        public static readonly DependencyProperty OpenPopupCommandProperty =
            DependencyProperty.Register(nameof(OpenPopupCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when the popup is opened.
        /// </summary>
        public ICommand OpenPopupCommand
        {
            get { return (ICommand)GetValue(OpenPopupCommandProperty); }
            set { SetValue(OpenPopupCommandProperty, value); }
        }

        /// <summary>
        /// Command for when mouse is over a shape in configure mode
        /// </summary>
        public static readonly DependencyProperty OpenPopupOnMouseOverCommandProperty =
            DependencyProperty.Register(nameof(OpenPopupOnMouseOverCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when mouse is over a shape in configure mode
        /// </summary>
        public ICommand OpenPopupOnMouseOverCommand
        {
            get { return (ICommand)GetValue(OpenPopupOnMouseOverCommandProperty); }
            set { SetValue(OpenPopupOnMouseOverCommandProperty, value); }
        }

        /// <summary>
        /// AreaShap added command type
        /// </summary>
        public static readonly DependencyProperty AreaShapeAddedCommandProperty =
            DependencyProperty.Register(nameof(AreaShapeAddedCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the area shape added command
        /// </summary>
        public ICommand AreaShapeAddedCommand
        {
            get { return (ICommand)GetValue(AreaShapeAddedCommandProperty); }
            set { SetValue(AreaShapeAddedCommandProperty, value); }
        }

        /// <summary>
        /// Show context Menu command
        /// </summary>
        public static readonly DependencyProperty ShowContextMenuCommandProperty =
            DependencyProperty.Register(nameof(ShowContextMenuCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the show context menu command
        /// </summary>
        public ICommand ShowContextMenuCommand
        {
            get { return (ICommand)GetValue(ShowContextMenuCommandProperty); }
            set { SetValue(ShowContextMenuCommandProperty, value); }
        }

        /// <summary>
        /// Get or sets the DeleteSelected Command
        /// </summary>
        public static readonly DependencyProperty DeleteSelectedCommandProperty =
            DependencyProperty.Register(nameof(DeleteSelectedCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the DeleteSelected Command
        /// </summary>
        public ICommand DeleteSelectedCommand
        {
            get { return (ICommand)GetValue(DeleteSelectedCommandProperty); }
            set { SetValue(DeleteSelectedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command for when a shape is updated after zoning mode
        /// </summary>
        public static readonly DependencyProperty ZoningCommandProperty =
            DependencyProperty.Register(nameof(ZoningCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a shape is updated after zoning mode
        /// </summary>
        public ICommand ZoningCommand
        {
            get { return (ICommand)GetValue(ZoningCommandProperty); }
            set { SetValue(ZoningCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command for when a shape is updated after Daylight mode
        /// </summary>
        public static readonly DependencyProperty DaylightCommandProperty =
            DependencyProperty.Register(nameof(DaylightCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a shape is updated after Daylight mode
        /// </summary>
        public ICommand DaylightCommand
        {
            get { return (ICommand)GetValue(DaylightCommandProperty); }
            set { SetValue(DaylightCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command for when a lines(other than path) is assigned
        /// </summary>
        public static readonly DependencyProperty ConnectShapeCommandProperty =
            DependencyProperty.Register(nameof(ConnectShapeCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a lines(other than path) is assigned
        /// </summary>
        public ICommand ConnectShapeCommand
        {
            get { return (ICommand)GetValue(ConnectShapeCommandProperty); }
            set { SetValue(ConnectShapeCommandProperty, value); }
        }

        /// <summary>
        /// Command for when area template assignment is done
        /// </summary>
        public ICommand AreaTemplateAssignmentCommand
        {
            get { return (ICommand)GetValue(AreaTemplateAssignmentCommandProperty); }
            set { SetValue(AreaTemplateAssignmentCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command for when area template assignment is done
        /// </summary>
        public static readonly DependencyProperty AreaTemplateAssignmentCommandProperty =
            DependencyProperty.Register(nameof(AreaTemplateAssignmentCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when RISER assignment is done
        /// </summary>
        public static readonly DependencyProperty RiserAssignmentCommandProperty =
            DependencyProperty.Register(nameof(RiserAssignmentCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for RISER assignment operation
        /// </summary>
        public ICommand RiserAssignmentCommand
        {
            get { return (ICommand)GetValue(RiserAssignmentCommandProperty); }
            set { SetValue(RiserAssignmentCommandProperty, value); }
        }

        /// <summary>
        /// Command for when RFI assignment is done
        /// </summary>
        public static readonly DependencyProperty RFIAssignmentCommandProperty =
            DependencyProperty.Register(nameof(RFIAssignmentCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for RFI assignment operation
        /// </summary>
        public ICommand RFIAssignmentCommand
        {
            get { return (ICommand)GetValue(RFIAssignmentCommandProperty); }
            set { SetValue(RFIAssignmentCommandProperty, value); }
        }

        /// <summary>
        /// Command for when power is assigned to the Device
        /// </summary>
        public static readonly DependencyProperty AssignPowerToDeviceCommandProperty =
            DependencyProperty.Register(nameof(AssignPowerToDeviceCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when power is assigned to the Device
        /// </summary>
        public ICommand AssignPowerToDeviceCommand
        {
            get { return (ICommand)GetValue(AssignPowerToDeviceCommandProperty); }
            set { SetValue(AssignPowerToDeviceCommandProperty, value); }
        }

        /// <summary>
        /// Command for when the device association is done
        /// </summary>
        public static readonly DependencyProperty DeviceAssociationCommandProperty =
            DependencyProperty.Register(nameof(DeviceAssociationCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when the device association is done
        /// </summary>
        public ICommand DeviceAssociationCommand
        {
            get { return (ICommand)GetValue(DeviceAssociationCommandProperty); }
            set { SetValue(DeviceAssociationCommandProperty, value); }
        }

        /// <summary>
        /// Command for when a context menu option is selected
        /// </summary>
        public static readonly DependencyProperty OnMenuSelectedCommandProperty =
            DependencyProperty.Register(nameof(OnMenuSelectedCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when a context menu option is selected
        /// </summary>
        public ICommand OnMenuSelectedCommand
        {
            get { return (ICommand)GetValue(OnMenuSelectedCommandProperty); }
            set { SetValue(OnMenuSelectedCommandProperty, value); }
        }

        /// <summary>
        /// Value for for scaling the canvas
        /// </summary>
        public static readonly DependencyProperty ScaleCanvasValueProperty =
            DependencyProperty.Register(nameof(ScaleCanvasValue), typeof(double), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the value for scaling the canvas
        /// </summary>
        public double ScaleCanvasValue
        {
            // Registered without metadata, so the value is 0.0 until set, which is the default for
            // a double dependency property.
            get { return (double)GetValue(ScaleCanvasValueProperty); }
            set { SetValue(ScaleCanvasValueProperty, value); }
        }

        /// <summary>
        /// ConstructorCommon replaces this with an ObservableList and subscribes only to that
        /// instance, so selection side effects run only for changes made to that list, not to any
        /// list assigned later through the setter.
        /// </summary>
        public static readonly DependencyProperty SelectedShapesProperty =
         DependencyProperty.Register(nameof(SelectedShapes), typeof(IList<IDrawableShape>), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the Current Selections
        /// </summary>
        public IList<IDrawableShape> SelectedShapes
        {
            get { return (IList<IDrawableShape>)GetValue(SelectedShapesProperty); }
            set { SetValue(SelectedShapesProperty, value); }
        }

        /// <summary>
        /// Gets the observable collection of selected shapes
        /// </summary>
        public ObservableList<IDrawableShape> ObservableSelectedShapes => SelectedShapes as ObservableList<IDrawableShape>;
      
        /// <summary>
        /// The child opacity
        /// </summary>
        public static readonly DependencyProperty ChildOpacityProperty =
DependencyProperty.Register(nameof(ChildOpacity), typeof(double), typeof(DrawingCanvas), new PropertyMetadata(double.MaxValue, OnChildOpacityPropertyChanged));

        /// <summary>
        /// Gets or sets the child opacity
        /// </summary>
        public double ChildOpacity
        {
            get
            {
                // The default of double.MaxValue means no opacity override has been set; the
                // change callback skips that value.
                return (double)GetValue(ChildOpacityProperty);
            }
            set
            {
                SetValue(ChildOpacityProperty, value);
            }
        }

        /// <summary>
        /// handles the Child opacity changed event
        /// </summary>
        /// <param name="sender"> The sender </param>
        /// <param name="e">The event argunment</param>
        private static void OnChildOpacityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on DrawingCanvas, so the cast normally succeeds; the null
            // check only guards against other senders.
            DrawingCanvas drawingCanvas = sender as DrawingCanvas;
            // Assigning double.MaxValue again leaves every shape at the opacity it last received,
            // because only other values are pushed to the shapes.
            if(drawingCanvas != null && (double) e.NewValue != double.MaxValue)
            {
                // ToList takes a snapshot of every layer item in all states before the loop, so
                // the loop does not enumerate the live layer collection while it updates opacity.
                var items = drawingCanvas.drawingLayerController.GetVisualCollection(LayerItemState.All).ToList();
                items.ForEach(shape =>
                {
                    // ChildOpacity already holds e.NewValue when the callback runs, so every item
                    // gets the newly set value.
                    drawingCanvas.UpdateShapeOpacity(drawingCanvas.ChildOpacity, shape);
                });
            }
        }
        /// <summary>
        /// Command for when the Quick Zone popup opens up
        /// </summary>
        public static readonly DependencyProperty QuickZoomAreaChangeCommandProperty =
            DependencyProperty.Register(nameof(QuickZoomAreaChangeCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for when the Quick Zone popup opens up
        /// </summary>
        public ICommand QuickZoomAreaChangeCommand
        {
            get { return (ICommand)GetValue(QuickZoomAreaChangeCommandProperty); }
            set { SetValue(QuickZoomAreaChangeCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets Ratio to scale the canvas relatively -ve to the physical zoom
        /// </summary>
        public static readonly DependencyProperty ScaleCanvasToPhysicalRatioProperty =
            DependencyProperty.Register(nameof(ScaleCanvasToPhysicalRatio), typeof(double), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the ScaleCanvasToPhysicalRatio
        /// </summary>
        public double ScaleCanvasToPhysicalRatio
        {
            get { return (double)GetValue(ScaleCanvasToPhysicalRatioProperty); }
            set { SetValue(ScaleCanvasToPhysicalRatioProperty, value); }
        }

        /// <summary>
        /// Command for when the Paste Shape Operation happen
        /// </summary>
        public static readonly DependencyProperty PasteShapeCommandProperty =
            DependencyProperty.Register(nameof(PasteShapeCommand), typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Gets or sets the command for Paste shape operation
        /// </summary>
        public ICommand PasteShapeCommand
        {
            get { return (ICommand)GetValue(PasteShapeCommandProperty); }
            set { SetValue(PasteShapeCommandProperty, value); }
        }

        /// <summary>
        /// A dependency property for clear drawing command
        /// </summary>
        public static readonly DependencyProperty ClearDrawingCommandProperty =
           DependencyProperty.Register(nameof(ClearDrawingCommand), typeof(ICommand), typeof(DrawingCanvas), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets a command object which reset the canvas on changing phase..
        /// </summary>
        public ICommand ClearDrawingCommand
        {
            get { return (ICommand)GetValue(ClearDrawingCommandProperty); }
            set { SetValue(ClearDrawingCommandProperty, value); }
        }

        /// <summary>
        /// A dependency property for clear selection command
        /// </summary>
        public static readonly DependencyProperty ClearSelectionCommandProperty =
           DependencyProperty.Register(nameof(ClearSelectionCommand), typeof(ICommand), typeof(DrawingCanvas), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets a command object which reset the selected shape on changing tab..
        /// </summary>
        public ICommand ClearSelectionCommand
        {
            get { return (ICommand)GetValue(ClearSelectionCommandProperty); }
            set { SetValue(ClearSelectionCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the UnassignedItemsCount property
        /// </summary>
        /// <returns>the count of unassigned item</returns>
        public static readonly DependencyProperty UnassignedItemsCountProperty =
                DependencyProperty.Register(nameof(UnassignedItemsCount), typeof(int), typeof(DrawingCanvas),
                new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Gets or sets the int UnassignedItemsCount 
        /// </summary>
        public int UnassignedItemsCount
        {
            get { return (int)GetValue(UnassignedItemsCountProperty); }
            set { SetValue(UnassignedItemsCountProperty, value); }
        }
        #endregion //Dependency properties

        #region Public properties
        /// <summary>
        /// Gets an instance to the factory containing various grouping engine operation
        /// </summary>
        public GroupingEngineFactory GroupingEngineFactory => groupingEngineFactory;

        private FloorPlanScaleFactorProvider floorPlanScaleFactorProvider;

        /// <summary>
        /// Gets the reference to a FloorPlanScaleFactorProvider
        /// </summary>
        public FloorPlanScaleFactorProvider FloorPlanScaleFactorProvider
        {
            get
            {
                // The provider is built on the first read and the same instance is returned for
                // the rest of the canvas lifetime.
                if(floorPlanScaleFactorProvider is null)
                {
                    floorPlanScaleFactorProvider = new FloorPlanScaleFactorProvider();
                }
                return floorPlanScaleFactorProvider;
            }
        }

        /// <summary>
        /// Gets the default cursor
        /// </summary>
        public static Cursor DefaultCursor => Cursors.Arrow;

        /// <summary>
        /// Gets the DrawingCanvas child at the specified index.
        /// </summary>
        /// <param name="index">Index of the child to return.</param>
        /// <returns>The DrawingCanvas child at the specified index.</returns>
        internal IDrawableShape this[int index] => (IDrawableShape)GetVisualChild(index);

        private List<UIElement> nonLayerChildren;

        /// <summary>
        /// Built once, on first access, from the children that the layer controller does not own;
        /// children added or removed later are not reflected unless the field is reset to null.
        /// Count adds this list's size to the controller's item total.
        /// </summary>
        private List<UIElement> NonLayerChildren =>
            nonLayerChildren ??= Children.OfType<UIElement>().Except(drawingLayerController.GetUIElements()).ToList();

        /// <summary>
        /// Gets the number of children in the visual tree..
        /// </summary>
        /// <value>The number of children in the visual tree.</value>
        internal int Count => drawingLayerController.TotalItemsCount + NonLayerChildren.Count;

        #endregion // Public properties

        #region Resource dictionary properties
        /// <summary>
        /// Gets the resource dictionary for the DrawingCanvas.
        /// </summary>
        /// <value>The resource dictionary.</value>
        public static ResourceDictionary Resource
        {
            get
            {
                // Loaded once per process and shared by all canvases; later reads return the
                // cached dictionary without loading the XAML again.
                if (resourceDictionary == null)
                {
                    // For an assembly named Foo the source becomes
                    // Foo;component/Resources/DrawingCanvasResources.xaml, a relative pack URI
                    // that resolves to the XAML compiled into this assembly.
                    resourceDictionary = new ResourceDictionary
                    {
                        Source = new Uri(@$"{Assembly.GetExecutingAssembly().GetName().Name};component/{resourceDictionaryName}", UriKind.Relative)
                    };
                }
                return resourceDictionary;
            }
        }
        #endregion

        /// <summary>
        /// Gets the delegate which opens the context menu.
        /// </summary>
        public OpenContextMenuDelegate OpenContextMenuDelegate
        {
            get => OpenContextMenuDelegateHandler;
        }

        /// <summary>
        /// Starts at the enum's default value, and no engine exists until SnappingType is set to a
        /// different value.
        /// </summary>
        private SnappingType snappingType;
        /// <summary>
        /// Stays null while SnappingType has never changed from its default, so every use of it
        /// must allow for null.
        /// </summary>
        private ISnappingEngine snappingEngine;

        /// <summary>
        /// Gets or sets the current snapping type for this canvas.
        /// </summary>
        public SnappingType SnappingType
        {
            get { return snappingType; }
            set
            {
                // Setting the same type again keeps the existing engine and its snapping state;
                // for example, assigning the default type on a fresh canvas creates no engine at
                // all.
                if (snappingType != value)
                {
                    snappingType = value;
                    // The old engine clears its snapping before it is dropped, so its snap state
                    // does not carry over to the engine that replaces it.
                    snappingEngine?.ClearSnapping();
                    // The engine comes from a process-wide factory singleton and is chosen only by
                    // the new snapping type.
                    snappingEngine = Singleton<SnappingEngineFactory>.Instance.CreateSnappingEngine(snappingType);
                }
            }
        }

        private IList<IDrawableShape> unassignedDevicesShapes;
        /// <summary>
        /// Created on first access and reused afterwards, so callers always receive the same
        /// mutable list rather than null.
        /// </summary>
        public IList<IDrawableShape> UnassignedDevicesShapes => unassignedDevicesShapes ?? (unassignedDevicesShapes = new List<IDrawableShape>());

        /// <summary>
        /// Reads the attached keyboard-shortcut property from this canvas itself, so it reflects
        /// whatever the shortcut behaviour last set on it.
        /// </summary>
        bool IsPanShortcutActive => KeyboardShortcutAttachedProperty.GetIsPanShortcutActive(this);

        Point lastClickedPoint;
        /// <summary>
        /// Gets the last clicked point as mouse down event might reset its value
        /// </summary>
        public Point LastClickedPoint => lastClickedPoint;

        /// <summary>
        /// These three subscriptions are readonly, so only a constructor can assign them, and each
        /// must be disposed to stop its click stream.
        /// </summary>
        private readonly IDisposable mouseSingleClickSubscription;
        private readonly IDisposable mouseDoubleClickSubscription;
        private readonly IDisposable mouseSoftSingleClickSubscription;
        private IDrawableShape lastMouseOverReferenceShape;
        private Path disabledCanvasPathShape;
        private UIElementContainerShape disableCanvasShape;
        private Cursor restrictedCursor;
        private Cursor cursorBeforeRestriction;
        /// <summary>
        /// Combined flag value of Selection, ContextMenu and Edit, kept as one constant so the
        /// three features are removed and restored together.
        /// </summary>
        private const SupportedFeatureType supportedFeatureToRemoveFromAreaWhenCanvasIsRestricted = SupportedFeatureType.Selection
                    | SupportedFeatureType.ContextMenu | SupportedFeatureType.Edit;

        /// <summary>
        /// Shared set-up; the order matters because ObservableSelectedShapes casts the value
        /// assigned just before the subscription is made.
        /// </summary>
        private void ConstructorCommon(LayerControlerType controllerType)
        {
            // Merges the single static dictionary, so resource keys resolve against one shared
            // instance across all canvases.
            base.Resources.MergedDictionaries.Add(Resource);
            //Initialize the drawing layer controller
            drawingLayerController = new DrawingLayerController(this, controllerType);

            // An ObservableList must be assigned here; if any other IList were used,
            // ObservableSelectedShapes would return null and the next line would throw a
            // NullReferenceException.
            SelectedShapes = new ObservableList<IDrawableShape>();
            ObservableSelectedShapes.CollectionChanged += SelectedShapes_CollectionChanged;

            AddTransparentRectangle(controllerType);
            HookLayerItemCollectionChanged(hookEvent: true);
        }

        /// <summary>
        /// Event when the selected shapes collection changes
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">notify changed event arg</param>
        private void SelectedShapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Gathers the layer types whose coverage must be redrawn; the list can hold
            // duplicates, so two selected coverage shapes on the same layer make
            // UpdateCoverageRange run twice for that layer.
            List<LayerType> coverageChangedLayers = new List<LayerType>();

            // Only Add, Remove and Reset are handled; Replace and Move changes run no selection
            // side effects and redraw no coverage.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Items that are not IDrawableShape are silently dropped by OfType before
                        // any processing.
                        IEnumerable<IDrawableShape> drawableShapes = e.NewItems.OfType<IDrawableShape>();
                        // IsSelected must be set before the connection step runs, because that
                        // step compares other links' IsSelected against this shape's new value.
                        UpdateSelectionInternal(drawableShapes, true);
                        // Brings links between the same two endpoints into the same selection
                        // state as the links just added.
                        UpdateSelectionInternalForConnectionShapes(drawableShapes, true);
                        SetAdditionalShapeHighlighting(drawableShapes, isHighlighted: true);
                        UpdateOccupancyCoverageRange(drawableShapes);
                        // Includes coverage shapes nested at any depth inside composite shapes, so
                        // selecting a composite also redraws its children's coverage layers.
                        var coverageShapesInSelectedShapes = GetCoverageShapes(drawableShapes);
                        coverageChangedLayers.AddRange(coverageShapesInSelectedShapes.Select(shape => shape.LayerType));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        IEnumerable<IDrawableShape> drawableShapes = e.OldItems.OfType<IDrawableShape>();
                        // Clears IsSelected and, through the connection step, deselects the
                        // sibling links that still differ in state.
                        UpdateSelectionInternal(drawableShapes, false);
                        UpdateSelectionInternalForConnectionShapes(drawableShapes, false);
                        SetAdditionalShapeHighlighting(drawableShapes, isHighlighted: false);
                        UpdateOccupancyCoverageRange(drawableShapes);
                        var coverageShapesInSelectedShapes = GetCoverageShapes(drawableShapes);
                        coverageChangedLayers.AddRange(coverageShapesInSelectedShapes.Select(shape => shape.LayerType));
                    }
                    break;
                // A Reset event carries no old or new item lists, so this branch changes no
                // shape's IsSelected flag; it only clears highlighting and refreshes coverage.
                case NotifyCollectionChangedAction.Reset:
                    {
                        ClearAdditionalShapeHighlighting();
                        UpdateOccupancyCoverageRange(null);
                        // Reset cannot tell which layers were affected, so every LayerType that
                        // IsLayerForMeshCoverageRange accepts is queued for a redraw.
                        foreach (LayerType layerType in Enum.GetValues(typeof(LayerType)))
                        {
                            if (layerType.IsLayerForMeshCoverageRange()) 
                                coverageChangedLayers.Add(layerType);
                        }
                    }
                    break;
            }
            // Runs once for each collected entry, after the per-action branch, so coverage is
            // always redrawn after the selection flags have been updated.
            coverageChangedLayers.ForEach(layerType =>
            {
                UpdateCoverageRange(layerType);
            });
        }

        /// <summary>
        /// Adds direct ICoverageShape items first, then recurses into each CompositeShape's
        /// children. For example, a composite A that is itself a coverage shape, with children B
        /// (coverage) and C (not), yields A and then B.
        /// </summary>
        private static IEnumerable<ICoverageShape> GetCoverageShapes(IEnumerable<IDrawableShape> shapes)
        {
            // The result is a materialised list, so callers can enumerate it several times without
            // walking the composite tree again.
            List<ICoverageShape> coverageShapes = new List<ICoverageShape>();
            coverageShapes.AddRange(shapes.OfType<ICoverageShape>());
            coverageShapes.AddRange(
                shapes.OfType<CompositeShape>()
                .SelectMany(shape => GetCoverageShapes(shape.ChildShapes))
            );
            return coverageShapes;
        }

        private void UpdateSelectionInternal(IEnumerable<IDrawableShape> newlyUpdatedShapes, bool isSelected = true)
        {
            foreach (IDrawableShape shape in newlyUpdatedShapes)
            {
                // Shapes that need a domain object are skipped when they have no parent item or
                // when that parent is deleted. They stay in SelectedShapes, but their IsSelected
                // flag is left unchanged.
                if (shape.CanExistWithoutDomainObject || (shape.ParentGraphicalItem != null && !shape.ParentGraphicalItem.IsDeleted))
                {
                    if (isSelected)
                    {
                        // Only selection changes z-order, raising the shape above its siblings in
                        // its own layer; deselection leaves the shape where it is.
                        drawingLayerController.BringShapeToTopInParentLayer(shape);
                    }
                    shape.IsSelected = isSelected;
                }
            }
        }

        private void UpdateSelectionInternalForConnectionShapes(IEnumerable<IDrawableShape> newlyUpdatedShapes, bool isSelection)
        {
            // Returns early for an empty change, so no hit-testing runs.
            if (newlyUpdatedShapes.Any())
            {
                // Only connection shapes take part in the sibling search; all other shapes in the
                // change are ignored here.
                var lines = newlyUpdatedShapes.OfType<ConnectionShape>().ToList();

                var allConnectionShapesBetweenSameOwner = new List<ConnectionShape>();
                lines.ForEach(s => {
                    // Hit-tests at each line's centroid for shapes that support selection, then
                    // keeps the connection shapes with the same source and destination whose
                    // IsSelected still differs from that line's. Only links lying under that
                    // centroid point can be found.
                    allConnectionShapesBetweenSameOwner.AddRange(
                        DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPoint(this, s.GetCentroid(), SupportedFeatureType.Selection)
                        .OfType<ConnectionShape>()
                        .Where(shape => shape.IsSelected != s.IsSelected && shape.CheckSourceAndDestinationAreSame(s)).ToList()
                    );
                });

                // Except removes the lines already in this change and also removes duplicates, so
                // a sibling found from two selected lines is passed on once.
                var remainingConnectionShapes = allConnectionShapesBetweenSameOwner.Except(lines);
                if (remainingConnectionShapes.Any())
                {
                    // The shapes passed on are siblings whose flag did not yet match the lines in
                    // this change.
                    if (isSelection)
                    {
                        // If AppendSelection adds the siblings to SelectedShapes, this handler
                        // runs again for them. For example, with links A and B between the same
                        // endpoints, selecting A finds B, which is appended. On that second pass A
                        // is already selected, so the search finds nothing new and the cycle ends.
                        this.AppendSelection(remainingConnectionShapes);
                    }
                    else
                    {
                        // This mirrors the append path: deselecting one link removes the sibling
                        // links that are still selected, so every link between the same two
                        // endpoints ends up deselected together.
                        this.RemoveSelection(remainingConnectionShapes);
                    }
                }            
            }   
        }
    }
}
