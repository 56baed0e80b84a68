/*
 * Hands out one shared communicator per link from a single process-wide instance, creating it on
 * first request under a lock and reusing it afterwards. ClearCommunicators stops every cached
 * communicator and empties the cache, so the next request for any link builds a fresh one.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class BallastAddressingCommunicationsManager
    {
        private static readonly object communicatorLock = new object();
        /// <summary>
        /// Guards only creation of the singleton; dictionary access uses communicatorLock instead.
        /// </summary>
        private static readonly object lockObject = new object();
        /// <summary>
        /// All the communicators for all the busses, entered as and when a communicator is requested.
        /// </summary>
        private readonly Dictionary<LinkNode, BallastAddressingCommunicator> allBallastAddressingCommunicators;
        private static BallastAddressingCommunicationsManager ballastAddressingCommunicationsManager;


        private BallastAddressingCommunicationsManager()
        {
            allBallastAddressingCommunicators = new Dictionary<LinkNode, BallastAddressingCommunicator>();
        }

        public static BallastAddressingCommunicationsManager Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from each creating one.
                if (ballastAddressingCommunicationsManager == null)
                {
                    lock (lockObject)
                    {
                        if (ballastAddressingCommunicationsManager == null)
                        {
                            ballastAddressingCommunicationsManager = new BallastAddressingCommunicationsManager();
                        }
                    }
                }
                return ballastAddressingCommunicationsManager;
            }
        }

        #region Communicator

        /// <summary>
        /// Fetches the <see cref="BallastAddressingCommunicator"/> if already existing else creates a new one.
        /// </summary>
        public BallastAddressingCommunicator GetBallastAddressingCommunicator(LinkNode linkNode)
        {
            lock (communicatorLock)
            {
                // A null link throws here, since Dictionary rejects null keys.
                if (!allBallastAddressingCommunicators.TryGetValue(linkNode, out BallastAddressingCommunicator communicator))
                {
                    communicator = BallastAddressingCommunicator.CreateNew(linkNode);
                    // This cannot hit a duplicate key, because the lookup and the insert happen
                    // under the same lock.
                    allBallastAddressingCommunicators.Add(linkNode, communicator);
                }

                return communicator;
            }
        }

        /// <summary>
        /// Clears the communicators.
        /// </summary>
        public void ClearCommunicators()
        {
            lock (communicatorLock)
            {
                foreach (var ballastAddressingCommunicator in allBallastAddressingCommunicators.Values)
                {
                    // Each cached communicator is stopped before the cache is emptied, since this
                    // manager can no longer reach it afterwards; null entries are skipped.
                    ballastAddressingCommunicator?.StopProcessingCommands();
                }

                allBallastAddressingCommunicators.Clear();
            }
        }
        #endregion
    }
}
