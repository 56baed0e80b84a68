/*
 * Wraps one VariableState of a Variable, exposing its number and whether it is the variable's
 * default. It forwards domain change notices under the same names. GetLowEnd reads the low end of
 * the sensor mode that this state holds for a given sensor event handler.
 */
using System;
using System.ComponentModel;

using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class VariableStateModelView : DomainObjectModelViewBase,
        IParentModelViewType<VariableModelView, Variable>
    {
        internal VariableState VariableState
        {
            get { return (VariableState)DomainObject; }
        }
        #region Methods
       
        /// <summary>
        /// Returns the VariableState Number
        /// </summary>
        public uint VariableStateNumber
        {
            get
            {
                return VariableState.VariableStateNumber;
            }
        }

        /// <summary>
        /// Indicates whether this model view is the default VariableState
        /// </summary>
        public bool IsDefault
        {
            get
            {
                Boolean isDefault = false;
                // Compares Ids with the parent's default state, so the parent must be a
                // VariableModelView with a non-null default.
                if (VariableState.Id == ((VariableModelView)ParentModelView).DefaultVariableState.Id)
                {
                    isDefault = true;
                }
                return isDefault;
            }
        }
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both branches raise the same name: VariableStateNumber through this class's
            // OnPropertyChanged and other names through the base one.
            if(e.PropertyName == "VariableStateNumber")
            {
                OnPropertyChanged("VariableStateNumber");
            }
            else
            {
                base.OnPropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// Uses the first sensor mode whose parent is the handler's SensorEventHandler. A null
        /// handler, or no matching mode, returns 40.0.
        /// </summary>
        internal double GetLowEnd( SensorEventHandlerModelView sensorModeManager )
        {
            if ( sensorModeManager != null && this.VariableState.ObservableSensorModes.Any(sm => sm.BelridorParent == sensorModeManager.SensorEventHandler))
            {
                return VariableState.ObservableSensorModes.First(sm => sm.BelridorParent == sensorModeManager.SensorEventHandler).LowEnd;
            }
            return 40.0;
        }

        #endregion
    }
}
