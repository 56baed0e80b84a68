/*
 * Exposes a shade switch leg's window, operator and finish settings to the screens. Most
 * properties read and write straight through to the wrapped domain object and raise nothing
 * themselves. Change notification comes from DomainObject_PropertyChanged, which reacts to the
 * domain object's events in two ways. It refreshes dependent view properties such as the
 * operator-side choices and the drawn state. It also forwards dimension and finish changes to the
 * shade group of the associated zone. The choice lists OperatorSideTypes and ShadeOperators are
 * rebuilt from the enums on every read.
 */
using Belridor.Gulliver.ModelViews.ModelViews;
using Belridor.Gulliver.Infrastructure.Services;

namespace Belridor.Gulliver.ModelViews
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    public class ShadeSwitchLegModelView : SwitchLegModelView
    {
        #region properties
        /// <summary>
        ///   Gets the domain object that is wrapped by this view model.
        /// </summary>
        internal ShadeSwitchLeg ShadeSwitchLeg
        {
            get { return (ShadeSwitchLeg)DomainObject; }
        }

        /// <summary>
        /// Gets the shade type of the ShadeFixture assigned to the parent zone.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType ShadeType
        {
            get
            {
                return ShadeSwitchLeg.ShadeType;
            }
        }

        public override ZoneModelView AssociatedZone
        {
            get
            {
                // The zone is resolved through the cache as a ShadeZoneModelView, and the value is
                // null when no zone is associated. DomainObject_PropertyChanged relies on this to
                // reach the shade group.
                return ShadeSwitchLeg.AssociatedZone != null ? ModelViewCache.GetModelView<ShadeZoneModelView>(ShadeSwitchLeg.AssociatedZone) : null;
            }
        }

        public override SwitchLegControllerModelView SwitchLegControllerAssignedTo
        {
            get
            {
                // The controller is resolved as the shade-specific controller model view, or is
                // null when the leg is not assigned.
                return ShadeSwitchLeg.SwitchLegControllerAssignedTo != null ?
                    ModelViewCache.GetModelView<ShadeSwitchLegControllerModelView>(ShadeSwitchLeg.SwitchLegControllerAssignedTo) : null;
            }
        }

        public Belridor.Gulliver.Infrastructure.Services.ShadeValidationState ShadeValidationState
        {
            get
            {
                return ShadeSwitchLeg.ShadeValidationState;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets shade's window measures if the source is A&amp;M leveling controls.
        /// </summary>
        /// <value>Window height of shade.</value>
        public double WindowHeight
        {
            get { return ShadeSwitchLeg.WindowHeight; }
            // The setter raises nothing here. A WindowHeight event from the domain object is
            // passed on to the shade group by DomainObject_PropertyChanged.
            set { ShadeSwitchLeg.WindowHeight = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the operator side type.
        /// </summary>
        /// <value>The operator side type.</value>
        public OperatorSideType OperatorSideType
        {
            get { return ShadeSwitchLeg.OperatorSideType; }

            set
            {
                ShadeSwitchLeg.OperatorSideType = value;
            }
        }

        /// <summary>
        /// Gets a wrapper around an array of operator side type enumerations.
        /// </summary>
        public ReadOnlyCollection<OperatorSideType> OperatorSideTypes
        {
            get
            {
                // When the side is editable, every OperatorSideType except Any is offered. When it
                // is fixed, the list holds one item, the current OperatorSideType. That is why a
                // change of OperatorSideType or IsOperatorSideEditable re-raises this property.
                if (IsOperatorSideEditable)
                {
                    return new ReadOnlyCollection<OperatorSideType>
                        (Enum.GetValues(typeof(OperatorSideType)).OfType<OperatorSideType>()
                        .Where(element => element != OperatorSideType.Any)
                        .ToList());
                }

                // If an operator side type is fixed, then add fixed operator side type
                // with 'Any' option in the sides list for presentation.
                return new ReadOnlyCollection<OperatorSideType>(Enum.GetValues(typeof(OperatorSideType))
                    .OfType<OperatorSideType>()
                    .Where(element => (element == OperatorSideType))
                    .ToList());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the Shade Operator Type.
        /// </summary>
        /// <value> The Shade Operator Type.</value>
        public ShadeOperatorType ShadeOperator
        {
            get
            {
                return ShadeSwitchLeg.ShadeOperator;
            }

            set
            {
                // Unlike most setters here, this one raises its own notification, and it does so
                // even when the value is unchanged.
                if (ShadeSwitchLeg != null)
                {
                    ShadeSwitchLeg.ShadeOperator = value;
                    OnPropertyChanged("ShadeOperator");
                }
            }
        }

        public ShadeFullness Fullness
        {
            get { return ShadeSwitchLeg.Fullness; }

            set
            {
                var shadeSwitchLeg = ShadeSwitchLeg;
                // The domain object is written only when the value actually differs. No
                // notification is raised here.
                if (shadeSwitchLeg != null && shadeSwitchLeg.Fullness != value)
                {
                    shadeSwitchLeg.Fullness = value;
                }
            }
        }

        public IEnumerable<ShadeFullness> FullnessOptions
        {
            get
            {
                return ShadeSwitchLeg.FullnessOptions;
            }
        }

        /// <summary>
        /// Gets a wrapper around an array of shade operator type enumerations.
        /// </summary>
        /// <value>The Shade Operator Type container.</value>
        public IEnumerable<ShadeOperatorType> ShadeOperators
        {
            get
            {
                // Automatic is offered only while it is already the current operator. Otherwise it
                // is filtered out, so a leg can keep Automatic but cannot be switched to it from
                // this list.
                if (ShadeSwitchLeg.ShadeOperator == ShadeOperatorType.Automatic)
                {
                    return Enum.GetValues(typeof(ShadeOperatorType)).OfType<ShadeOperatorType>();
                }

                return Enum.GetValues(typeof(ShadeOperatorType)).OfType<ShadeOperatorType>()
                    .Where(shadeOperator => shadeOperator != ShadeOperatorType.Automatic);
            }
        }

        public bool IsFullnessSupported
        {
            get { return ShadeSwitchLeg.IsFullnessSupported; }
        }

        public bool IsOperatorSizeSupported
        {
            // Returns false when no domain object is wrapped. Otherwise the answer comes from the
            // shade type's IsOperatorSizeSupported extension.
            get { return ShadeSwitchLeg != null && ShadeSwitchLeg.ShadeType.IsOperatorSizeSupported(); }
        }

        /// <summary>
        /// Gets the window width(s) of the associated shade group.
        /// </summary>
        public List<double> WindowWidths
        {
            get
            {
                return ShadeSwitchLeg.WindowWidths;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the shade is drawable or operable.
        /// </summary>
        public bool IsShadeDrawable
        {
            get
            {
                // Expects AssignedFixture to hold at least one entry, and the first entry to be a
                // ShadeFixture.
                return (ShadeSwitchLeg.AssignedFixture[0] as ShadeFixture).IsShadeDrawable; // At any point of time only one shade fixture will be assigned.
            }
        }

        /// <summary>
        /// Gets a value indicating whether the shade is drawn.
        /// </summary>
        /// <description>Returns true iff the shade is drawable and operator is set on the left or right side.</description>
        public bool IsShadeDrawn
        {
            get { return ShadeSwitchLeg.IsShadeDrawn; }
        }

        public bool IsOperatorSideEditable
        {
            get { return ShadeSwitchLeg.IsOperatorSideEditable; }
        }

        public TopTreatment TopTreatment
        {
            get { return ShadeSwitchLeg.TopTreatment; }
            set { ShadeSwitchLeg.TopTreatment = value; }
        }

        public SideChannelTypes SideChannels
        {
            get { return ShadeSwitchLeg.SideChannels; }
            set { ShadeSwitchLeg.SideChannels = value; }
        }

        public string MountType
        {
            get { return ShadeSwitchLeg.MountType; }
            set { ShadeSwitchLeg.MountType = value; }
        }

        public ushort WindowCount
        {
            get { return ShadeSwitchLeg.WindowCount; }
            set { ShadeSwitchLeg.WindowCount = value; }
        }

        public string OtherShadeDetails
        {
            get { return ShadeSwitchLeg.OtherShadeDetails; }
            set { ShadeSwitchLeg.OtherShadeDetails = value; }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the DomainObject control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, and the shade-specific fan-out below follows it.
            base.DomainObject_PropertyChanged(sender, e);

            // Dimension and finish changes are re-raised under the same name on the zone's shade
            // group, so screens bound to the group refresh. For example, a WindowCount change on
            // the leg makes the group raise "WindowCount". Nothing is forwarded when the leg has
            // no zone or the zone has no group.
            if (e.PropertyName == "WindowHeight" || e.PropertyName == "WindowWidths" || e.PropertyName == "TopTreatment" ||
                e.PropertyName == "SideChannels" || e.PropertyName == "MountType" || e.PropertyName == "OtherShadeDetails" || e.PropertyName == "WindowCount")
            {
                var associatedZone = AssociatedZone as ShadeZoneModelView;
                if (associatedZone != null && associatedZone.ShadeGroupAssignedTo != null)
                {
                    associatedZone.ShadeGroupAssignedTo.OnPropertyChanged(e.PropertyName);
                }
            }

            if (e.PropertyName == "OperatorSideType")
            {
                // The fixed-side list contains the current side, so it has to be rebuilt whenever
                // the side changes. IsShadeDrawn also depends on the side.
                OnPropertyChanged("OperatorSideTypes");
                OnPropertyChanged("OperatorSideType");
                OnPropertyChanged("IsShadeDrawn");
            }

            if (e.PropertyName == "WindowWidths" || e.PropertyName == "Fabric" || e.PropertyName == "ShadeType")
            {
                // Handsiding related fields are also refreshed on WindowWidths/Fabric/ShadeType of the shade + drape/shade-only.
                OnPropertyChanged("IsShadeDrawn");
                OnPropertyChanged("OperatorSideType");
                OnPropertyChanged("OperatorSideTypes");
                // IsOperatorSizeSupported is derived from ShadeType, so it is refreshed here as
                // well.
                OnPropertyChanged("IsOperatorSizeSupported");
            }

            if (e.PropertyName == "IsOperatorSideEditable")
            {
                // The editable flag decides which branch OperatorSideTypes takes.
                OnPropertyChanged("OperatorSideTypes");
            }

            if (e.PropertyName == "ShadeType")
            {
                // Fullness options and fullness support both come from the shade type.
                OnPropertyChanged(nameof(FullnessOptions));
                OnPropertyChanged(nameof(IsFullnessSupported));
            }
        }

        public void UpdateWindowWidths(int windowWidthIdentifier, double windowWidthValue)
        {
            // Delegates to the domain object. If the domain object then raises WindowWidths, the
            // handler above refreshes the hand-siding properties and the shade group.
            ShadeSwitchLeg.UpdateWindowWidths(windowWidthIdentifier, windowWidthValue);
        }
    }
}
