/*
 * Gives each derived class T one lazily created shared instance. Instance uses double-checked
 * locking on a per-T lock and builds the object by reflection. Cleanup calls the OnCleanUp hook
 * and clears the field so the next read of Instance creates a fresh object.
 */
using System;
using System.Reflection;

namespace Belridor.Gulliver.CoreInfrastructure
{
    /// <summary>
    /// Class to ensure that some application classes are singleton.
    /// I.e the singleton class deriving from this instance need not worry about also ensuring singleton mechanism.
    /// </summary>
    public class Singleton<T> where T : Singleton<T>
	{
        #region Constructor, Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Singleton"/> class.
        /// </summary>
        protected Singleton()
        {
        }

        #endregion Constructor, Destructor

        #region Public Methods

        /// <summary>
        /// Cleanup to release the instance resources.
        /// </summary>
        public static void Cleanup()
        {
            // OnCleanUp runs only when an instance exists; a second Cleanup call does nothing.
            if (instance != null)
            {
                instance.OnCleanUp();
            }

            instance = null;
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static T Instance
        {
            get
            {
                // Static fields exist once per closed generic type, so each T has its own instance
                // and lock.
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        if (instance == null)
                        {
                            instance = CreateInstance();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion Properties

        #region Protected Methods

        /// <summary>
        /// Called when [clean up].
        /// </summary>
        protected virtual void OnCleanUp()
        {
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <returns></returns>
        private static T CreateInstance()
        {
            // Only a non-public parameterless constructor is found, because the flags leave out
            // Public; a class with only a public constructor gets null.
            ConstructorInfo constructor = typeof(T).GetConstructor(
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance, null,
                Type.EmptyTypes, null);
            if (constructor != null)
            {
                return (T)constructor.Invoke(null);
            }

            // A null result is not cached, so every later Instance read tries again and also
            // returns null.
            return null;
        }

        #endregion Private Methods

        #region Data Members

        /// <summary>
        /// Lock for instance creation
        /// </summary>
		private static readonly object syncLock = new object();

        /// <summary>
        /// Instance variable
        /// </summary>
        private static T instance = null;

        #endregion Data Members
	}
}
