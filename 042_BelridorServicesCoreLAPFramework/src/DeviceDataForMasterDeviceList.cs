/*
 * Holds one master device list entry, a serial number with its network interfaces and IPL
 * processor ID, and renders it as readable text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
namespace Belridor.Services.Core.LAPFramework
{
    public class DeviceDataForMasterDeviceList
    {
        public uint SerialNumber { get; set; }
        public IList<NetworkInterface> NetworkInterfaces { get; set; }
        public IPL IPL { get; set; }
        public override string ToString()
        {
            string temp = string.Empty;
            // A null NetworkInterfaces list is treated as empty; any other exception is swallowed
            // and an empty string is returned.
            try
            {
                 StringBuilder sb = new StringBuilder();
                foreach (NetworkInterface item in NetworkInterfaces ?? new List<NetworkInterface>())
                {
                    sb.AppendLine(item.ToString());
                }
                // A null IPL prints nothing after "IPL:".
                temp = $"Serial Number: {SerialNumber} {Environment.NewLine} IPL: {this.IPL?.ProcessorID} {Environment.NewLine} NetworkInterfaces: {sb.ToString()}";
            }
            catch
            {

            }
            return temp;
           
        }
    }
    
    public class IPL
    {
        public uint ProcessorID { get; set; }
    }


}
