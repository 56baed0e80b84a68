/*
 * Marks a class with the PlaceFirstMessageTypeEnum value it belongs to. The value is fixed when
 * the attribute is constructed and is exposed read-only through MessageType. AttributeUsage allows
 * the attribute only on classes, and at most once on each class.
 */
namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Places First Message Type Attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PlaceFirstMessageTypeAttribute : Attribute
    {
        private readonly PlaceFirstMessageTypeEnum messageType;

        /// <summary>
        /// PlaceFirstMessageType that the class is attributed to
        /// </summary>
        public PlaceFirstMessageTypeEnum MessageType
        {
            get { return this.messageType; }
        }

        /// <summary>
        /// Constructor that takes the PlaceFirstMessage type
        /// </summary>
        /// <param name="messageTypeEnum">PlaceFirstMessage type</param>
        public PlaceFirstMessageTypeAttribute(PlaceFirstMessageTypeEnum messageTypeEnum)
        {
            this.messageType = messageTypeEnum;
        }
    }
}
