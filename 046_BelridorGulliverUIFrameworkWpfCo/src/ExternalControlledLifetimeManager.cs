/*
 * Keeps a singleton held by the container alive only while it is in use. Each retrieval counts as
 * one reference. An instance that implements IRemoveCallable is handed a TryToRemove callback,
 * which drops one reference and removes the instance from the container when the count reaches
 * zero.
 */
using Unity;
using Unity.Lifetime;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Extends the behavior of the standard <see cref="ContainerControlledLifetimeManager"/> by allowing an
    /// external source to control the lifetime of the managed instance.
    /// </summary>
    public class ExternalControlledLifetimeManager : ContainerControlledLifetimeManager
    {
        private int instanceReferenceCount;

        protected override object SynchronizedGetValue(ILifetimeContainer container = null)
        {
            instanceReferenceCount++;
            return base.SynchronizedGetValue(container);
        }

        protected override void SynchronizedSetValue(object newValue, ILifetimeContainer container = null)
        {
            if (newValue is IRemoveCallable removeCallable)
            {
                removeCallable.TryToRemove = TryToRemove;
            }

            base.SynchronizedSetValue(newValue, container);
        }

        private bool TryToRemove()
        {
            var removeValue = false;
            instanceReferenceCount--;
            // Example: after three resolves, three TryToRemove calls follow; only the third
            // returns true and removes the value.
            if (instanceReferenceCount == 0)
            {
                RemoveValue();
                removeValue = true;
            }

            return removeValue;
        }

        public override void RemoveValue(ILifetimeContainer container = null)
        {
            var value = GetValue();
            if (value is IRemoveCallable removeCallable)
            {
                removeCallable.TryToRemove = null;
            }
            // GetValue above also increments the count, so the count is reset after the callback
            // has been cleared.
            instanceReferenceCount = 0;
            base.RemoveValue(container);
            // Unity 5 lets a container-controlled value be set once; the next resolve makes a new one.
            Get = TryGet = SynchronizedGetValue;
            Set = SynchronizedSetValue;
        }
    }
}
