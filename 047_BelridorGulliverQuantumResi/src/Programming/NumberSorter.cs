/*
 * Sorts SceneModelView items by ascending Number and returns only -1, 0 or 1, as used for the
 * scene view's CustomSort.
 */
using System.Collections;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Compares scene model views by their scene number.
    /// </summary>
    internal class NumberSorter : IComparer
    {
        internal NumberSorter()
        {
        }

        #region IComparer Members

        public int Compare(object object1, object object2)
        {
            var scene1 = object1 as SceneModelView;
            var scene2 = object2 as SceneModelView;
            // The sign of the difference decides the order. For example, numbers 3 and 5 give -2,
            // so -1 is returned and scene 3 comes first.
            int difference = (int)(scene1.Number - scene2.Number);
            if (difference > 0)
            {
                return 1;
            }
            else if (difference == 0)
            {
                return 0;
            }

            return -1;
        }

        #endregion
    }
}
