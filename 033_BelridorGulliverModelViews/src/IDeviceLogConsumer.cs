/*
 * Receives progress, error and completion callbacks while device logs are collected; the
 * completion call passes the devices that failed.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews
{
    public interface IDeviceLogConsumer
    {                
        void UpdateDeviceLogProgress(int statusPercent, DeviceModelViewBase device);

        void UpdateDeviceLogProgress(int statusPercent, string statusText);

        void OnDeviceLogError(Exception ex);
                
        void OnDeviceLogComplete(List<DeviceModelViewBase> failedDeviceCollection);
    }
}
