/*
 * Records outgoing messages by ushort id with their transmission state, using a dictionary for
 * lookup and a list of ids in the order they were added. Every member takes the same lock. Lock
 * re-entry lets Add and RemoveAllBeforeTime call Count, GetAllBeforeTime and Remove while already
 * holding it. With a positive maximum size, adding to a full store first evicts the oldest id.
 * Time queries walk the list from the oldest entry.
 */
#define TRACE
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor
{
	/// <summary>
	/// Stores all outgoing messages so that if an acknowledgment
	/// is received, the reactor can check to see if it has a reference to the message.
	/// </summary>
	public class OutgoingMessageStore
	{
		private object dataLock;
		/// <summary>
		/// Zero or negative means no cap; a positive value only presizes the collections and
		/// triggers eviction.
		/// </summary>
		private int maxSize;
		private Dictionary<ushort, TransmissionState> sentMessages;
		/// <summary>
		/// Must hold the same ids as sentMessages, oldest first.
		/// </summary>
		private List<ushort> orderedIds;

		public OutgoingMessageStore()
			: this(0)
		{ }

		public OutgoingMessageStore(int maxSize)
		{
			this.maxSize = maxSize;
			dataLock = new object();
			if (maxSize > 0)
			{
				sentMessages = new Dictionary<ushort, TransmissionState>(maxSize);
				orderedIds = new List<ushort>(maxSize);
			}
			else
			{
				sentMessages = new Dictionary<ushort, TransmissionState>();
				orderedIds = new List<ushort>(); 
			}
		}

		/// <summary>
		/// Gets the count of the number of objects in our collection.
		/// </summary>
		public int Count
		{
			get
			{
				lock (dataLock)
				{
					return orderedIds.Count;
				}
			}
		}

		/// <summary>
		/// Adds a message to the collection.
		/// </summary>
		/// <param name="messageId"></param>
		/// <param name="state"></param>
		public void Add(ushort messageId, TransmissionState state)
		{
			lock (dataLock)
			{
				if (maxSize > 0 && Count == maxSize)
				{
					Remove(orderedIds[0]);
				}
				// A duplicate id makes Dictionary.Add throw before the list is touched, so the two
				// collections stay in step.
				sentMessages.Add(messageId, state);
				orderedIds.Add(messageId);
			}
		}

		public IList<ushort> GetAllBeforeTime(long time)
		{
			List<ushort> result = new List<ushort>();
			lock (dataLock)
			{
				for (int i = 0; i < orderedIds.Count; i++)
				{
					ushort key = orderedIds[i];
					if (sentMessages[key].OriginalTimestamp < time)
					{
						result.Add(key);
					}
					else
					{
						// The scan stops at the first entry that is not older, so it assumes add
						// order follows OriginalTimestamp. With timestamps 10, 20, 30 and time 25,
						// it returns the first two ids.
						break;
					}
				}

				if (result.Count == 0)
				{
					// Callers get null rather than an empty list.
					return null;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks if the message store contains a message.
		/// </summary>
		/// <param name="messageId"></param>
		/// <returns></returns>
		public bool Contains(ushort messageId)
		{
			bool contained;
			lock (dataLock)
			{
				contained = sentMessages.ContainsKey(messageId);
			}
			return contained;
		}

		/// <summary>
		/// Gets a message from the collection.
		/// </summary>
		/// <param name="messageId"></param>
		/// <returns></returns>
		public NetworkMessage Get(ushort messageId)
		{
			lock (dataLock)
			{
				if (sentMessages.ContainsKey(messageId))
				{
					return sentMessages[messageId].Msg;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets a message transmission state from the collection.
		/// </summary>
		/// <param name="messageId"></param>
		/// <returns></returns>
		public TransmissionState GetTransmissionState(ushort messageId)
		{
			lock (dataLock)
			{
				if (sentMessages.ContainsKey(messageId))
				{
					return sentMessages[messageId];
				}
			}
			return null;
		}

		public byte GetNumberOfCommunicationAttemptsForMessage(ushort messageId)
		{
			lock (dataLock)
			{
				if (!sentMessages.ContainsKey(messageId))
                {
					// An unknown id reads as zero attempts.
					return 0;
                }
				return sentMessages[messageId].NumberOfCommunicationAttempts;
			}
		}

		public void Remove(ushort messageId)
		{
			lock (dataLock)
			{
				if (sentMessages.ContainsKey(messageId))
				{
					sentMessages.Remove(messageId);
				}
				if (orderedIds.Contains(messageId))
				{
					orderedIds.Remove(messageId);
				}
			}
		}

		public void RemoveAllBeforeTime(long time)
		{
			lock (dataLock)
			{
				// Holding the lock across both steps means no add or removal can slip in between
				// the search and the removals.
				IList<ushort> ids = GetAllBeforeTime(time);
				if (ids != null)
				{
					foreach (ushort id in ids)
					{
						Remove(id);
					}
				}
			}
		}

		public void Dispose()
		{
			CleanUp(true);
			GC.SuppressFinalize(this);
		}

		bool disposed = false;
		private void CleanUp(bool disposing) 
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					if (sentMessages != null)
					{ 
						sentMessages.Clear();
					}
					if (orderedIds != null)
					{ 
						orderedIds.Clear();
					}
				}
			}
			// The flag is set on every call, so only the first call clears the collections.
			this.disposed = true;
		}
	}
}
