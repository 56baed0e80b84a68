/*
 * Deep-compares two object graphs with Compare-NET-Objects. Collections count as equal regardless
 * of element order, and members named in propertiesToIgnore are skipped.
 */
using System.Collections.Generic;
using KellermanSoftware.CompareNetObjects;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class ObjectsComparer
    {
        /// <summary>
        /// Compares two objects for general equality.
        /// </summary>
        /// <param name="firstItem"></param>
        /// <param name="secondItem"></param>
        /// <param name="propertiesToIgnore"></param>
        /// <returns></returns>
        public static bool CompareObjects(object firstItem, object secondItem, IEnumerable<string> propertiesToIgnore = null)
        {
            var comparisonResult = new ComparisonConfig { IgnoreCollectionOrder = true };

            if (propertiesToIgnore != null)
            {
                // Passing null, or omitting the argument, leaves every member compared.
                comparisonResult.MembersToIgnore.AddRange(propertiesToIgnore);
            }

            return new CompareLogic(comparisonResult).Compare(firstItem, secondItem).AreEqual;
        }
    }
}
