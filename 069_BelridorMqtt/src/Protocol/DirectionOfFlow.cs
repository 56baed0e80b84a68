/*
 * Fixed set of named flow directions, each a single shared instance held by a static property, so
 * instances compare by reference and print their description through ToString.
 */
namespace Belridor.Mqtt.Protocol;

internal class DirectionOfFlow
{
    /// <summary>
    /// Private, so the four static properties below are the only instances that can exist.
    /// </summary>
    private DirectionOfFlow(string description)
    {
        this.Description = description;
    }

    public string Description { get; private set; }

    #region Overrides

    public override string ToString()
    {
        return this.Description;
    }

    #endregion

    #region Static members

    public static DirectionOfFlow Forbidden { get; } = new("Forbidden");

    public static DirectionOfFlow ClientToServer { get; } = new("Client to Server");

    public static DirectionOfFlow ServerToClient { get; } = new("Server to Client");

    public static DirectionOfFlow Both { get; } = new("Client to Server or Server to Client");

    #endregion
}
