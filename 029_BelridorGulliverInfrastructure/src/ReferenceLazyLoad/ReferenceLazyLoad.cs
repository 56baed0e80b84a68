/*
 * Holds a reference by id and fetches the target the first time Value is read, using a delegate
 * that takes the id or one that takes the id and an enumerated type. The result, even null, is
 * kept, so each fetch runs at most once, and an optional callback fires after it. Constructors
 * given an id register with the processor while its global flag is set.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    public class ReferenceLazyLoad<I, E, T> : IReferenceLazyLoad where I : struct where E : struct where T : IObjectWithIdentifierAndEnumeratedType<I, E>
    {
        /// <summary>
        /// Set by the first load with an id or by any assignment; it stops further fetches.
        /// </summary>
        private bool loadAttempted;
        private I? referenceId;
        private readonly TypeFetchMethod typeFetchMethod;
        private readonly TypedTypeFetchMethod typedTypeFetchMethod;
        private T value;
        private readonly ValueLoadedEventHandler valueLoadedCallback;
        private E objectType;

        public ReferenceLazyLoad(I? id, TypeFetchMethod typeFetchMethod)
        {
            this.referenceId = id;
            this.typeFetchMethod = typeFetchMethod;
            
            if (ReferenceLazyLoadProcessor.UseReferenceLazyLoadProcessor)
            {
                //The flag indicates this an asynchronous lazy load so add it to the list to be processed.
                ReferenceLazyLoadProcessor.AddReferenceLazyLoad(this);
            }
        }

        public ReferenceLazyLoad(I? id, E objectType, TypedTypeFetchMethod typedTypeFetchMethod)
        {
            this.referenceId = id;
            this.typedTypeFetchMethod = typedTypeFetchMethod;
            this.objectType = objectType;

            if (ReferenceLazyLoadProcessor.UseReferenceLazyLoadProcessor)
            {
                //The flag indicates this an asynchronous lazy load so add it to the list to be processed.
                ReferenceLazyLoadProcessor.AddReferenceLazyLoad(this);
            }
        }

        /// <summary>
        /// The chained constructor registers with the processor before this callback is stored.
        /// </summary>
        public ReferenceLazyLoad(I? id, E objectType, TypedTypeFetchMethod typedTypeFetchMethod, ValueLoadedEventHandler loadedHandler) : this(id, objectType, typedTypeFetchMethod)
        {
            valueLoadedCallback = loadedHandler;
        }

        /// <summary>
        /// Goes through the setter, so the id comes from the object and nothing is fetched later;
        /// this constructor never registers with the processor.
        /// </summary>
        public ReferenceLazyLoad(T value)
        {
            this.Value = value;
        }

        public ReferenceLazyLoad(I? id, TypeFetchMethod typeFetchMethod,
            ValueLoadedEventHandler loadedHandler) : this(id, typeFetchMethod)
        {
            this.valueLoadedCallback = loadedHandler;
        }

        public delegate T TypeFetchMethod(I id);
        public delegate T TypedTypeFetchMethod(I id, E objectType);

        public bool LoadAttempted
        {
            get { return loadAttempted; }
        }

        public I? ReferenceId
        {
            get { return referenceId; }
        }

        public Type TargetType
        {
            get {
                // The processor checks this type against its excluded base types; it is null when
                // constructed from a value.
                if (typeFetchMethod != null) return typeFetchMethod.Method.DeclaringType;
                if (typedTypeFetchMethod != null) return typedTypeFetchMethod.Method.DeclaringType;
                return null;
            }
        }

        public T Value
        {
            get
            {
                // With no id, no fetch happens, loadAttempted stays false and no callback fires.
                if (!referenceId.HasValue)
                {
                    return default(T);
                }

                if (!loadAttempted)
                {
                    // The untyped delegate wins when both are set; with neither, the value is
                    // unchanged but loading is still marked attempted.
                    if (this.typeFetchMethod != null)
                    {
                        this.value = this.typeFetchMethod.Invoke(referenceId.Value);
                    }
                    else if (this.typedTypeFetchMethod != null)
                    {
                        this.value = this.typedTypeFetchMethod.Invoke(referenceId.Value, this.objectType);
                    }

                    loadAttempted = true;
                    OnValueLoaded();
                }
                return value;
            }
            set
            {
                this.value = value;
                loadAttempted = true;
                // Assigning null clears the id, so later reads return default.
                this.referenceId = (value == null ? new I?() : value.Id);
            }
        }

        public Type ObjectTypeEnumeration
        {
            get { return typeof(E); }
        }

        object IReferenceLazyLoad.Value
        {
            get { return this.Value; }
            // A value of another type throws InvalidCastException.
            set { this.Value = (T)value; }
        }

        /// <summary>
        /// Runs only after a load through the getter, never after an assignment.
        /// </summary>
        protected virtual void OnValueLoaded()
        {
            if (valueLoadedCallback != null)
            {
                valueLoadedCallback();
            }
        }
    }
}
