/*
 * Represents a protocol acknowledgement that carries only the id of the message it answers. Every
 * IAction query gets a fixed answer: acknowledgement type, no operation id, no payload and unicast
 * delivery. MarshalPayload writes nothing to the stream.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;

/// <summary>
///  Acknowledgment class.
/// </summary>
public sealed class Acknowledgement : IAction
{
    /// <summary>
    ///  Message Id.
    /// </summary>
    private readonly ushort messageId;

    /// <summary>
    ///  Initializes a new instance of the <see cref="Acknowledgement" /> class.
    /// </summary>
    /// <param name="messageId">Message Id.</param>
    public Acknowledgement(ushort messageId)
    {
        // The id is fixed at construction and cannot change afterwards.
        this.messageId = messageId;
    }

    /// <summary>
    ///  Gets the message id.
    /// </summary>
    public ushort MessageId
    {
        get
        {
            return messageId;
        }
    }

    /// <summary>
    ///  Gets message Type.
    /// </summary>
    /// <returns>Message type</returns>
    public CommunicationManager.MessageType GetMessageType()
    {
        // Tells the communication layer to handle this action as an acknowledgement.
        return CommunicationManager.MessageType.Acknowledgement;
    }

    /// <summary>
    ///  Returns true if the payload has operation id.
    /// </summary>
    /// <returns>Returns <c>true</c> if the payload has operation id.</returns>
    public bool HasOperationId()
    {
        // Always false, so the 0 from GetOperationId carries no meaning.
        return false;
    }

    /// <summary>
    ///  Gets the operation id.
    /// </summary>
    /// <returns>Operation id.</returns>
    public ushort GetOperationId()
    {
        return 0;
    }

    /// <summary>
    ///  Returns true if the action has payload.
    /// </summary>
    /// <returns>Returns <c>true</c> if the action has payload.</returns>
    public bool HasPayload()
    {
        // Always false, which matches MarshalPayload writing nothing.
        return false;
    }

    /// <summary>
    ///  Returns true if its a unicast message.
    /// </summary>
    /// <returns>Returns <c>true</c> if its a unicast message.</returns>
    public bool UnicastMessage()
    {
        // Always true, so an acknowledgement is addressed to a single recipient.
        return true;
    }

    /// <summary>
    ///  Serializes the action to the GulliverProtocolWriter stream passed.
    /// </summary>
    /// <param name="writer">Stream to Serialize to.</param>
    public void MarshalPayload(Protocol.GulliverProtocolWriter writer)
    {
    }
}
