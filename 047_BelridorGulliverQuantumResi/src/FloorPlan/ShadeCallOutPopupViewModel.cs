/*
 * View model behind a shade's validation marker on the floor-plan canvas. SetParentShape ties it
 * to a drawable shape, taking the shade switch-leg graphic, its fixture and the switch leg's zone,
 * and subscribes to them and to the shade validation service manager. Their notifications are
 * re-raised as changes of ShadeName, ShadeTemplateName and the three marker-visibility properties.
 * Those properties combine the graphic's validation state, the service status and, on shade-report
 * canvases, stored preferences. Disposal, set off by the shape's IsDisposed or the graphic's
 * IsDeleted, drops every subscription, and the open command swaps canvas call-outs for the
 * validation-messages view.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.ComponentModel;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ShadeCallOutPopupViewModel : ViewModelBase, IShapeChildViewModel
    {
        private Zone shadeZone;
        private Fixture shadeFixture;
        /// <summary>
        /// Shape passed to SetParentShape; its bounds place the messages call-out, and its canvas
        /// decides the report mode.
        /// </summary>
        private IDrawableShape ownerShape;
        /// <summary>
        /// Stays null when the shape's ParentGraphicalItem is not a GraphicalShadeSwitchLeg;
        /// HasWarning, HasError, HasDeviation and IsManualShade read it directly, so they need
        /// SetParentShape to have set it.
        /// </summary>
        private GraphicalShadeSwitchLeg ownerShadeSwlGdo;
        DrawingType drawingType;

        public DelegateCommand<object> OpenShadeValidationPopupCommand { get; private set; }

        /// <summary>
        /// ShadeTemplateName returns the fixture's name, so a fixture rename is forwarded under
        /// that property name.
        /// </summary>
        private void ShadeFixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                OnPropertyChanged("ShadeTemplateName");
            }
        }

        /// <summary>
        /// The shape's IsDisposed ends this model's life too, and disposing it unhooks all four
        /// subscriptions.
        /// </summary>
        private void ParentShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDisposed")
            {
                Dispose();
            }
        }

        /// <summary>
        /// The graphic's DisplayName maps to ShadeName. A validation state change re-raises itself
        /// plus the three visibility properties, which are derived from it.
        /// </summary>
        private void ParentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DisplayName":
                    OnPropertyChanged("ShadeName");
                    break;
                case "ShadeValidationState":
                    OnPropertyChanged(e.PropertyName);
                    OnPropertyChanged("IsShadeWarningVisible");
                    OnPropertyChanged("IsShadeErrorVisible");
                    OnPropertyChanged("IsShadeDeviationVisible");
                    break;
                case "IsDeleted":
                    // Removes the owning shape from the canvas before this model unhooks itself.
                    this.ownerShape.DeleteShape();
                    this.Dispose();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The service status feeds HasWarning, so a status change can show or hide markers without
        /// any change to the graphic.
        /// </summary>
        private void ShadeValidationServiceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Status")
            {
                OnPropertyChanged("IsShadeWarningVisible");
                OnPropertyChanged("IsShadeErrorVisible");
                OnPropertyChanged("IsShadeDeviationVisible");
            }
        }
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            OpenShadeValidationPopupCommand = new DelegateCommand<object>(OpenShadeValidationPopup);
        }
        /// <summary>
        /// Acts only on the selected floor's canvas, and only when its selected handler type passes
        /// IsEDUVisible. Existing call-outs are always removed first; with Ctrl held, the method
        /// stops there without opening a new one.
        /// </summary>
        private void OpenShadeValidationPopup(object parameter)
        {
            DrawingCanvas canvasAsDrawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            if (canvasAsDrawingCanvas != null && canvasAsDrawingCanvas.SelectedHandler.Type.IsEDUVisible())
            {
                canvasAsDrawingCanvas.RemoveAllCallOutPopup();
                if (!canvasAsDrawingCanvas.IsControlKeyDown())
                {
                    // The messages view is built for the composite shape that holds the switch-leg
                    // graphic and is anchored to the owner shape's bounds.
                    ICallOutView shadeValidationMessagesView = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetShadeValidationMessagesView(canvasAsDrawingCanvas.GetShape<CompositeShape>(this.ownerShadeSwlGdo));
                    CallOutPopupParameters shadeValidationCallOutPopupParameters = new CallOutPopupParameters(this.ownerShape.GetBounds().ToRect(), shadeValidationMessagesView);
                    canvasAsDrawingCanvas.AddCallOutPopupFor(shadeValidationCallOutPopupParameters);
                    // The shape is deselected once the messages call-out is open.
                    ownerShape.IsSelected = false;
                }                                 
            }
        }
        /// <summary>
        /// Passes true so each handler is only removed; a null or non-notifying field is skipped by
        /// HookPropertyChange.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            HookPropertyChange(this.ownerShape, new PropertyChangedEventHandler(this.ParentShape_PropertyChanged), true);
            HookPropertyChange(this.shadeFixture, new PropertyChangedEventHandler(this.ShadeFixture_PropertyChanged), true);
            HookPropertyChange(this.ownerShadeSwlGdo, new PropertyChangedEventHandler(this.ParentGraphicalItem_PropertyChanged), true);
            HookPropertyChange(ShadeValidationServiceManager.Instance, new PropertyChangedEventHandler(this.ShadeValidationServiceManager_PropertyChanged), true);
        }
        /// <summary>
        /// Always removes the handler before adding it, so calling with false repeatedly leaves a
        /// single subscription per source. A source that is null or not INotifyPropertyChanged
        /// fails the cast and is ignored.
        /// </summary>
        private void HookPropertyChange(object sourceObject, PropertyChangedEventHandler handler, bool isOnlyUnhookEventHandler)
        {
            INotifyPropertyChanged inotifyPropertychangeObject = sourceObject as INotifyPropertyChanged;
            if (inotifyPropertychangeObject != null)
            {
                inotifyPropertychangeObject.PropertyChanged -= handler;
                if (!isOnlyUnhookEventHandler)
                {
                    inotifyPropertychangeObject.PropertyChanged += handler;
                }
            }
        }
        #region Properties

        /// <summary>
        /// Null when the shape's domain object was not a SwitchLeg, because shadeZone is then never
        /// set.
        /// </summary>
        public string ShadeName
        {
            get
            {
                if (shadeZone != null)
                    return shadeZone.Name;
                return null;
            }
        }

        public string ShadeTemplateName
        {
            get
            {
                if (shadeFixture != null)
                    return shadeFixture.Name;
                return null;
            }
        }

        public bool IsManualShade
        {
            get
            {
                return this.ownerShadeSwlGdo.AssociatedShadeFixture.ShadeCommunicationType == ShadeCommunicationType.Manual;
            }
        }

        /// <summary>
        /// True only when the shape is on a canvas whose layer controller is not the floor-plan
        /// controller; a shape with no canvas counts as outside a report.
        /// </summary>
        private bool IsInShadeReport
        {
            get
            {
                return this.ownerShape.GetParentDrawingCanvas() != null && this.ownerShape.GetParentDrawingCanvas().DrawingLayerController.ControllerType != LayerControlerType.FloorPlanLayerController;
            }
        }

        /// <summary>
        /// On the floor plan an error marker always shows. In a shade report, a stored boolean
        /// preference decides: one for the contract-only and general-contractor-only reports, and
        /// another for any other report type.
        /// </summary>
        public bool IsShadeErrorVisible
        {
            get
            {
                if (this.HasError())
                {
                    if (!this.IsInShadeReport)
                    {
                        return true;
                    }
                    if (ownerShape.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.ContractOnlyShadeReportController || ownerShape.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.GeneralContractorOnlyShadeReportController)
                    {
                        return (bool)PreferenceManager.Instance.GetPreferenceValue((PreferenceInfoType)816, (PreferenceTypes)4);
                    }
                    return (bool)PreferenceManager.Instance.GetPreferenceValue((PreferenceInfoType)822, (PreferenceTypes)4);
                }
                return false;
            }
        }

        /// <summary>
        /// Same pattern as the error marker, gated by HasWarning and its own pair of preferences.
        /// </summary>
        public bool IsShadeWarningVisible
        {
            get
            {
                if (this.HasWarning())
                {
                    if (!this.IsInShadeReport)
                    {
                        return true;
                    }
                    if (ownerShape.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.ContractOnlyShadeReportController || ownerShape.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.GeneralContractorOnlyShadeReportController)
                    {
                        return (bool)PreferenceManager.Instance.GetPreferenceValue((PreferenceInfoType)817, (PreferenceTypes)4);
                    }
                    return (bool)PreferenceManager.Instance.GetPreferenceValue((PreferenceInfoType)823, (PreferenceTypes)4);
                }
                return false;
            }
        }

        /// <summary>
        /// Same pattern as the error marker, gated by HasDeviation and its own pair of preferences.
        /// </summary>
        public bool IsShadeDeviationVisible
        {
            get
            {
                if (this.HasDeviation())
                {
                    if (!this.IsInShadeReport)
                    {
                        return true;
                    }
                    if (ownerShape.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.ContractOnlyShadeReportController || ownerShape.GetParentDrawingCanvas().DrawingLayerController.ControllerType == LayerControlerType.GeneralContractorOnlyShadeReportController)
                    {
                        return (bool)PreferenceManager.Instance.GetPreferenceValue((PreferenceInfoType)818, (PreferenceTypes)4);
                    }
                    return (bool)PreferenceManager.Instance.GetPreferenceValue((PreferenceInfoType)824, (PreferenceTypes)4);
                }
                return false;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// The checks run in order. IgnoreComputed always gives false. Otherwise a service that is
        /// unavailable or processing gives true whatever the state. Otherwise ContainsWarning or
        /// NotComputed gives true. Example: a ContainsError state while the service is Processing
        /// makes both HasWarning and HasError true, so both markers can show.
        /// </summary>
        public bool HasWarning()
        {
            bool hasWarning = false;
            ServiceStatus vmsStatus = ShadeValidationServiceManager.Instance.Status;

            if (this.ownerShadeSwlGdo.ShadeValidationState == ShadeValidationState.IgnoreComputed)
            {
                hasWarning = false;
            }
            else if (vmsStatus == ServiceStatus.ServiceNotAvailable || vmsStatus == ServiceStatus.Processing)
            {
                hasWarning = true;
            }
            else if (this.ownerShadeSwlGdo.ShadeValidationState == ShadeValidationState.ContainsWarning || this.ownerShadeSwlGdo.ShadeValidationState == ShadeValidationState.NotComputed)
            {
                hasWarning = true;
            }
            return hasWarning;
        }

        public bool HasError()
        {
            return this.ownerShadeSwlGdo.ShadeValidationState == ShadeValidationState.ContainsError;
        }

        public bool HasDeviation()
        {
            return this.ownerShadeSwlGdo.ShadeValidationState == ShadeValidationState.ContainsDeviation;
        }
        /// <summary>
        /// A null shape is ignored. The first pass removes handlers from the stored and new
        /// shapes, the stored fixture and graphic, and the manager. The fields are then
        /// reassigned, and the second pass subscribes to the new objects.
        /// </summary>
        public void SetParentShape(IDrawableShape parentShape)
        {
            if (parentShape != null)
            {
                HookPropertyChange(this.ownerShape, ParentShape_PropertyChanged, true);
                HookPropertyChange(parentShape, ParentShape_PropertyChanged, true);
                HookPropertyChange(this.shadeFixture, this.ShadeFixture_PropertyChanged, true);
                HookPropertyChange(this.ownerShadeSwlGdo, this.ParentGraphicalItem_PropertyChanged, true);
                HookPropertyChange(ShadeValidationServiceManager.Instance, this.ShadeValidationServiceManager_PropertyChanged, true);

                this.ownerShape = parentShape;
                this.ownerShadeSwlGdo = parentShape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                if (this.ownerShadeSwlGdo != null)
                {
                    // When the graphic is not a shade switch leg, shadeFixture keeps its earlier
                    // value; the same holds for shadeZone when the domain object is not a
                    // SwitchLeg.
                    this.shadeFixture = this.ownerShadeSwlGdo.AssociatedShadeFixture;
                }
                SwitchLeg sl = parentShape.UnderneathDomainObject as SwitchLeg;
                if (sl != null)
                    this.shadeZone = sl.AssociatedZone;
                HookPropertyChange(parentShape, ParentShape_PropertyChanged, false);
                HookPropertyChange(this.shadeFixture, this.ShadeFixture_PropertyChanged, false);
                HookPropertyChange(this.ownerShadeSwlGdo, this.ParentGraphicalItem_PropertyChanged, false);
                HookPropertyChange(ShadeValidationServiceManager.Instance, this.ShadeValidationServiceManager_PropertyChanged, false);
            }
        }
        #endregion Public Methods

        #region Interface Methods
        public void setDrawingType(DrawingType drawingType)
        {
            this.drawingType = drawingType;
        }
        #endregion Interface Method
    }
}
