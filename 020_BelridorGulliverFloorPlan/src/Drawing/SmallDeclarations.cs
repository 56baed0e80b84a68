/*
 * Written from their callers: the numbers ShapeLoadInfoDecorator compares loop indexes with, and the one-shape
 * sequence the shape automation peer hands to the canvas's selection methods.
 */
using System.Collections;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public static class FloorPlanConstants
    {
        public const int ZeroValue = 0;

        public const int OneValue = 1;
    }
}

namespace Belridor.Gulliver.FloorPlan.Automation
{
    /// <summary>A sequence of exactly one item.</summary>
    public sealed class SingleItemEnumerable<T> : IEnumerable<T>
    {
        private readonly T item;

        public SingleItemEnumerable(T item)
        {
            this.item = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
