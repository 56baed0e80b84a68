/*
 * Lets a sender block, with or without a timeout, until a ReplySet is complete, or receive a
 * callback instead. A ManualResetEvent carries the state: it starts signalled when nothing is
 * outstanding and is set by ResponseReady. ReplySet holds no reference to the waiter, so whoever
 * sees ResponseArrival return true has to call ResponseReady.
 */
using System;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    /// <summary>
    /// class ReplyWaiter helps other to wait for responses for the data they sent on the network.
    /// </summary>
    public class ReplyWaiter : IDisposable
    {
        #region Private Members

        private ManualResetEvent responseReady;
        private ReplySet replySet;
        private IReplyWaiterNotification receiver;
        private bool disposed;

        #endregion

        #region Init

        /// <summary>
        /// Constructor with receiver.
        /// </summary>
        /// <param name="replySet">ReplySet for which we want to wait for the resources.</param>
        /// <param name="receiver">Call back function in case async method.</param>
        public ReplyWaiter(ReplySet replySet, IReplyWaiterNotification receiver) : this(replySet)
        {
            // Runs after the chained constructor, which validates replySet, creates the event and
            // clears receiver.
            this.receiver = (IReplyWaiterNotification)receiver;
        }

        /// <summary>
        /// Constructor passes a ReplySet to wait for.
        /// </summary>
        /// <param name="replySet">ReplySet for which we want to wait for the resources.</param>
        public ReplyWaiter(ReplySet replySet)
        {
            receiver = null; // set up receiver to be nothing when initialized. This is used for async messages.
            if (replySet == null)
            {
                throw new ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.ERROR_MISSING_REPLYSET_ARGUMENT, "replySet");
            }

            this.replySet = replySet;
            // A set with nothing outstanding starts signalled, so Wait returns at once instead of
            // waiting for a ResponseReady call that may never come.
            if (replySet.Remaining != 0)
            {
                responseReady = new ManualResetEvent(false);
            }
            else
            {
                responseReady = new ManualResetEvent(true);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wait till the response for the request comes.
        /// Block call.
        /// </summary>
        /// <returns>ReplySet containing responses.</returns>
        public ReplySet Wait()
        {
            // Blocks with no limit. After Dispose, the closed event makes this throw
            // ObjectDisposedException.
            responseReady.WaitOne();
            return replySet;
        }

        /// <summary>
        /// Wait for the specified timeout for response to come.
        /// Block call.
        /// </summary>
        /// <param name="timeout">timeout in milliseconds.</param>
        /// <returns>ReplySet containing response.</returns>
        public ReplySet Wait(int timeout)
        {
            // The WaitOne result is discarded, so a timeout still returns the set; callers tell
            // the two cases apart through Remaining or NoResponseSystems. Timeout.Infinite (-1)
            // waits forever, and 0 only tests the current state.
            responseReady.WaitOne(timeout, false);
            return replySet;
        }

        /// <summary>
        /// Called to inform that all the responses of the replyset have arrived.
        /// </summary>
        public void ResponseReady()
        {
            // The event is set before the callback, so blocked callers are released even if
            // ReplyReceived throws. Because it is a manual-reset event, it stays set for every
            // later Wait.
            responseReady.Set();
            if (receiver != null)
            {
                receiver.ReplyReceived(this); // for async calls.
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The wait handle is closed only on explicit disposal; the disposed flag makes
                    // repeated Dispose calls do nothing.
                    responseReady.Close();
                }
                disposed = true;
            }
        }
        #endregion
    }
}
