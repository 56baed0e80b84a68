/*
 * Backs the popup that edits one shade switch leg. When a UI communication event carries a
 * graphical shade switch leg for this view, the leg's domain object becomes the selected switch
 * leg, and every other property reads through that leg, its first assigned shade fixture, or the
 * shade group of its shade zone. Setters write height, operator side, operator and fullness onto
 * the leg, width onto the fixture, and type, fabric and communication type onto the group. Each
 * setter then raises change notifications so that dependent lists and selections read their values
 * again. SelectedShadeSwitchLeg has to be set first, because most getters use it without a null
 * check, and Save only closes the popup since every edit is applied as soon as it is made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.FloorPlan;

namespace Belridor.Gulliver.QuantumResi
{
    public class EditShadePropertiesViewModel : ViewModelBase
    {
        #region "Member variables"
        /// <summary>
        /// Switch leg being edited. It is null until the popup event arrives, and it is assigned
        /// only through SelectedShadeSwitchLeg so that the dependent notifications fire.
        /// </summary>
        private ShadeSwitchLeg selectedShadeSwitchLeg;
        /// <summary>
        /// Built on first read and then kept for the life of the view model, so the shade-type list
        /// reflects the product's shade types at the time it was first built.
        /// </summary>
        private ICollectionView shadeTypesCollectionView;
        #endregion

        #region Public properties

        /// <summary>
        /// Command to save changes made to the dialog box and close it.
        /// </summary>
        public ICommand SaveCommand { get; private set; }

        /// <summary>
        /// Command to select the operator side and close it.
        /// </summary>
        public ICommand SelectOperatorSideCommand { get; private set; }

        /// <summary>
        /// Property to indicate that the current product has single shade template or not
        /// </summary>
        public bool HasSingleShadeTemplate
        {
            get { return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3(); }
        }

        /// <summary>
        /// Property for visibility of Operator side field.
        /// </summary>
        public bool IsOperatorVisible
        {
            get { return GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct(); }
        }



        /// <summary>
        /// Property to get or set the height of the shade. Height is same for all switchlegs associated with the shade
        /// </summary>
        public double ShadeHeight
        {
            get
            {
                // A stored WindowHeight of 0 counts as unset. The height then comes from the floor
                // height of the parent area's graphical area, or from the floor currently selected
                // on the floor plan when the area has no graphical object, multiplied by 12; e.g.
                // FloorHeight 8 gives 96. The parent is expected to be an Area.
                if(SelectedShadeSwitchLeg.WindowHeight != 0)
                {
                    return SelectedShadeSwitchLeg.WindowHeight;
                }
                else
                    return (SelectedShadeSwitchLeg.BelridorParent as Area).DefaultAssignedGraphicalObject != null ? ((SelectedShadeSwitchLeg.BelridorParent as Area).DefaultAssignedGraphicalObject as GraphicalArea).FloorHeight * 12 : FloorPlanViewCommonData.GetInstance().SelectedFloor.FloorHeight * 12;

            }
            set
            {
                // The value is stored even when it is 0, in which case the getter goes back to the
                // floor-derived height.
                if (SelectedShadeSwitchLeg != null)
                {
                    SelectedShadeSwitchLeg.WindowHeight = value;
                    this.OnPropertyChanged(nameof(ShadeHeight));
                }
            }
        }
        /// <summary>
        /// Property to get or set the width of the shade. Width can be different for switchlegs of ShadeZone with same shade group
        /// So this property is based on shade fixture
        /// </summary>
        public double ShadeWidth
        {
            // Width is held per fixture, and only the leg's first fixture is read or written; with
            // no fixture the width shows as 0 and setting it does nothing.
            get { return SelectedShadeFixture == null ? 0 : SelectedShadeFixture.WindowWidth; }
            set
            {
                if (SelectedShadeFixture != null)
                {
                    // A non-null key means the width is rejected, and the exception is thrown
                    // before assignment, so the fixture keeps its old width and the caller of the
                    // setter receives the PreValidationException.
                    I18NStringKey validationMessage = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(value);
                    if (validationMessage != null)
                        throw new PreValidationException(validationMessage);
                    SelectedShadeFixture.WindowWidth = value;
                    this.OnPropertyChanged(nameof(ShadeWidth));
                }
            }
        }
        /// <summary>
        /// Property to get shade types view. Filters based on product type.
        /// </summary>
        public ICollectionView ShadeTypesCollectionView
        {
            get
            {
                if (shadeTypesCollectionView == null)
                {
#pragma warning disable CA1310
                    // Groups the calculator's shade details by ShadeTypeString and keeps the first
                    // of each group, so each name appears once; e.g. three details sharing one
                    // name yield one entry. Because grouping comes before filtering, a name is
                    // kept only if that first entry's ShadeType is among the product's shade
                    // types.
                    shadeTypesCollectionView = CollectionViewSource.GetDefaultView(Singleton<ShadeTypeCalculator>.Instance.ShadeDetailInfos
                                                                                   .GroupBy(shade => shade.ShadeTypeString)
                                                                                   .Select(filteredShade => filteredShade.First())
                                                                                   .Where(shade => ProductInfo.Instance.ShadeTypes.Contains(shade.ShadeType)));
#pragma warning restore CA1310
                    // Any grouping or sorting on the shared default view is cleared, then items
                    // are sorted by ShadeTypeString ascending, so the list is alphabetical
                    // whatever order the calculator returns.
                    shadeTypesCollectionView.GroupDescriptions.Clear();
                    shadeTypesCollectionView.SortDescriptions.Clear();
                    shadeTypesCollectionView.SortDescriptions.Add(new SortDescription("ShadeTypeString", ListSortDirection.Ascending));
                }
                return shadeTypesCollectionView;
            }
        }

        /// <summary>
        /// Property to get or set Shade Type. Type is associated to shade (All shade fixtures will be same type)
        /// </summary>
        public ShadeDetailInfo SelectedShadeInfo
        {
            // Matches by the display name of the first fixture's shade type and returns null when
            // no listed entry has that name. It needs a shade fixture to be present.
            get { return ShadeTypesCollectionView.OfType<ShadeDetailInfo>().FirstOrDefault(shade => shade.ShadeTypeString == SelectedShadeFixture.ShadeType.GetShadeName()); }
            set
            {
                // Picking the entry that already has the group's current name does nothing.
                // Otherwise the new type is resolved from the chosen entry's technology, type and
                // communication type, stored on the group, and every type-dependent property is
                // refreshed.
                if (value.ShadeTypeString != SelectedShadeGroup.ShadeType.GetShadeName())
                {
                    SelectedShadeGroup.ShadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeType(value.Technology, value.ShadeType, value.ShadeCommunicationType);
                    OnShadeTypeChanged();
                }
            }
        }


        /// <summary>
        /// Property to get the list of available fabric types. Fabric type should be valid for selected shade type
        /// </summary>
        public IEnumerable<FabricType> FabricTypes
        {
            // With no fixture, all of the product's fabric types are offered rather than those
            // valid for a shade type.
            get { return SelectedShadeFixture == null ? ProductInfo.Instance.FabricTypes : SelectedShadeFixture.FabricTypes; }
        }

        /// <summary>
        /// Property to get or set the Fabric type which is associate with shade. All shade fixtures will have same fabric
        /// This property is based on ShadeSwitchleg, as there is no change in visible attributes bases on the shade fixture. property is
        /// used only to save the setting from "UI" to the shade level
        /// </summary>
        public FabricType SelectedFabricType
        {
            // Read from the leg but written to the group. When the leg's zone has no shade group,
            // the setter neither stores the value nor raises a notification.
            get { return SelectedShadeSwitchLeg.Fabric; }
            set
            {
                if (SelectedShadeGroup != null)
                {
                    SelectedShadeGroup.Fabric = value;
                    this.OnPropertyChanged(nameof(SelectedFabricType));
                }
            }
        }

        /// <summary>
        /// Property to get all valid shade communication types for selected shade type. All shade fixtures will have same type so
        /// property is derived from shade switchleg, used to save the setting from "UI" to the shade level
        /// </summary>
        public IEnumerable<ShadeCommunicationType> ShadeCommunicationTypes
        {
            get
            {
                // The source is copied to a list so that removing Qed never alters the fixture's
                // or the product's own collection; Remove is a no-op when Qed is absent.
                var availableShadeCommunicationTypes = (SelectedShadeFixture != null ? SelectedShadeFixture.ShadeCommunicationTypes : ProductInfo.Instance.ShadeCommunicationTypes)
                                                           .ToList();
                if (!ProjectModelView.GetInstance.IsQedQ96FeatureEnabled)
                    availableShadeCommunicationTypes.Remove(ShadeCommunicationType.Qed);
                return availableShadeCommunicationTypes;
            }
        }

        /// <summary>
        /// Property to get or set CommunicationType which is associate with shade. All shade fixtures will have same communication type
        /// This property is based on ShadeSwitchleg, as there is no change in visible attributes bases on the shade fixture. property is
        /// used only to save the setting from "UI" to the shade level
        /// </summary>
        public ShadeCommunicationType SelectedShadeCommunicationType
        {
            get { return SelectedShadeSwitchLeg.ShadeCommunicationType; }
            set
            {
                if (SelectedShadeGroup != null)
                {
                    SelectedShadeGroup.ShadeCommunicationType = value;
                    this.OnPropertyChanged(nameof(SelectedShadeCommunicationType));
                    // The shade group types are derived from the communication type, so their list
                    // is refreshed too.
                    this.OnPropertyChanged(nameof(ShadeGroupTypes));
                }
            }
        }

        /// <summary>
        /// Property to get the shade groups with valid ShadeCommunication type and ShadeType
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ShadeGroupType> ShadeGroupTypes
        {
            get
            {
                // Technologies valid for the current shade name under the current communication
                // type.
                var avaliableShadeTypes = Singleton<ShadeTypeCalculator>.Instance.GetShadeTechnologies(SelectedShadeSwitchLeg.ShadeType.GetShadeName(),
                                                                                                       SelectedShadeCommunicationType).ToList();

                // adding the shade group type only if shade has non-standard type.
                if (!avaliableShadeTypes.Any())
                {
                    // When the calculator returns nothing, the list holds only the leg's current
                    // group type, so the selector can still show the current value; e.g. an
                    // unlisted shade type yields a one-item list.
                    avaliableShadeTypes.Add(SelectedShadeGroupType);
                }
                return avaliableShadeTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Property to get and set the shad group type. By changing the shade group type we need to change the existing shade type
        /// value as it is associated with shade fixture.
        /// </summary>
        public ShadeGroupType SelectedShadeGroupType
        {
            get { return SelectedShadeSwitchLeg.ShadeType.GetShadeGroupTypeForShadeType(); }
            set
            {
                // Reselecting the current group type does nothing. Otherwise the first shade type
                // the calculator returns for the current name and the new group type is stored on
                // the group, and First throws if it returns none.
                if (SelectedShadeGroupType != value)
                {
                    SelectedShadeGroup.ShadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeTypes(SelectedShadeSwitchLeg.ShadeType.GetShadeName(),
                                                                                                         value).First();
                    OnShadeTypeChanged();
                }
            }
        }

        /// <summary>
        /// Property to get and set operator side type which is associated with switchleg
        /// </summary>
        public OperatorSideType OperatorSideType
        {
            get { return SelectedShadeSwitchLeg.OperatorSideType; }
            set
            {
                // Operator side is stored per leg; this is also the path used by
                // SelectOperatorSideCommand.
                if (SelectedShadeSwitchLeg != null)
                {
                    SelectedShadeSwitchLeg.OperatorSideType = value;
                    this.OnPropertyChanged(nameof(OperatorSideType));
                }
            }
        }

        /// <summary>
        /// Property to get and set shade operator which is associated with switchleg
        /// </summary>
        public ShadeOperatorType SelectedShadeOperator
        {
            get { return SelectedShadeSwitchLeg.ShadeOperator; }
            set
            {
                // Skipping an unchanged value avoids running the leg's validation again when the
                // binding writes back the same operator.
                if (SelectedShadeSwitchLeg != null && SelectedShadeSwitchLeg.ShadeOperator != value)
                {
                    try
                    {
                        SelectedShadeSwitchLeg.ShadeOperator = value;
                        // The operator list is refreshed because Undefined stops being offered
                        // once a real operator is set.
                        this.OnPropertyChanged(nameof(ShadeOperators));
                        this.OnPropertyChanged(nameof(SelectedShadeOperator));
                    }
                    catch (PreValidationException exception)
                    {
                        // The leg keeps its previous operator; the error is shown, and the change
                        // notification is queued at Render priority rather than raised inline, so
                        // it arrives after the binding's current update and the selector shows the
                        // unchanged value again.
                        MessageDialogService.ShowError(exception.Message);
                        RaisePropertyChangedEventAsync(nameof(SelectedShadeOperator), DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Property to get and set the fullness which is associated with switchleg
        /// </summary>
        public ShadeFullness SelectedFullness
        {
            get
            {
                return SelectedShadeSwitchLeg.Fullness;
            }
            set
            {
                if (SelectedShadeSwitchLeg != null)
                {
                    try
                    {
                        // Same pattern as the operator setter: a rejected fullness leaves the leg
                        // unchanged, shows the error, and queues a refresh so the selector goes
                        // back to the stored value.
                        SelectedShadeSwitchLeg.Fullness = value;
                        this.OnPropertyChanged(nameof(SelectedFullness));
                    }
                    catch (PreValidationException exception)
                    {
                        MessageDialogService.ShowError(exception.Message);
                        RaisePropertyChangedEventAsync(nameof(SelectedFullness), DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Property to get allowable shade operator types based on shade type.
        /// </summary>
        public IEnumerable<ShadeOperatorType> ShadeOperators
        {
            get
            {
                // Undefined is offered only while the leg's operator is still Undefined, so such a
                // leg can display its current value; once any other operator is chosen, Undefined
                // can no longer be selected. With no leg, Undefined is excluded.
                return SelectedShadeSwitchLeg != null && SelectedShadeSwitchLeg.ShadeOperator == ShadeOperatorType.Undefined
                            ? Enum.GetValues(typeof(ShadeOperatorType)).OfType<ShadeOperatorType>()
                            : Enum.GetValues(typeof(ShadeOperatorType)).OfType<ShadeOperatorType>().Where(shadeOperator => shadeOperator != ShadeOperatorType.Undefined);
            }
        }

        /// <summary>
        /// With no leg, a single Undefined option is offered so the selector still has one item to
        /// bind to.
        /// </summary>
        public IEnumerable<ShadeFullness> FullnessOptions => SelectedShadeSwitchLeg != null ? SelectedShadeSwitchLeg.FullnessOptions : Enumerable.Repeat(ShadeFullness.Undefined, 1);

        /// <summary>
        /// Property to get and set selected shadeswitchleg. Shade dimensions, properties are dependent on switchleg. when we change the
        /// selected switchleg, we need to rework on the valid attributes of the shade.
        /// </summary>
        public ShadeSwitchLeg SelectedShadeSwitchLeg
        {
            get { return selectedShadeSwitchLeg; }
            set
            {
                // The field is assigned before any notification, so every getter that the bindings
                // read again sees the new leg. The calls refresh height, operator side, width,
                // operator and fullness, and OnShadeTypeChanged covers the type, fabric,
                // communication and group properties.
                selectedShadeSwitchLeg = value;
                this.OnPropertyChanged(nameof(ShadeHeight));
                this.OnPropertyChanged(nameof(SelectedShadeSwitchLeg));
                this.OnPropertyChanged(nameof(OperatorSideType));
                this.OnPropertyChanged(nameof(IsOperatorSideEditable));
                OnShadeTypeChanged();
                this.OnPropertyChanged(nameof(ShadeWidth));
                this.OnPropertyChanged(nameof(ShadeOperators));
                this.OnPropertyChanged(nameof(SelectedShadeOperator));
                this.OnPropertyChanged(nameof(FullnessOptions));
                this.OnPropertyChanged(nameof(SelectedFullness));
            }
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Property to get the first shade fixture assigned to the shade switchleg
        /// </summary>
        private ShadeFixture SelectedShadeFixture
        {
            // Null when there is no leg, when the leg has no assigned fixtures, or when its first
            // fixture is not a ShadeFixture; any later fixtures are ignored.
            get { return SelectedShadeSwitchLeg?.AssignedFixture?.FirstOrDefault() as ShadeFixture; }
        }

        /// <summary>
        /// Property to get shade group of the switchleg
        /// </summary>
        private ShadeGroup SelectedShadeGroup
        {
            get
            {
                ShadeGroup shadeGroup = null;
                // Null unless the leg's zone is a ShadeZone. The fabric and communication type
                // setters check for that null, but the shade type and group type setters use the
                // group directly.
                if (SelectedShadeSwitchLeg?.AssociatedZone is ShadeZone zone)
                {
                    shadeGroup = zone.ShadeGroupAssignedTo;
                }
                return shadeGroup;
            }
        }

        /// <summary>
        /// Property to inidcate whether operator side can be editable or not.
        /// </summary>
        public bool IsOperatorSideEditable
        {
            // Expects the leg's default graphical object to be a GraphicalShadeSwitchLeg, and
            // editability comes from that graphical object rather than from the leg.
            get { return SelectedShadeSwitchLeg != null && ((GraphicalShadeSwitchLeg)SelectedShadeSwitchLeg.DefaultAssignedGraphicalObject).IsOperatorSideEditable; }
        }

        /// <summary>
        /// Property to inidcate whether fullness is editable or not.
        /// </summary>
        public bool IsFullnessSupported
        {
            get { return SelectedShadeSwitchLeg != null && SelectedShadeSwitchLeg.IsFullnessSupported; }
        }
        /// <summary>
        /// Property to indicate that a(current shade is roller shade) or not. If it is roller shade we show
        /// Lead rail as a member of height dimension.
        /// </summary>
        public bool IsRollerShade
        {
            // True when the leg's shade type supports operator size; false with no leg.
            get { return SelectedShadeSwitchLeg != null && (SelectedShadeSwitchLeg.ShadeType.IsOperatorSizeSupported()); }
        }

        /// <summary>
        /// Property to get shade dimension column header according to project settings.
        /// </summary>
        public string ShadeDimensionUnit
        {
            get
            {
                // The metre unit title is used only when the metric system is on and shade drawing
                // mode is not supported; every other combination shows the finished-inches unit.
                return ProjectModelView.Instance.IsMetricSystemEnabled && !Project.Instance.IsShadeDrawingModeSupported ? VisualIdManager.GetManager().GetString(I18NStringKey.MetreUnitTitle) : languageManager.GetString(I18NStringKey.FinishedInchesUnit);
            }
        }
        #endregion

        #region Protected functions
        /// <summary>
        /// Method to subscribe  for event.
        /// Overriding the event subscription method to subscribe for open edit shade properties popup event.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter limits the handler to OpenCanvasShapePopup events aimed at this view, so
            // popup requests for other canvas shapes never replace the selected leg.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenEditShadePropertiesWithPopup, (UICommunicationType)QuantumResiUICommunicationType.OpenCanvasShapePopup, args => ShouldSubscribeOpenCanvasShapePopup(args), false);
        }

        /// <summary>
        /// Method  to be called to check if the current view model should subscribe to the <see cref="UICommunicationEvent"/>
        /// with reference to the EditShadePropertiesView.
        /// </summary>
        /// <param name="args">The current arguments of <see cref="UICommunicationEvent"/>.</param>
        /// <returns>The method returns true if OpenCanvasShapePopup event is raised with reference to the current view else returns false.</returns>
        private bool ShouldSubscribeOpenCanvasShapePopup(UICommunicationEventArgs args)
        {
            // Data is read dynamically, so ViewName and Data are resolved at run time; if the
            // payload has no such members, the runtime binder throws instead of the filter
            // returning false.
            dynamic argsData = args.Data;
            if (argsData != null && (argsData.ViewName == nameof(EditShadePropertiesView) && argsData.Data is GraphicalShadeSwitchLeg))
                return true;
            return false;
        }

        /// <summary>
        /// Override method to configure commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Save only closes the popup because every property setter has already written its
            // value to the domain objects.
            SaveCommand = new DelegateCommand<object>(OnDone);
            SelectOperatorSideCommand = new DelegateCommand<object>(SelectOperatorSide);
        }

        #endregion

        #region Private Functions
        /// <summary>
        /// Method to handle shadetype changes by refreshing the dependent properties
        /// </summary>
        private void OnShadeTypeChanged()
        {
            // For fabric, communication type and group type, the list is raised before its
            // selection, so the selectors hold the new items when the selected value is read
            // again.
            this.OnPropertyChanged(nameof(SelectedShadeInfo));
            this.OnPropertyChanged(nameof(FabricTypes));
            this.OnPropertyChanged(nameof(SelectedFabricType));
            this.OnPropertyChanged(nameof(ShadeCommunicationTypes));
            this.OnPropertyChanged(nameof(SelectedShadeCommunicationType));
            this.OnPropertyChanged(nameof(ShadeGroupTypes));
            this.OnPropertyChanged(nameof(SelectedShadeGroupType));
            this.OnPropertyChanged(nameof(IsRollerShade));
            this.OnPropertyChanged(nameof(IsFullnessSupported));
        }
        /// <summary>
        /// Method invoked on open edit shade properties popup event.
        /// </summary>
        /// <param name="args">Arguments for the open edit shade properties popup UIcommunication event.</param>
        private void OnOpenEditShadePropertiesWithPopup(UICommunicationEventArgs args)
        {
            dynamic argsData = args.Data;
            // Repeats the filter's type test so that the matched graphical leg can be taken from
            // the payload; its domain object then goes through the SelectedShadeSwitchLeg setter,
            // which refreshes the whole dialog.
            if (argsData.Data is GraphicalShadeSwitchLeg graphicalShadeSwitchLeg)
            {
                SelectedShadeSwitchLeg = graphicalShadeSwitchLeg.AssociatedDomainObject;
            }
        }


        /// <summary>
        /// Closes the edit shade properties popup
        /// </summary>
        private void OnDone(object parameter)
        {
            // Closes by view name, the same name the event filter matches on.
            ClosePopupView(nameof(EditShadePropertiesView));
        }

        /// <summary>
        /// Sets the operator side type
        /// </summary>
        private void SelectOperatorSide(object parameter)
        {
            // The command parameter has to be a boxed OperatorSideType, and any other value makes
            // the cast throw. Going through the property keeps its null-leg guard and change
            // notification.
            OperatorSideType = (OperatorSideType)parameter;
        }
        #endregion
    }
}
