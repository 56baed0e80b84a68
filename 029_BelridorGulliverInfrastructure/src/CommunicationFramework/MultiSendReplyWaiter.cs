/*
 * Lets a sender block until every target of a multi-target message has replied. Add registers a
 * target and resets the event while replies are outstanding; ReplyReceived sets the event when the
 * last reply arrives. Both decide under one lock, so the event state matches the reply set.
 * Example: Add A and B, then reply A leaves one outstanding, and reply B sets the event so that
 * Wait returns a set with Count 2.
 */
using System;
using System.Threading;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    public class MultiSendReplyWaiter : IDisposable, IReplyWaiterNotification
    {
        #region Public methods
        public MultiSendReplyWaiter()
        {
            this.replySet = new MultiSendReplySet();
            // Starts signaled, so Wait returns at once if no target has been added first.
            this.responseReady = new ManualResetEvent(true);         
            this.dataLock = new object();
        }

        public MultiSendReplySet Wait()
        {
            this.responseReady.WaitOne();

            return this.replySet;
        }

        
        public MultiSendReplySet Wait(int timeout)
        {
            if (this.responseReady.WaitOne(timeout, false))
            {
                return this.replySet;
            }

            // Null means the timeout passed with replies still outstanding.
            return null;
        }

        public void ReplyReceived(ReplyWaiter waiter)
        {
            lock (dataLock)
            {
                if (this.replySet.ResponseArrival(waiter))
                {
                    this.responseReady.Set();
                }
            }
        }

        public void Add(ReplyWaiter waiter)
        {
            lock (dataLock)
            {
                if (this.replySet.ExpectResponse(waiter))
                {
                    this.responseReady.Reset();
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.responseReady.Close();
            }
        }

        #endregion
        #endregion

        #region Private data members
     
        private ManualResetEvent responseReady;
        private MultiSendReplySet replySet;
		private object dataLock;

        #endregion

    }
}
