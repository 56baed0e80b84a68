/*
 * Keeps, for one base area item type, a map from child item types to validity flags and one shared
 * error and warning message object. AreaValidationResult holds one of these per base type and
 * merges newer states into it through UpdateState, so the map only grows or has entries
 * overwritten.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaItemValidationState
    {
        internal AreaItemType AreaItemBaseType { get; set; }
		internal AreaItemValidationMessage AreaItemMessage { get; set; }
        private Dictionary<AreaItemType, bool> areaItemTypeToValidationMap = new Dictionary<AreaItemType, bool>();
        /// <summary>
        /// A type that was never recorded counts as invalid, so a fresh state built with the
        /// one-argument constructor reports every type invalid.
        /// </summary>
        internal bool IsAreaItemTypeValid(AreaItemType areaItemType)
        {
            return areaItemTypeToValidationMap.ContainsKey(areaItemType) &&
                   areaItemTypeToValidationMap[areaItemType];
        }
        internal void ClearItemMessage()
        {
            // Assumes AreaItemMessage is set; both constructors create it, and only the property
            // setter could replace it.
            AreaItemMessage.ErrorMessage = string.Empty;
            AreaItemMessage.WarningMessage = string.Empty;
        }

        /// <summary>
        /// Merges only when the base types match and silently ignores any other source; source
        /// entries overwrite or add, and entries missing from the source keep their old flags.
        /// </summary>
        internal void UpdateState(AreaItemValidationState sourceState)
        {
            if (sourceState.AreaItemBaseType == AreaItemBaseType)
            {
                foreach (var keyValuePair in sourceState.areaItemTypeToValidationMap)
                {
                    areaItemTypeToValidationMap[keyValuePair.Key] = keyValuePair.Value;
                }
            }
        }

        internal AreaItemValidationState(AreaItemType areaItemBaseType) : this(areaItemBaseType, AreaItemType.None, false)
        {

        }

        internal AreaItemValidationState(AreaItemType areaItemBaseType, AreaItemType areaItemType, bool isAreaItemTypeValid)
        {
            AreaItemMessage = new AreaItemValidationMessage();
            AreaItemBaseType = areaItemBaseType;
            // None marks "no child type" and is never stored as a key, so the one-argument
            // constructor leaves the map empty.
            if (areaItemType != AreaItemType.None)
            {
                areaItemTypeToValidationMap[areaItemType] = isAreaItemTypeValid;
            }
        }

        internal void AddOrUpdateChildState(AreaItemType areaItemType, bool isAreaItemTypeValid)
        {
            areaItemTypeToValidationMap[areaItemType] = isAreaItemTypeValid;
        }
    }
}
