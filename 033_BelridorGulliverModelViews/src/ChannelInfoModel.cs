/*
 * Holds one DMX channel row for binding: its number, the zone or output device assigned to it, and
 * the status of the last command sent on it. Only the two command-status properties raise change
 * notifications. A bound view therefore refreshes when those change, but not when the number or
 * assignments are set.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews;
public class ChannelInfoModel : NotifiableDependencyObjectBase
{
    #region Properties
    /// <summary>
    /// Gets or sets the Channel number.
    /// </summary>
    /// <value>
    /// The channel number.
    /// </value>
    public ushort ChannelNumber { get; set; }
    /// <summary>
    /// Gets or sets the Assigned zone.
    /// </summary>
    /// <value>
    /// Zone.
    /// </value>
    public ZoneModelView? AssignedZone { get; set; }
    /// <summary>
    /// Gets or sets the Assigned DMX output device.
    /// </summary>
    /// <value>
    /// DMX output device.
    /// </value>
    public DomainObjectModelViewBase? AssignedDMXOutputDevice { get; set; }
    /// <summary>
    /// Gets or sets the Command status message on channel.
    /// </summary>
    /// <value>
    /// Command status message on channel.
    /// </value>
    public string CommandStatusMessageOnChannel 
    { 
        get
        {
            return commandStatusMessageOnChannel;
        }
        set
        {
            commandStatusMessageOnChannel = value;
            // The property name is passed as a string literal, so renaming the property without
            // updating this text stops the notification from matching.
            RaisePropertyChangedEvent("CommandStatusMessageOnChannel");
        }
    }
    /// <summary>
    /// Gets or sets the Command status on channel.
    /// </summary>
    /// <value>
    /// Command status on channel.
    /// </value>
    public DMXChannelCommandStatus CommandStatusOnChannel
    {
        get
        {
            return commandStatusOnChannel;
        }
        set
        {
            commandStatusOnChannel = value;
            RaisePropertyChangedEvent("CommandStatusOnChannel");
        }
    }
    /// <summary>
    /// Starts as an empty string, so the message getter does not return null before the first
    /// assignment.
    /// </summary>
    private string commandStatusMessageOnChannel = "";
    private DMXChannelCommandStatus commandStatusOnChannel;
    #endregion
}
