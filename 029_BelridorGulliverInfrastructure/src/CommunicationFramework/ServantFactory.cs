/*
 * Keeps a process-wide registry of IServant handlers keyed by message type, and optionally by
 * operation id, and uses it to turn an incoming NetworkMessage into an IAction. Execute gathers
 * the matching servants, operation-specific first, and wraps the payload in a
 * GulliverProtocolReader. It then runs every servant over the reader from the start of the stream
 * and returns the first non-null action. The single instance is built lazily and seeded with three
 * Control-type servants for operations 1, 2 and 3; further handlers come and go through the Add
 * and Remove methods.
 */
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    public class ServantFactory
    {
        /// <summary>
        /// Handlers that receive every message of a type, kept in registration order; the same
        /// prototype may be added more than once.
        /// </summary>
        private Dictionary<CommunicationManager.MessageType, List<IServant>> nonOperationFactories;
        /// <summary>
        /// Holds at most one handler per operation id within each type.
        /// </summary>
        private Dictionary<CommunicationManager.MessageType, Dictionary<ushort, IServant>> operationFactories;

        private ServantFactory()
        {
            nonOperationFactories = new Dictionary<CommunicationManager.MessageType, System.Collections.Generic.List<IServant>>();
            operationFactories = new Dictionary<CommunicationManager.MessageType, Dictionary<ushort, IServant>>();
        }

        static ServantFactory instance;
        /// <summary>
        /// The first read creates the instance and registers the framework servants. The
        /// constructor is private, so this is the only way to obtain one.
        /// </summary>
        public static ServantFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServantFactory();
                    instance.RegisterFrameworkServantFactories();
                }
                return instance;
            }
        }

        private void RegisterFrameworkServantFactories()
        {
            AddOperationFactory(CommunicationManager.MessageType.Control, 3, new NegativeAcknowledgementControl());
            AddOperationFactory(CommunicationManager.MessageType.Control, 1, new RequestResendOneControl());
            AddOperationFactory(CommunicationManager.MessageType.Control, 2, new RequestResendManyControl());
        }
        
        /// <summary>
        /// Add a new servant factory for a given message type.
        /// </summary>
        public void AddNonOperationFactory(CommunicationManager.MessageType type, IServant prototype)
        {
            List<IServant> servants;

            // A type's list is created on first use and kept afterwards, even when
            // RemoveNonOperationFactory empties it.
            if (nonOperationFactories.ContainsKey(type))
            {
                servants = nonOperationFactories[type];
            }
            else
            {
                servants = new System.Collections.Generic.List<IServant>();
                nonOperationFactories.Add(type, servants);
            }
            servants.Add(prototype);
        }


        /// <summary>
        /// Remove a non-operation servant factory for a given message type.
        /// </summary>
        public void RemoveNonOperationFactory(CommunicationManager.MessageType type, IServant prototype)
        {
            if (nonOperationFactories.ContainsKey(type))
            {
                List<IServant> servants = nonOperationFactories[type];
                // Removes only the first occurrence of a prototype that was added more than once.
                // Unknown types or prototypes are ignored.
                if (servants.Contains(prototype))
                {
                    servants.Remove(prototype);
                }
            }
        }

        /// <summary>
        /// Add a new servant factory for a message type and operation.
        /// </summary>
        public void AddOperationFactory(CommunicationManager.MessageType type, ushort operation, IServant prototype)
        {
            if (!operationFactories.ContainsKey(type))
            {
                operationFactories.Add(type, new Dictionary<ushort, IServant>());
            }
            // Dictionary.Add throws ArgumentException if the operation is already registered for
            // this type, so replacing a handler needs RemoveOperationFactory first.
            operationFactories[type].Add(operation, prototype);
        }

        /// <summary>
        /// Remove a servant factory for a message type and operation.
        /// </summary>
        public void RemoveOperationFactory(CommunicationManager.MessageType type, ushort operation, IServant prototype)
        {
            if (operationFactories.ContainsKey(type))
            {
                Dictionary<ushort, IServant> operations = operationFactories[type];
                if (operations.ContainsKey(operation))
                {
                    // A missing type or operation is ignored.
                    operations.Remove(operation);
                }
            }
        }

        /// <summary>
        /// Find the servant that manages the message.
        /// </summary>
        public IAction Execute(NetworkMessage msg)
        {
            CommunicationManager.MessageType type = msg.Header.MessageType;

            List<IServant> servantList = new List<IServant>();

            // With an operation id, the operation servant is added first so it takes precedence
            // under the first-non-null rule. The type-wide servants follow it.
            if (msg.Header.HasOperationId)
            {
                ushort op = msg.Header.OperationId;
                if (operationFactories.ContainsKey(type) && operationFactories[type].ContainsKey(op))
                {
                    servantList.Add(operationFactories[type][op]);
                }

                if (nonOperationFactories.ContainsKey(type))
                {
                    foreach (IServant servant in nonOperationFactories[type])
                    {
                        servantList.Add(servant);
                    }
                }
            }
            else
            {
                if (nonOperationFactories.ContainsKey(type))
                {
                    // The registered list itself is used here, not a copy; it is only read below.
                    servantList = nonOperationFactories[type];
                }
            }

            

            // With no matching servant there is no action, and the payload is not read.
            if (servantList.Count == 0)
            {
                return null;
            }


            GulliverProtocolReader reader;

            Belridor.Gulliver.NetworkFramework.CLBuffer buffer = msg.PayloadBuffer;
            // A message without a payload still runs its servants, over an empty stream.
            if (buffer != null && buffer.Buffer != null)
            {
                GetMessageDetails(msg);
                // The stream is read-only and covers Length() bytes starting at First, so position
                // 0 is the payload's first byte. For example, First 4 and Length() 10 expose array
                // bytes 4 to 13. If First plus Length() runs past the array end, this constructor
                // throws ArgumentException.
                System.IO.Stream stream = new System.IO.MemoryStream(buffer.Buffer, buffer.First, buffer.Length(), false, true);
                reader = new GulliverProtocolReader(stream);
            }
            else
            {
                System.IO.Stream stream = new System.IO.MemoryStream();
                reader = new GulliverProtocolReader(stream);
            }
            return processServants(servantList, msg.Header, reader);
        }

        private string GetMessageDetails(NetworkMessage msg)
        {
            string messageDetails = string.Empty;

            // True only when the declared length runs past the array end. For example, array
            // length 8, First 4 and Length() 6 give 4 < 6, so the text is built; otherwise the
            // result is an empty string.
            if (msg.PayloadBuffer.Buffer.Length - msg.PayloadBuffer.First < msg.PayloadBuffer.Length())
            {
                messageDetails = $"Message ID {msg.Header.MessageId} :: Message type {msg.Header.MessageType}";

                if (msg.Header.HasOperationId)
                {
                    messageDetails += " :: Operation id " + msg.Header.OperationId;
                }
            }
            return messageDetails;
        }

        /// <summary>
        /// Execute all the servants before they obtain the servant return valid values.
        /// </summary>
        /// <param name="servantList">List of all the servants that can process the message</param>
        /// <param name="header">Message header</param>
        /// <param name="reader">Actual mesage to process. The reader will be seeked to beginning</param>
        private IAction processServants(List<IServant> servantList, MessageHeader header, GulliverProtocolReader reader)
        {
            return processServantsReturningFirstNonNullValue(servantList, header, reader);
        }

        private IAction processServantsReturningFirstNonNullValue(List<IServant> servantList, MessageHeader header, GulliverProtocolReader reader)
        {
            IAction action = null;
            foreach (IServant servant in servantList)
            {
                // Rewinding before each servant lets every one parse the payload from its first
                // byte, whatever an earlier servant consumed.
                reader.Seek(0, System.IO.SeekOrigin.Begin);
                IAction currentAction = servant.Execute(header, reader);
                // Every servant runs, even after an action is found, so all of them see the
                // message. Only the first non-null result is returned, or null if all return null.
                if (action == null)
                {
                    action = currentAction;
                }
            }
            return action;
        }
    }
}
