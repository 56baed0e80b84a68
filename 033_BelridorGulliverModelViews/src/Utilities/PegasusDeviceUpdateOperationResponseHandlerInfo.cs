/*
 * Holds what is needed to follow one device update operation: an optional callback for response
 * text, the time of the last response and an optional timeout in milliseconds.
 */
using System;

namespace Belridor.Gulliver.ModelViews.Utilities;

public class PegasusDeviceUpdateOperationResponseHandlerInfo
{
    public PegasusDeviceUpdateOperationResponseHandlerInfo(Action<string> operationResponseHandler, double? timeOut)
    {
        OperationResponseHandler = operationResponseHandler;
        // Creation counts as the first response, so a timeout is measured from construction until
        // code in the assembly moves this forward.
        LastResponseTime = DateTime.Now;
        TimeOutInMilliSeconds = timeOut;
    }
    
    public PegasusDeviceUpdateOperationResponseHandlerInfo(Action<string> operationResponseHandler)
        : this(operationResponseHandler, null) { }
    
    public PegasusDeviceUpdateOperationResponseHandlerInfo(double? timeOut)
        : this(null, timeOut) { }

    public Action<string> OperationResponseHandler { get; internal set; }
    public DateTime LastResponseTime { get; internal set; }
    public double? TimeOutInMilliSeconds { get; private set; }
}
