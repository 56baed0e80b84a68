/*============================================================================================*
 *
 *      File Name: ThreadSafeInfoObjectCache.cs
 *      Description/Notes:
 *          This class implements the thread safe version of InfoObjectCache.
 *			
 *
 *=============================================================================================*/
using System;
using Belridor.Gulliver.Infrastructure;

namespace  Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
	/// <summary>
	/// Thread safe InfoObjectCache
	/// </summary>
	/// <typeparam name="I">  ID type</typeparam>
	/// <typeparam name="E">  Type of Enumeration</typeparam>
	/// <typeparam name="T">  Object to add to cache </typeparam>

	public class ThreadSafeInfoObjectCache<I, E, T> : InfoObjectCache<I, E, T>
		where I : struct
		where E : struct
		where T : IObjectWithIdentifierAndEnumeratedType<I, E> 

	{
		// for thread safety we should lock on a static object
		private static readonly object lockObject = new object();
		
		/// <summary>
		/// Add an Entry to the cache
		/// </summary>
		/// <param name="objectToAdd">  object being added </param>
		public override void Add(T objectToAdd)
		{
			// lockObject is static, so every instance of the same closed cache type (one per I, E,
			// T combination) shares it. Add calls on different caches of that type therefore wait
			// for each other.
			lock (lockObject)
			{
				// Only Add is overridden, so the other base members run without this lock.
				base.Add(objectToAdd);
			}
		}
	}
}
