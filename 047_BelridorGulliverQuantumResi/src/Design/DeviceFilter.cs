/*
 * Defines the fixed set of criteria the device and equipment pickers filter by, as instances of a
 * type-safe enumeration. SystemType, DeviceStyle and FamilyType each hold a selector that pulls
 * the value to compare out of a family-category model view. SearchBoxQuery and PlatformType are
 * built without one. Match reads the selected value and looks it up in a map of user choices, and
 * Values and FromName hand enumeration and lookup by name to the base class.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [BelridorLogging]
    public class DeviceFilter : TypeSafeEnum
    {
        [I18NName(10568)]
        public static DeviceFilter SystemType = new
            DeviceFilter(t => t.ModelInfo.SystemTypes);

        [I18NName(10569)]
        public static DeviceFilter DeviceStyle = new
            DeviceFilter(t => t.ModelInfo.ControlStationDeviceInfo != null ? t.ModelInfo.ControlStationDeviceInfo.DeviceStyles : 0);

        [I18NName(10010)]
        public static DeviceFilter FamilyType = new
            DeviceFilter(t => t.FamilyCategoryInfo.FamilyType);

        public static DeviceFilter SearchBoxQuery = new DeviceFilter();

        public static DeviceFilter PlatformType = new DeviceFilter();


        /// <summary>
        /// Selector that maps a family-category model view to the value compared against the user's
        /// choices.
        /// </summary>
        private Func<Belridor.Gulliver.ModelViews.FamilyCategoryInfoModelView, object> value;

        private DeviceFilter(Func<Belridor.Gulliver.ModelViews.FamilyCategoryInfoModelView, object> value)
        {
            this.value = value;
        }

        private DeviceFilter()
        {

        }

        public object GetValue(Belridor.Gulliver.ModelViews.FamilyCategoryInfoModelView fci)
        {
            return this.value(fci);
        }

        public bool Match<T>(Belridor.Gulliver.ModelViews.FamilyCategoryInfoModelView fci,
            System.Collections.Generic.IDictionary<T, bool> selectedValues)
        {
            // T must be the exact type the selector returns, because the boxed value is unboxed
            // here.
            T key = (T)GetValue(fci);

            // True only when the key is present and set to true, so with {A: true, B: false} a B
            // device and an unlisted C device both fail.
            return selectedValues.ContainsKey(key) && selectedValues[key];
        }
        public static DeviceFilter[] Values { get { return GetValues<DeviceFilter>().ToArray(); } }

        public static DeviceFilter FromName(string name)
        {
            return FromName<DeviceFilter>(name);
        }
    }
}
