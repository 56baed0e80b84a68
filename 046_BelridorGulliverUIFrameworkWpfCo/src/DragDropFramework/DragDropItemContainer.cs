/*
 * Pairs a UI element with a target object of type T. The element is held only weakly, so this
 * container does not keep it alive, while the target is held strongly. Both are fixed at
 * construction, and FrameworkElement returns null once the element has been collected.
 */
using System;
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    /// <summary>
    /// Drag Drop Item Container class
    /// </summary>
    /// <typeparam name="T">Generic param</typeparam>
    public class DragDropItemContainer<T> where T : class
    {
        private WeakReference frameworkElementReference;
        /// <summary>
        /// This is a strong reference, so the target lives as long as this container, unlike the
        /// element.
        /// </summary>
        private T target;

        /// <summary>
        /// Gets FrameWorkElement
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get
            {
                // The element can still be collected between this check and reading Target. In
                // that case Target is null and the as-cast also returns null.
                if (!frameworkElementReference.IsAlive)
                {
                    return null;
                }

                return frameworkElementReference.Target as FrameworkElement;
            }
        }

        /// <summary>
        /// Gets Target
        /// </summary>
        public T Target
        {
            get
            {
                return target;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropItemContainer{T}"/> class.
        /// </summary>
        /// <param name="frameWorkElement"> The FrameWork element </param>
        /// <param name="target">The target class</param>
        public DragDropItemContainer(FrameworkElement frameWorkElement, T target)
        {
            frameworkElementReference = new WeakReference(frameWorkElement);
            this.target = target;
        }
    }
}
