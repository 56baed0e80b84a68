/*
 * Chooses which property name supplies an item's children: mappings for the item's exact runtime
 * type are filtered, and conditions on the item's property values decide between them. Each
 * mapping pairs a target type and property name with a list of conditions, and a condition
 * compares one property's text form with an expected value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class EntendedListBoxHierarchialItemsSourceSelector
    {
        public List<ExtendedListBoxItemAndChildSourceMapping> ExtendedListBoxItemSourceCollection { get; set; }
        public EntendedListBoxHierarchialItemsSourceSelector()
        {
            ExtendedListBoxItemSourceCollection = new List<ExtendedListBoxItemAndChildSourceMapping>();
        }

        public  string GetChildrenItemSourcePropertyName(object targetObject)
        {
            string itemSourcePropertyName = string.Empty;

            List<ExtendedListBoxItemAndChildSourceMapping> avaliableSourcesForTargetType = ExtendedListBoxItemSourceCollection.FindAll(itemSource => itemSource.TargetType.Equals(targetObject.GetType()));
            // Conditioned mappings are tried fewest conditions first, and the first one whose
            // conditions all hold wins.
            List<ExtendedListBoxItemAndChildSourceMapping> filteredByConditionCountSources = avaliableSourcesForTargetType.FindAll(itemSource => itemSource.Conditions.Count > 0).OrderBy(itemSource => itemSource.Conditions.Count).ToList();

            if(avaliableSourcesForTargetType.Count > 0)
            {
                // When any conditioned mapping exists, unconditioned ones are never used. For
                // example, with M1 (none), M2 (two) and M3 (one), only M3 then M2 are tried, and
                // if neither matches the result is an empty string.
                if(filteredByConditionCountSources.Count > 0)
                {
                    foreach(ExtendedListBoxItemAndChildSourceMapping filteredByConditionCountSource in filteredByConditionCountSources)
                    {
                        if(filteredByConditionCountSource.Conditions.All(condition => condition.CheckConditionIsTrue(targetObject)))
                        {
                            itemSourcePropertyName = filteredByConditionCountSource.ItemSourcePropertyName;
                            break;
                        }
                    }
                }
                else
                {
                    // Without conditioned mappings, the first unconditioned mapping in list order
                    // is used.
                    itemSourcePropertyName = avaliableSourcesForTargetType[0].ItemSourcePropertyName;
                }
            }
            return itemSourcePropertyName;
        }
    }

    public class ExtendedListBoxItemAndChildSourceMapping
    {
        public Type TargetType { get; set; }
        public string ItemSourcePropertyName { get; set; }
        public List<ExtenedListBoxItemsSourceSelectorCondition> Conditions { get; set; }
        public ExtendedListBoxItemAndChildSourceMapping()
        {
            Conditions = new List<ExtenedListBoxItemsSourceSelectorCondition>();
        }
    }

    public class ExtenedListBoxItemsSourceSelectorCondition
    {
        public string PropertyName { get; set; }
        public object Value { get; set; }
        public bool CheckConditionIsTrue(object targetObject)
        {
            bool result = false;
            if(!string.IsNullOrEmpty(PropertyName))
            {
                // Looks up a public instance property by name. A missing property, or an empty
                // PropertyName, makes the condition false.
                var propertyInfo = targetObject.GetType().GetProperty(PropertyName);
                if(propertyInfo != null)
                {
                    // Compared as text, so an int property holding 5 matches a Value of "5".
                    var propertyValue = propertyInfo.GetValue(targetObject, null);
                    if(propertyValue != null && Value != null && propertyValue.ToString().Equals(Value.ToString()))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
    }
   
}
