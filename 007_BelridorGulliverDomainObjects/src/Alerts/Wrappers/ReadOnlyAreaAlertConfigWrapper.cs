/*
 * Builds a view of each area's per-user alert state for an alert type without tracking where a
 * setting came from, so no edits are routed through it. Calculate recurses into every child first
 * and aggregates their states. Then, if the area has its own assignment, it overlays that
 * assignment onto this area and every descendant, and an area with nothing in its subtree gets
 * empty entries. Because the overlay runs at each assigned area after its subtree is built, an
 * ancestor's assignment is merged into states that already hold the assignments of its
 * descendants.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Alerts.Wrappers
{
    internal class ReadOnlyAreaAlertConfigWrapper : AreaAlertConfigWrapper
    {
        public ReadOnlyAreaAlertConfigWrapper(Area area) : base(area)
        {
        }

        protected override void Calculate(AlertTypes alertType)
        {
            // There's a complexity in this build where we have to build out the
            // _entire_ tree of areas to calculate the alert config, because we have to
            // check every area to see if it has an alert config (ReadOnlyAreas may have
            // alert configs that their belridor parent likely doesn't have because this
            // logic runs on every parent area).  The current behavior (as of 
            // 10/28/25 22:12.45) is to iterate over every child, which means directly
            // checking each child for a config, which means building out part of the 
            // tree for each child so we can check its configs and any of it's children's
            // configs, and so on and so forth.  This should be optimized to calculate
            // the tree only once (or ideally lazily when asking to get the config, which
            // would solve the problem worse in disconnected mode).

            foreach (var childArea in associatedArea.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as ReadOnlyAreaAlertConfigWrapper).Calculate(alertType);
                Aggregate(childArea.AreaAlertConfigWrapper.GetUserAlertConfigsFor(alertType, false), alertType);
            }

            var configAssn = associatedArea.GetAssignedAreaAlertConfigurationAssociations().FirstOrDefault(f => (f.BelridorParent as AlertConfiguration).AlertType == alertType);

            // If there is a configuration assignment, apply it
            if (configAssn != null)
            {
                // The same constructed dictionary is passed unchanged to every descendant.
                ApplyToThisAndChildren(ConstructUserAlertConfigs(configAssn, alertType), alertType);
            }

            if (!UserConfigsForAlertTypes.ContainsKey(alertType))
            {
                UserConfigsForAlertTypes.Add(alertType, CreateEmptyUserConfigWrappersDictionaryFor(alertType));
            }
        }

        private void ApplyToThisAndChildren(Dictionary<User, UserFrequencyWrapper> dictionary, AlertTypes alertType)
        {
            ApplySettings(dictionary, alertType);
            foreach (Area childArea in associatedArea.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as ReadOnlyAreaAlertConfigWrapper).ApplyToThisAndChildren(dictionary, alertType);
            }
        }

        /// <summary>
        /// Merges an assignment into this area's existing entries without ever clearing them. A
        /// mixed entry gets MixedFrequency, and an unchecked entry takes the assignment's
        /// frequency. A checked entry ORs the two frequencies bitwise, unless it already holds
        /// MixedFrequency, which it keeps.
        /// </summary>
        private void ApplySettings(Dictionary<User, UserFrequencyWrapper> wrappers, AlertTypes alertType)
        {
            //If this is the first time we are applying alert config to this area, clone the user configs and return
            if (!UserConfigsForAlertTypes.ContainsKey(alertType))
            {
                CloneUserAlertConfigDictionary(wrappers, alertType);
                return;
            }

            foreach (var keyValuePair in wrappers)
            {
                //For each user that the alert config will be applied to
                var keyUserFrequencyWrapper = userAlertConfigs[alertType][keyValuePair.Key];

                var priorFrequency = keyUserFrequencyWrapper.NotificationFrequency;

                if (keyUserFrequencyWrapper.CheckboxState == null)  // Mixed
                {
                    priorFrequency = UserNotificationFrequency.Mixed;
                }
                else if (keyUserFrequencyWrapper.CheckboxState == false)
                {
                    //When alert is inherited from a parent, all the children generally have Null CheckboxState (indifferent to users' choice)
                    //Take that into consideration and calculate based on Alert's enable state only, and not the null users' state
                    //before applying the user configs in parent assignment.
                    priorFrequency = keyValuePair.Value.NotificationFrequency;
                }
                else if (keyUserFrequencyWrapper.CheckboxState == true && keyUserFrequencyWrapper.NotificationFrequency != UserNotificationFrequency.Mixed)
                {
                    //Aggregate the frequency before applying the user configs in parent assignment.
                    priorFrequency |= keyValuePair.Value.NotificationFrequency;
                }

                // The checkbox is only ever turned on here. An assignment with the user off or
                // mixed leaves the existing state as it was.
                keyUserFrequencyWrapper.SetFrequency(priorFrequency, false);

                //If the user checkbox is enabled in the parent, enable it here too
                if (keyValuePair.Value.CheckboxState == true)
                {
                    keyUserFrequencyWrapper.SetCheckboxState(keyValuePair.Value.CheckboxState, false);
                }
            }
        }
    }
}
