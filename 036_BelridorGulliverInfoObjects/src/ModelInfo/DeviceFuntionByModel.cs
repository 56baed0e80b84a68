/*
 * Maps a few fixed model numbers to localized device-function labels, built once from
 * VisualIdManager when the class is first used.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class DeviceFuntionByModel
    {
        private static readonly Dictionary<uint, string> DeviceFunction = new()
        {
            { 0x13C8, VisualIdManager.GetManager().GetString(I18NStringKey.DeviceFunction1) },
            { 0x0EB6, VisualIdManager.GetManager().GetString(I18NStringKey.DeviceFunction2) }
        };

        /// <summary>
        /// This method will return the device function based on the model number passed
        /// </summary>
        /// <param name="modelNumber">Product model number</param>
        public static string GetDeviceFunctionByModelNumber(uint modelNumber)
        {
            string deviceFunction = string.Empty;
            // Any model number not in the table yields string.Empty, never null; any number other
            // than the two keys returns an empty string.
            if (DeviceFunction.ContainsKey(modelNumber))
            {
                deviceFunction = DeviceFunction[modelNumber];
            }
            return deviceFunction;
        }
    }
}
