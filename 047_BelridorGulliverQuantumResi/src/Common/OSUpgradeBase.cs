/*
 * Adds two progress helpers for firmware upgrade flows on top of ProcessorCommunicationBase's
 * progress state. One zeroes the overall progress bar, and the other closes out the last transfer
 * and command activity messages.
 */
namespace Belridor.Gulliver.QuantumResi.Common;

public class OSUpgradeBase : ProcessorCommunicationBase
{
    /// <summary>
    /// Resets the progress bar value.
    /// </summary>
    protected void ClearMessageMaps()
    {
        ProgressBarCurrentValue = 0;
    }

    /// <summary>
    /// Only a message still at NoStatus or InProgress gets the given status and a full bar of 100;
    /// a message in any other status keeps it, and a null message is skipped. Example: a transfer
    /// still InProgress at 40 becomes the given status at 100.
    /// </summary>
    protected void SetTaskStatusOnLastMessages(ActivityTaskStatus activityTaskStatus)
    {
        if (LastMajorActivityTransferMessage != null)
        {
            if (LastMajorActivityTransferMessage.TaskStatus == ActivityTaskStatus.NoStatus
                || LastMajorActivityTransferMessage.TaskStatus == ActivityTaskStatus.InProgress)
            {
                LastMajorActivityTransferMessage.TaskStatus      = activityTaskStatus;
                LastMajorActivityTransferMessage.ProgressBarValue = 100;
            }
        }

        if (LastCommandActivityMessage != null)
        {
            if (LastCommandActivityMessage.TaskStatus == ActivityTaskStatus.NoStatus
                || LastCommandActivityMessage.TaskStatus == ActivityTaskStatus.InProgress)
            {
                LastCommandActivityMessage.TaskStatus      = activityTaskStatus;
                LastCommandActivityMessage.ProgressBarValue = 100;
            }
        }
    }
}
