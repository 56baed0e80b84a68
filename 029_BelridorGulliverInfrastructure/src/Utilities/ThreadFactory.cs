/*
 * Builds System.Threading.Thread objects with an optional name, background flag and COM apartment
 * state, and can also start them. Every overload is composed from simpler ones. A base thread is
 * created, then the name, the background flag and the apartment state are applied in that order by
 * private setters that return the same thread for chaining. CreateNew and CreateNewParameterized
 * return unstarted threads. StartNew builds through the matching CreateNew and then starts the
 * thread, so all settings are in place before it runs.
 */
using System.Globalization;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public sealed class ThreadFactory
    {
        #region Methods

        /// <summary>
        /// Returns an unstarted foreground thread; callers must call Start themselves.
        /// </summary>
        public static Thread CreateNew(ThreadStart threadStart)
        {
            return new Thread(threadStart);
        }

        public static Thread CreateNew(ThreadStart threadStart, string name)
        {
            return SetName(
                CreateNew(threadStart),
                name);
        }

        /// <summary>
        /// A background thread does not keep the process alive once all foreground threads have
        /// ended.
        /// </summary>
        public static Thread CreateNew(ThreadStart threadStart, bool isBackground)
        {
            return SetIsBackground(
                CreateNew(threadStart),
                isBackground
                );
        }

        /// <summary>
        /// Apartment state can only be set before the thread starts, which is why it is applied
        /// here and not after Start. WPF and Windows Forms UI code requires STA.
        /// </summary>
        public static Thread CreateNew(ThreadStart threadStart, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNew(threadStart),
                apartmentState
                );
        }

        public static Thread CreateNew(ThreadStart threadStart, string name, bool isBackground)
        {
            return SetIsBackground(
                CreateNew(threadStart, name),
                isBackground
                );
        }

        public static Thread CreateNew(ThreadStart threadStart, string name, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNew(threadStart, name),
                apartmentState
                );
        }

        public static Thread CreateNew(ThreadStart threadStart, bool isBackground, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNew(threadStart, isBackground),
                apartmentState
                );
        }

        /// <summary>
        /// Applies the name, then the background flag, then the apartment state, reusing the
        /// three-argument overload for the first two.
        /// </summary>
        public static Thread CreateNew(ThreadStart threadStart, string name, bool isBackground, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNew(threadStart, name, isBackground),
                apartmentState
                );
        }

        /// <summary>
        /// The thread's delegate receives the object passed to Start(object); Start() with no
        /// argument passes null.
        /// </summary>
        public static Thread CreateNewParameterized(ParameterizedThreadStart parameterizedThreadStart)
        {
            return new Thread(parameterizedThreadStart);
        }

        public static Thread CreateNewParameterized(ParameterizedThreadStart parameterizedThreadStart, string name)
        {
            return SetName(
                CreateNewParameterized(parameterizedThreadStart),
                name);
        }

        public static Thread CreateNewParameterized(ParameterizedThreadStart parameterizedThreadStart, bool isBackground)
        {
            return SetIsBackground(
                CreateNewParameterized(parameterizedThreadStart),
                isBackground
                );
        }

        public static Thread CreateNewParameterized(ParameterizedThreadStart parameterizedThreadStart, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNewParameterized(parameterizedThreadStart),
                apartmentState
                );
        }

        public static Thread CreateNewParameterized(ParameterizedThreadStart parameterizedThreadStart, string name, bool isBackground)
        {
            return SetIsBackground(
                CreateNewParameterized(parameterizedThreadStart, name),
                isBackground
                );
        }

        /// <summary>
        /// Although named CreateNew, it takes a ParameterizedThreadStart, so overload resolution
        /// picks it by delegate type. It builds through the CreateNewParameterized chain like its
        /// neighbours.
        /// </summary>
        public static Thread CreateNew(ParameterizedThreadStart parameterizedThreadStart, string name, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNewParameterized(parameterizedThreadStart, name),
                apartmentState
                );
        }

        public static Thread CreateNewParameterized(ParameterizedThreadStart parameterizedThreadStart, bool isBackground, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNewParameterized(parameterizedThreadStart, isBackground),
                apartmentState
                );
        }

        /// <summary>
        /// There is no StartNew for parameterized threads, so callers start these with Start or
        /// Start(object).
        /// </summary>
        public static Thread CreateNewParameterized(ParameterizedThreadStart parameterizedThreadStart, string name, bool isBackground, ApartmentState apartmentState)
        {
            return SetApartmentState(
                CreateNewParameterized(parameterizedThreadStart, name, isBackground),
                apartmentState
                );
        }

        /// <summary>
        /// Starts the thread before returning it, so the caller gets a running or already finished
        /// thread and can no longer change its apartment state.
        /// </summary>
        public static Thread StartNew(ThreadStart threadStart)
        {
            Thread thread = CreateNew(threadStart);

            StartThread(thread);

            return thread;
        }

        public static Thread StartNew(ThreadStart threadStart, string name)
        {
            Thread thread = CreateNew(threadStart, name);

            StartThread(thread);

            return thread;
        }

        public static Thread StartNew(ThreadStart threadStart, bool isBackground)
        {
            Thread thread = CreateNew(threadStart, isBackground);

            StartThread(thread);

            return thread;
        }

        public static Thread StartNew(ThreadStart threadStart, ApartmentState apartmentState)
        {
            Thread thread = CreateNew(threadStart, apartmentState);

            StartThread(thread);

            return thread;
        }

        public static Thread StartNew(ThreadStart threadStart, string name, bool isBackground)
        {
            Thread thread = CreateNew(threadStart, name, isBackground);

            StartThread(thread);

            return thread;
        }

        public static Thread StartNew(ThreadStart threadStart, string name, ApartmentState apartmentState)
        {
            Thread thread = CreateNew(threadStart, name, apartmentState);

            StartThread(thread);

            return thread;
        }

        public static Thread StartNew(ThreadStart threadStart, bool isBackground, ApartmentState apartmentState)
        {
            Thread thread = CreateNew(threadStart, isBackground, apartmentState);

            StartThread(thread);

            return thread;
        }

        /// <summary>
        /// Composes all four settings through the matching CreateNew before starting the thread.
        /// </summary>
        public static Thread StartNew(ThreadStart threadStart, string name, bool isBackground, ApartmentState apartmentState)
        {
            Thread thread = CreateNew(threadStart, name, isBackground, apartmentState);

            StartThread(thread);

            return thread;
        }

        /// <summary>
        /// Start throws if called twice on the same thread; every StartNew calls it exactly once,
        /// on a fresh thread.
        /// </summary>
        private static void StartThread(Thread thread)
        {
            thread.Start();
        }

        /// <summary>
        /// Each setter changes the thread and returns it, so calls can be nested in the overloads
        /// above.
        /// </summary>
        private static Thread SetName(Thread thread, string name)
        {
            thread.Name = name;

            return thread;
        }

        private static Thread SetIsBackground(Thread thread, bool isBackground)
        {
            thread.IsBackground = isBackground;

            return thread;
        }

        /// <summary>
        /// Thread.SetApartmentState throws if the thread has already started, or if a different
        /// state was already set.
        /// </summary>
        private static Thread SetApartmentState(Thread thread, ApartmentState apartmentState)
        {
            thread.SetApartmentState(apartmentState);

            return thread;
        }

        /// <summary>
        /// Sets the formatting culture and returns the thread, following the same chaining pattern
        /// as the other setters.
        /// </summary>
        private static Thread SetCultureInfo(Thread thread, CultureInfo cultureInfo)
        {
            thread.CurrentCulture = cultureInfo;

            return thread;
        }

        /// <summary>
        /// Sets the UI culture used for resource lookup and returns the thread for chaining.
        /// </summary>
        private static Thread SetCurrentUICulture(Thread thread, CultureInfo currentUICulture)
        {
            thread.CurrentUICulture = currentUICulture;

            return thread;
        }

        #endregion
    }
}
