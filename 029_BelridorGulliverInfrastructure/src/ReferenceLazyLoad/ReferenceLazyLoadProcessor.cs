/*
 * Keeps a static list of registered lazy references and can force all of them to load at once.
 * Registration is filtered by the reference's enumeration type and by excluded base classes of its
 * target type.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    public class ReferenceLazyLoadProcessor
    {
        /// <summary>
        /// Entries are removed only by ClearListOfReferenceLazyLoads; loading leaves them in place.
        /// </summary>
        private static readonly List<IReferenceLazyLoad> referenceLazyLoads = new List<IReferenceLazyLoad>();

        public static List<Type> BaseTypesToExcludeList { get; set; }

        public static List<Type> EnumerationTypesToIncludeList { get; set; }

        public static bool UseReferenceLazyLoadProcessor { get; set; }

        public static void AddReferenceLazyLoad(IReferenceLazyLoad referenceLazyLoad)
        {
            if (EnumerationTypesToIncludeList.IsNullOrEmpty() || EnumerationTypesToIncludeList.Contains(referenceLazyLoad.ObjectTypeEnumeration))
            {
                // IsSubclassOf is false for the type itself, so a target equal to an excluded base
                // is still registered; a null TargetType is always kept.
                if (BaseTypesToExcludeList == null || referenceLazyLoad.TargetType == null || !BaseTypesToExcludeList.Any(referenceLazyLoad.TargetType.IsSubclassOf))
                {
                    referenceLazyLoads.Add(referenceLazyLoad);
                }
            }
        }

        public static void ClearListOfReferenceLazyLoads()
        {
            referenceLazyLoads.Clear();
        }

        public static void ForceAllReferenceLazyLoadsToLoad()
        {
            //Process to force the reference lazy loads to load (the value property evaluates to
            //load the value, if it hasn't already been loaded).
            foreach (var rll in referenceLazyLoads.ToList())
            {
                // The loop runs over a copy, so references that register during a load do not
                // disturb it; they load only on a later call.
                var result = rll.Value;//Just call the property, results are thrown away but it will cause the lazy loads to load.
            }
        }
    }
}
