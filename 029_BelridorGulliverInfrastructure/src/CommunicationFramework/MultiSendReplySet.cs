/*
 * Records which reply waiters are still awaited and which have already replied, for one message
 * sent to several targets. A reply may arrive before its waiter is registered as expected;
 * ExpectResponse then skips that waiter, so it is never counted as outstanding.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    public class MultiSendReplySet
    {
        #region Public methods

        public MultiSendReplySet()
        {
            this.responses = new List<ReplyWaiter>();
            this.remainingExpectedResponses = new List<ReplyWaiter>();
        }

        public int Count
        {
            get
            {
                return responses.Count;
            }
        }

        public int Remaining
        {
            get
            {
                return remainingExpectedResponses.Count;
            }
        }

        public List<ReplyWaiter> Responses
        {
            get
            {
                return responses;
            }
        }

        public bool ResponseArrival(ReplyWaiter waiter)
        {
            // Every arrival is kept in responses, expected or not, so a waiter that was never
            // expected still counts toward Count.
            if (this.remainingExpectedResponses.Contains(waiter))
            {
                this.remainingExpectedResponses.Remove(waiter);
            }

            this.responses.Add(waiter);

            // True once nothing remains outstanding, which also holds when nothing was ever
            // expected.
            return (Remaining == 0);
        }

        public bool ExpectResponse(ReplyWaiter waiter)
        {
            if (!responses.Contains(waiter))
            {
                this.remainingExpectedResponses.Add(waiter);
            }

            // return whether responses are still outstanding
            return Remaining != 0;
        }
        #endregion

        #region Private data
        private List<ReplyWaiter> responses;
        private List<ReplyWaiter> remainingExpectedResponses;
        #endregion
    }
}
