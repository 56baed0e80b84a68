/*
 * Generic lazy singleton base. Instance makes one T through new() on first access under a lock,
 * and the second null check stops two threads from both creating one. Static fields are separate
 * for each closed T, so each writer type gets its own instance and lock.
 */
namespace Belridor.Gulliver.SQLiteDataWriters.DataWriter
{
    public abstract class SQLiteDataWriterBaseWithInstance<T> : SQLiteDataWriterBase where T : new()
    {
        private static T instance;
        private static readonly object objectLock = new object();

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new T();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
