/*
 * Collects pre-validation exceptions keyed by business-rule error code, each paired with the list
 * of source objects it was raised for. Only the first exception added for a code is kept; a later
 * Add with the same code just attaches its source object to that entry. Lookups and removals by
 * source object scan every entry and act on the first one whose list holds the object. Entries
 * with no source objects are general exceptions and can be pruned separately from object-linked
 * ones.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public sealed class ClipboardExceptionCollection
    {
        /// <summary>
        /// Each value pairs the exception, as Key, with the distinct source objects it applies to,
        /// as Value.
        /// </summary>
        Dictionary<BusinessRulesErrorCodeEnum, KeyValuePair<PreValidationException, List<object>>> exceptions;

        public ClipboardExceptionCollection()
        {
            this.exceptions = new Dictionary<BusinessRulesErrorCodeEnum, KeyValuePair<PreValidationException, List<object>>>();
        }

        public void Add(BusinessRulesErrorCodeEnum key, PreValidationException value)
        {
            if (!this.exceptions.ContainsKey(key))
            {
                this.exceptions.Add(key, new KeyValuePair<PreValidationException, List<object>>(value, new List<object>()));
            }
        }

        /// <summary>
        /// A null source only registers the exception. A source already in the list is not added
        /// twice, with equality decided by List.Contains.
        /// </summary>
        public void Add(BusinessRulesErrorCodeEnum key, PreValidationException value, object sourceObject)
        {
            if (!this.exceptions.ContainsKey(key))
            {
                this.exceptions.Add(key, new KeyValuePair<PreValidationException, List<object>>(value, new List<object>()));
            }
            if (sourceObject != null)
            {
                if (!this.exceptions[key].Value.Contains(sourceObject))
                {
                    this.exceptions[key].Value.Add(sourceObject);
                }
            }
        }

        public bool ContainsKey(BusinessRulesErrorCodeEnum key)
        {
            return this.exceptions.ContainsKey(key);
        }

        public bool Contains(object sourceObject)
        {
            // Scans every entry's source list, so the cost grows with the number of codes and
            // objects held.
            return this.exceptions.Values.Any(x => x.Value.Contains(sourceObject));
        }

        public PreValidationException GetException(object sourceObject)
        {
            PreValidationException exception = null;
            // When no entry holds the object, FirstOrDefault returns a default pair whose Key is
            // null, so the method returns null.
            var item = this.exceptions.Values.FirstOrDefault(x => x.Value.Contains(sourceObject));
            if (item.Key != null)
            {
                exception = item.Key;
            }
            return exception;
        }

        public ICollection<BusinessRulesErrorCodeEnum> Keys
        {
            get { return exceptions.Keys; }
        }

        public bool Remove(BusinessRulesErrorCodeEnum key)
        {
            return exceptions.Remove(key);
        }

        /// <summary>
        /// Removes the given source object from the exception
        /// </summary>
        /// <param name="sourceObject">source object that need to be removed from exception</param>
        /// <param name="removeExcecptionIfNoSourceExist">Weather or not need to remove the exception if the source count = 0. This is only applicable if the source has full valid. This parameter can be set to True in all cases exception full valid</param>
        /// <returns></returns>
        public bool Remove(object sourceObject, bool removeExcecptionIfNoSourceExist = false)
        {
            bool keyRemoved = false;
            var item = this.exceptions.Values.FirstOrDefault(x => x.Value.Contains(sourceObject));
            // Returns true whenever the object was found, even when the exception entry stays
            // because the flag is false or other sources remain.
            if (item.Key != null)
            {
                item.Value.Remove(sourceObject);
                if (removeExcecptionIfNoSourceExist && item.Value.Count == 0)
                {
                    // The entry is removed by the exception's own BusinessRulesErrorCodeEnum, so
                    // it disappears only if that matches the code it was stored under.
                    this.exceptions.Remove(item.Key.BusinessRulesErrorCodeEnum);
                }
                keyRemoved = true;
            }
            return keyRemoved;
        }

        public void RemoveAllUnknownSourceExceptions()
        {
            // Keys are copied with ToList first because removing from a Dictionary while
            // enumerating it throws.
            var allNotAssociatedExceptions = exceptions.Where(item => item.Value.Value.Count == 0).Select(item => item.Key).ToList();
            if(allNotAssociatedExceptions.Any())
            {
                foreach (var exception in allNotAssociatedExceptions)
                {
                    exceptions.Remove(exception);
                }
            }
        }

        public void RemoveAllSourceExceptions()
        {
            // Drops every exception tied to at least one object and keeps the general ones, the
            // opposite of RemoveAllUnknownSourceExceptions.
            var allSourceExceptions = exceptions.Where(item => item.Value.Value.Count > 0).Select(item => item.Key).ToList();
            if (allSourceExceptions.Any())
            {
                foreach (var exception in allSourceExceptions)
                {
                    exceptions.Remove(exception);
                }
            }
        }

        public ICollection<PreValidationException> Values
        {
            // Builds a new list, so later changes to the collection do not show in it, unlike
            // Keys, which returns the dictionary's live key view.
            get { return exceptions.Values.Select(item => item.Key).ToList(); }
        }

        public void Clear()
        {
            exceptions.Clear();
        }

        public int Count
        {
            get { return exceptions.Count; }
        }
    }
}
