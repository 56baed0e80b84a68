/*
 * Sets fixed feature switches for a zone grid, overriding ZonesViewModel so that nearly every
 * optional column group is shown, from feed type and voltage to interface and raise/lower
 * settings, while manual override is hidden. Each getter returns a constant, so no answer depends
 * on the area, the zone or the selection. The members are of three kinds: overrides of the base
 * class, one virtual property that a derived screen can change, and static properties that are the
 * same for every instance and cannot be overridden.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Defines the <see cref="QuantumZonesViewModel" />
    /// </summary>
    public class QuantumZonesViewModel : ZonesViewModel
    {
        /// <summary>
        /// Gets a value indicating whether ColumnGrouping  supported
        /// </summary>
        public override bool IsCustomizeColumnGroupingSupported
        {
            get
            {
                // Returning true lets the grid's column groups be customized on this screen,
                // unlike the base default this replaces.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether FeedType Customization is supported
        /// </summary>
        public override bool IsFeedTypeCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Voltage is supported
        /// </summary>
        public override bool IsVoltageSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Chicago Setting is supported
        /// </summary>
        public override bool IsChicagoSettingSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Interface is supported
        /// </summary>
        public override bool IsInterfaceSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Interface Quantity is supported
        /// </summary>
        public override bool IsInterfaceQuantitySupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Nightlight is supported
        /// </summary>
        public virtual bool IsNightlightCustomizable
        {
            // Declared here rather than overridden, so only code that knows this type sees it, and
            // a subclass can override it to return false.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Emergency is supported
        /// </summary>
        public static bool IsEmergencyCustomizable
        {
            // Static, so callers read it from the type without an instance, and no subclass can
            // change it by overriding.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The IsRaiseLowerConfigurationCustomizable
        /// </summary>
        public override bool IsRaiseLowerConfigurationCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether MotorColumnGroup is supported
        /// </summary>
        public static bool IsMotorColumnGroupSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsVoltageCompSupported
        /// </summary>
        public static bool IsVoltageCompSupported
        {
            get
            {
                // Voltage compensation, motor column group and phase control are all static
                // constants, so they stay on for every instance of this screen and its subclasses.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether PhaseControl is supported
        /// </summary>
        public static bool IsPhaseControlSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The IsManualOverrideSupported
        /// </summary>
        public override bool IsManualOverrideSupported
        {
            get
            {
                // The only option this class turns off.
                return false;
            }
        }
    }
}
