/*
 * Gives tests reflective access to any object's members, including non-public ones. It reads and
 * writes fields and properties and invokes methods by name. Every member call goes to the wrapped
 * obj, whether that object was passed in or built from a type and constructor arguments. Target is
 * a separate settable slot: only the type-based constructor fills it, and no member access reads
 * it.
 */
namespace Belridor.Core.Utils.TestUtilities {
    using System;
    using System.Reflection;

    public class BelridorPrivateObject {
        private object target;
        private readonly object obj;
        /// <summary>
        /// These flags let the type-based constructor reach non-public constructors.
        /// </summary>
        private static BindingFlags constructorFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance;

        public object Target { get => target; set => target = value; }

        public BelridorPrivateObject(object obj) {
            this.obj = obj;
        }

        public BelridorPrivateObject(Type type, object[] args) {
            // Activator picks the constructor whose parameters match the types of args.
            object created = Activator.CreateInstance(type, constructorFlags, null, args, null);
            ConstructFrom(created);
            obj = created;
        }

        private void ConstructFrom(object obj) {
            target = obj;
        }

        public object GetField(string name) => GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>
        /// A missing field returns null, which looks the same as a field whose value is null;
        /// SetField likewise does nothing when the field is missing.
        /// </summary>
        public object GetField(string name, BindingFlags bindingFlags) => obj.GetType().GetField(name, bindingFlags)?.GetValue(obj);

        public object GetProperty(string name, BindingFlags bindingFlags) => obj.GetType().GetProperty(name, bindingFlags)?.GetValue(obj);

        public object GetProperty(string name) => GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        public object GetFieldOrProperty(string name) => GetFieldOrProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>
        /// Unlike GetField and GetProperty, a missing name here makes InvokeMember throw a
        /// MissingMemberException.
        /// </summary>
        public object GetFieldOrProperty(string name, BindingFlags bindingFlags) => InvokeHelper(name, BindingFlags.GetField | BindingFlags.GetProperty | bindingFlags, null);

        public void SetField(string name, object value, BindingFlags bindingFlags) => obj.GetType().GetField(name, bindingFlags)?.SetValue(obj, value);

        public void SetField(string name, object value) => SetField(name, value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        public void SetProperty(string name, object value) => SetProperty(name, value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        public void SetProperty(string name, object value, BindingFlags bindingFlags) => obj.GetType().GetProperty(name, bindingFlags)?.SetValue(obj, value);

        public void SetFieldOrProperty(string name, object value) => SetFieldOrProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, value);

        /// <summary>
        /// The value is wrapped in a one-element array because InvokeMember takes a setter's value
        /// as its argument list.
        /// </summary>
        public void SetFieldOrProperty(string name, BindingFlags bindingFlags, object value) => InvokeHelper(name, BindingFlags.SetField | BindingFlags.SetProperty | bindingFlags, new object[] { value });

        public object Invoke(string name, params object[] args) => InvokeHelper(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, args);

        /// <summary>
        /// Reflection wraps exceptions from an invoked member in TargetInvocationException.
        /// Rethrowing the inner exception lets callers catch the member's own exception type, while
        /// lookup failures without an inner exception are rethrown as they are.
        /// </summary>
        private object InvokeHelper(string name, BindingFlags bindingFlags, object[] args) {
            try {
                return obj.GetType().InvokeMember(name, bindingFlags, null, obj, args);
            } catch(Exception e) {
                if (e.InnerException != null) {
                    throw e.InnerException;
                }
                throw;
            }
        }
    }
}
