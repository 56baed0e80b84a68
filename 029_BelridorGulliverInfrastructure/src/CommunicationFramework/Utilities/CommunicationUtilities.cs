/*
 * Copies lists and passes network messages on to a set of registered handlers. ListCopier builds a
 * new list holding the same elements, or a one-item list from a single value. LogHandler keeps its
 * handlers without duplicates and forwards each message to all of them in the order they were
 * added.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    public static class ListCopier<T>
    {
        /// <summary>
        /// A shallow copy: the list is new but its elements are the same references, and a null
        /// input gives null.
        /// </summary>
        public static IList<T> CopyList(IList<T> input)
        {
            if (input == null)
            {
                return null;
            }

            List<T> output = new List<T>();
            foreach (T value in input)
            {
                output.Add(value);
            }

            return output;
        }

        /// <summary>
        /// Wraps a single item in a new list; a null reference gives null, while a value type
        /// always gets a list.
        /// </summary>
        public static IList<T> CopyList(T input)
        {
            if (input == null)
            {
                return null;
            }

            return new List<T>() { input };
        }
    }

    public class LogHandler : IMessageHandler, IMessageDispatcher
    {
        private List<IMessageHandler> handlers;

        public LogHandler()
        {
            handlers = new List<IMessageHandler>();
        }

        /// <summary>
        /// Adding a handler that is already registered does nothing, so no handler receives a
        /// message twice.
        /// </summary>
        public void AddHandler(IMessageHandler handler)
        {
            if (!handlers.Contains(handler))
            {
                handlers.Add(handler);
            }
        }
        public void RemoveHandler(IMessageHandler handler)
        {
            if (handlers.Contains(handler))
            {
                handlers.Remove(handler);
            }
        }

        public void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken = default)
        {
            LogMessage(msg);
            DispatchMessage(msg);
        }

        private void LogMessage(NetworkMessage msg)
        {
            throw new System.Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Method_Not_Implemented_2, "LogHandler", "LogMessage"));
        }

        /// <summary>
        /// Calls each handler in the order they were added, with the default cancellation token,
        /// stopping at the first handler that throws.
        /// </summary>
        public void DispatchMessage(NetworkMessage msg)
        {
            foreach (IMessageHandler handler in handlers)
            {
                handler.HandleMessage(msg);
            }
        }


    }
}
