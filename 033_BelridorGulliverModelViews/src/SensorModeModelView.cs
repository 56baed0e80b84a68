/*
 * Wraps a sensor mode for binding, passing its temperature range straight through and raising
 * change notifications when the range or the project's temperature units change. A change to
 * LowEnd or HighEnd on the domain object refreshes the parent event handler's range-dependent
 * properties and this view's two unit-based properties. A project-wide TemperatureUnits change
 * re-raises only those two properties, and only when the grandparent sensor is a temperature
 * sensor. The project subscription is made in InitializeMyself, so unit changes reach this view
 * only after initialization has run.
 */
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// A view representing a <see cref="SensorMode"/> domain object.
    /// </summary>
    public class SensorModeModelView : DomainObjectModelViewBase,
        IParentModelViewType<SensorEventHandlerModelView, SensorModeManager>
    {
        internal SensorMode SensorMode
        {
            get
            {
                // Casts the base DomainObject, so this view must be initialized with a SensorMode
                // or every member that reads it throws InvalidCastException.
                return (SensorMode)DomainObject;
            }
        }

        /// <summary>
        /// Gets the associated <see cref="VariableState"/>.
        /// </summary>
        /// <value>The associated variable state.</value>
        public VariableStateModelView AssociatedVariableStateModelView
        {
            get
            {
                // With no associated variable state this returns null, and no ModelViewCache
                // lookup is made.
                if (SensorMode.AssociatedVariableState == null)
                {
                    return null;
                }
                else
                {
                    return ModelViewCache.GetModelView<VariableStateModelView>(SensorMode.AssociatedVariableState);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this sensor mode is the system <see cref="SensorMode"/> (i.e. system.EM_LIGHT or system.EM_REG).
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is system mode]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSystemMode
        {
            get
            {
                return SensorMode.IsSystemMode;
            }
        }

        /// <summary>
        /// Gets or sets the low end from in selected temperature units e.g. deg Fahrenheit.
        /// </summary>
        /// <value>The low end.</value>
        public double LowEndInTemperatureUnits
        {
            get
            {
                // Reads and writes pass straight to the domain object, and this view adds no
                // conversion or range check of its own.
                return SensorMode.LowEndInTemperatureUnits;
            }
            set
            {
                SensorMode.LowEndInTemperatureUnits = value;
            }
        }

        /// <summary>
        /// Gets or sets the high end in selected temperature units e.g. deg Fahrenheit.
        /// </summary>
        /// <value>The high end.</value>
        public double HighEndInTemperatureUnits
        {
            get
            {
                return SensorMode.HighEndInTemperatureUnits;
            }
            set
            {
                SensorMode.HighEndInTemperatureUnits = value;
            }
        }

        /// <summary>
        /// Gets the low end from in degree Celsius.
        /// </summary>
        /// <value>The low end.</value>
        public double LowEnd
        {
            get
            {
                // Read-only here: the range is edited through the unit-based setters, and changes
                // come back through DomainObject_PropertyChanged.
                return SensorMode.LowEnd;
            }
        }

        /// <summary>
        /// Gets the high end in degree Celsius.
        /// </summary>
        /// <value>The high end.</value>
        public double HighEnd
        {
            get
            {
                return SensorMode.HighEnd;
            }
        }

        /// <summary>
        /// Initializes the specified domain object.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            // The project view instance holds a reference to this handler for as long as the
            // subscription stays, and no unsubscribe appears in this class.
            ProjectModelView.GetInstance.PropertyChanged += GetInstance_PropertyChanged;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the DomainObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            // Only range changes matter here, because the unit-based properties are derived from
            // LowEnd and HighEnd. The parent must be a SensorEventHandlerModelView, because any
            // other parent makes the 'as' cast null and the call throw.
            if (e.PropertyName == "LowEnd" || e.PropertyName == "HighEnd")
            {
                (ParentModelView as SensorEventHandlerModelView).FireRangeDependentProperties();
                FirePropertyChange();
            }
        }

        private void GetInstance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is tested first, so the parent chain is walked only for unit
            // changes. The grandparent must be a SensorBaseModelView.
            if (e.PropertyName == "TemperatureUnits" && (ParentModelView.ParentModelView as SensorBaseModelView).SensorTypes.IsTemperatureSensor())
            {
                FirePropertyChange();
            }
        }

        /// <summary>
        /// Fires the property change.
        /// </summary>
        private void FirePropertyChange()
        {
            // Both unit-based properties are raised together even when only one end changed, so
            // callers need not track which end it was.
            OnPropertyChanged("LowEndInTemperatureUnits");
            OnPropertyChanged("HighEndInTemperatureUnits");
        }
    }
}
