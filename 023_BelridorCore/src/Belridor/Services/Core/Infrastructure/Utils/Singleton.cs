/*
 * Provides one lazily created, resettable instance of a derived type T, built by reflection
 * through T's non-public parameterless constructor. The first read of Instance runs the nested
 * class's static constructor, which creates the object, and Cleanup clears it so that the next
 * read builds a fresh one.
 */
namespace Belridor.Services.Core.Infrastructure.Utils {
    using System;

    public class Singleton<T> where T : Singleton<T> {
        protected Singleton() { }

        public static T Instance {
            get {
                // The static constructor has usually filled the field already, so this branch only
                // runs after Cleanup or after creation returned null.
                if (SingletonInternal.instance == null) {
                    SingletonInternal.instance = SingletonInternal.CreateInstance();
                }
                return SingletonInternal.instance;
            }
        }

        protected static void Cleanup() { SingletonInternal.instance = null; }

        private sealed class SingletonInternal {
            internal static T instance;

            static SingletonInternal() {
                instance = CreateInstance();
            }

            internal static T CreateInstance() {
                // Only a non-public parameterless constructor matches, so a T with just a public
                // one makes Instance return null.
                var foundConstructor =
                    typeof(T).GetConstructor(System.Reflection.BindingFlags.CreateInstance |
                                             System.Reflection.BindingFlags.Instance |
                                             System.Reflection.BindingFlags.NonPublic,
                                             null,
                                             Type.EmptyTypes,
                                             null);
                if (foundConstructor != null) {
                    return (T)foundConstructor.Invoke(null);
                }
                return null;
            }
        }
    }
}
