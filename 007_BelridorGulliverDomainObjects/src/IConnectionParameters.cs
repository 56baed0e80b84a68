/*
 * Argument object for IConnection.Connect; implementers may extend it beyond the single
 * Connectable property.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IConnectionParameters
    {
        /// <summary>
        /// Keep one connectable type for none name value pair scenario.
        /// In case of name value pair, this value will be updated after sucessfully assings itself to other
        /// collection
        /// </summary>
        IConnectable Connectable { get; }
    }
}
