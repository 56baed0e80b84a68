/*
 * Holds the master device list, made of device entries and a signed whitelist, and renders it as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Belridor.Services.Core.LAPFramework
{
    public class MasterDeviceList
    {
        public IList<DeviceDataForMasterDeviceList> Devices { get; set; }

        public SignedWhiteList SignedWhiteList { get; set; }
        public override string ToString()
        {
            string temp = string.Empty;
            // A null Devices list throws in the loop and the catch returns an empty string.
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (var d in Devices)
                {
                    // A null entry adds a blank line instead of throwing.
                    sb.AppendLine(d?.ToString());
                }
                // The JWT text comes after all device lines.
                temp = $"{sb} {Environment.NewLine} JWT: {this.SignedWhiteList?.JWT}";
            }
            catch
            {

            }
            return temp;
           
        }
    }
}
