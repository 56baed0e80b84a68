/*
 * Keeps, for one area, each user's enable state and notification frequency per alert type, and
 * edits them so the stored alert configuration assignments across the area tree stay consistent.
 * Calculate builds state bottom-up: an area without its own assignment aggregates its children,
 * and one with an assignment pushes it onto every descendant and becomes their calculation parent.
 * AddUser and RemoveUser pick a route from GetCalculationType, change the stored assignment, push
 * the user's state downward and, on the outermost call, walk up the ancestors re-aggregating. The
 * calculationParent map is the state these routes share and must be cleared or reset at every area
 * an edit touches.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.Alerts.Wrappers
{
    /// <summary>
    /// Every area in a tree handled by this wrapper is expected to carry this same wrapper type,
    /// because child wrappers are cast to it with as and used at once.
    /// </summary>
    public class EditableAreaAlertConfigWrapper : AreaAlertConfigWrapper
    {
        /// <summary>
        /// Maps each alert type to the ancestor wrapper whose assignment this area inherits. No
        /// entry means this area holds its own assignment or takes its state from its children.
        /// </summary>
        public Dictionary<AlertTypes, EditableAreaAlertConfigWrapper> CalculationParent
        {
            get { return calculationParent; }
        }
        private Dictionary<AlertTypes, EditableAreaAlertConfigWrapper> calculationParent = new Dictionary<AlertTypes, EditableAreaAlertConfigWrapper>();

        public EditableAreaAlertConfigWrapper(Area area) : base(area)
        {
        }

        /// <summary>
        /// Children are calculated before they are aggregated, so the recursion fills the tree
        /// post-order. When this area has its own assignment, its children are not calculated here;
        /// they receive a clone through ApplyToThisAndChildren instead.
        /// </summary>
        protected override void Calculate(AlertTypes alertType)
        {
            // Only the first assignment whose alert configuration matches the type is used.
            var configAssn = associatedArea.GetAssignedAreaAlertConfigurationAssociations().FirstOrDefault(f => (f.BelridorParent as AlertConfiguration).AlertType == alertType);

            // If there is no user config assignment at the current level, aggregate user config assignments from the child area
            if (configAssn == null)
            {
                foreach (var childArea in associatedArea.GetAreas())
                {
                    //Calculate for each child of this are
                    (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).Calculate(alertType);
                    //The user configs of a parent area should be aggregation of user configs of its children
                    Aggregate(childArea.AreaAlertConfigWrapper.GetUserAlertConfigsFor(alertType, false), alertType);
                }

                //If user configs are still empty, there is no config for this alert type in its entire subtree so populate the user configs with null config (So that users can be selectable)
                if (!UserConfigsForAlertTypes.ContainsKey(alertType))
                {
                    UserConfigsForAlertTypes.Add(alertType, CreateEmptyUserConfigWrappersDictionaryFor(alertType));
                }
            }
            //If there is a user config assignment, don't aggregate any of the child configs, instead apply these configs to this area and to all children
            else
            {
                //Assing User Configs first, so that the framework knows what users to run validations against
                UserConfigsForAlertTypes.Add(alertType, ConstructUserAlertConfigs(configAssn, alertType));

                // With clone true, each descendant copies this area's whole user dictionary and
                // points its calculation parent at this wrapper.
                ApplyToThisAndChildren(alertType, true);
            }
        }

        /// <summary>
        /// Clears this area's own calculation parent, since it now holds the assignment, and makes
        /// it the calculation parent of every descendant. With clone false, which is used after a
        /// split, descendants keep their user states and only the parent link is rewired.
        /// </summary>
        private void ApplyToThisAndChildren(AlertTypes alertType, bool clone)
        {
            if (CalculationParent.ContainsKey(alertType))
            {
                CalculationParent.Remove(alertType);
            }

            EditableAreaAlertConfigWrapper parentWrapper = this;
            foreach (Area childArea in associatedArea.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).ApplyToChildren(alertType, parentWrapper, clone);
            }
        }

        /// <summary>
        /// Every level of the recursion receives the same top wrapper. All descendants therefore
        /// point at the area that owns the assignment, not at their immediate parent, and with
        /// clone true each copies that one dictionary.
        /// </summary>
        private void ApplyToChildren(AlertTypes alertType, AreaAlertConfigWrapper calculationParentWrapper, bool clone)
        {
            //Clone User configs in case of the direct route
            if (clone)
            {
                CloneUserAlertConfigDictionary(calculationParentWrapper.GetUserAlertConfigsFor(alertType, false), alertType);
            }
            
            // Removing first and then adding replaces any earlier link, such as one left by an
            // assignment higher up.
            if (calculationParent.ContainsKey(alertType))
            {
                calculationParent.Remove(alertType);
            }

            if (!calculationParent.ContainsKey(alertType))
            {
                calculationParent.Add(alertType, calculationParentWrapper as EditableAreaAlertConfigWrapper);
            }

            foreach (Area childArea in associatedArea.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).ApplyToChildren(alertType, calculationParentWrapper, clone);
            }
        }

        /// <summary>
        /// The return value of GetUserAlertConfigsFor is discarded. Direct needs an assignment with
        /// a user configuration attached at this area, and FromParent needs a calculationParent
        /// entry. Anything else counts as FromChild, so an area with no assignment and no inherited
        /// link is treated as aggregated from its children.
        /// </summary>
        public CalculationType GetCalculationType(AlertTypes alertType)
        {
            GetUserAlertConfigsFor(alertType);

            var configAssn = associatedArea.GetAreaAlertConfigAssnFor(alertType);

            if (configAssn != null && configAssn.UserAreaAlertConfigAssignedTo != null)
            {
                return CalculationType.Direct;
            }
            else if (calculationParent.ContainsKey(alertType))
            {
                return CalculationType.FromParent;
            }
            else
            {
                return CalculationType.FromChild;
            }
        }

        /// <summary>
        /// Enables a user for one alert type, optionally with a frequency. It returns the area
        /// whose wrapper now carries the assignment, which can be an ancestor when the parent
        /// merges configurations. primaryCall is true only for the outermost call; nested calls
        /// from the FromChild loop pass false so the upward re-aggregation runs once.
        /// </summary>
        internal override Area AddUser(AlertTypes alertType, User user, UserNotificationFrequency? frequency, bool primaryCall)
        {
            Area AreaToWrapAlertConfigAssn = associatedArea;

            //If user is already enabled and the frequency is same as the frequency we are trying to set, return the correct area, No need to change anything
            if (UserConfigsForAlertTypes[alertType][user].CheckboxState.HasValue && UserConfigsForAlertTypes[alertType][user].CheckboxState.Value && UserConfigsForAlertTypes[alertType][user].NotificationFrequency == frequency)
                return AreaToWrapAlertConfigAssn;

            // A null frequency is stored as Normal in the assignment, but AddUserToThisAndChildren
            // leaves the wrapper frequency untouched for null. The already-enabled shortcut above
            // never fires for null, since a null nullable never equals a frequency.
            UserNotificationFrequency newFrequency = UserNotificationFrequency.Normal;
            if (frequency != null)
            {
                newFrequency = (UserNotificationFrequency)frequency;
            }

            var calculationType = GetCalculationType(alertType);

            switch (calculationType)
            {
                case CalculationType.Direct:
                    // Direct: the assignment lives here, so the user's entry is replaced on it.
                    // The parent may then merge this area's configuration and return a higher
                    // area, whose wrapper pushes the user down its whole subtree.
                    associatedArea.GetAreaAlertConfigAssnFor(alertType).ReplaceUserAreaAlertConfiguration(user, newFrequency);

                    if (associatedArea.BelridorParent as Area != null)
                    {
                        AreaToWrapAlertConfigAssn = (associatedArea.BelridorParent as Area).AggregateAlertConfigurations(alertType, associatedArea);
                    }

                    //Add user to this area and all children because, 
                    //If Direct Parent - Obviously all desendents come to this area on Direct route
                    (AreaToWrapAlertConfigAssn.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).AddUserToThisAndChildren(alertType, user, frequency);
                    break;
                // FromParent: the inherited configuration is split off so this area gets an
                // assignment of its own before the user is changed. The areas
                // SplitAlertConfigurations returns are rewired at the end with clone false.
                case CalculationType.FromParent:
                    //find from which parent area this configuration is derived
                    Area calculationParentArea = calculationParent[alertType].associatedArea;

                    //No need to make changes to Calculation parent, those were already correct
                    //Split them
                    List<Area> renewalRequiredAreas = associatedArea.SplitAlertConfigurations(alertType, calculationParentArea, true);

                    //Crate a new alert config
                    associatedArea.GetAreaAlertConfigAssnFor(alertType).ReplaceUserAreaAlertConfiguration(user, newFrequency);

                    //Add the users to this wrapper too along with setting the CalculationParent correct
                    AddUserToThisAndChildren(alertType, user, frequency);

                    //Reapply user configs to the renewal required areas in its subtree
                    foreach (Area renewalRequiredArea in renewalRequiredAreas)
                    {
                        (renewalRequiredArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).ApplyToThisAndChildren(alertType, false);
                    }
                    break;
                case CalculationType.FromChild:
                    // When no user is enabled or mixed here, a fresh configuration is created at
                    // this area instead of visiting each child.
                    if (!IsAlertTypeEnabledForAnyUser(alertType))
                    {
                        associatedArea.ReplaceUserAreaAlertConfiguration(alertType, user, newFrequency);

                        if (associatedArea.BelridorParent as Area != null)
                        {
                            AreaToWrapAlertConfigAssn = (associatedArea.BelridorParent as Area).AggregateAlertConfigurations(alertType, associatedArea);
                        }

                        //Add user to this area and all children because
                        //If from Child - child is completely null config (new null config was created on the line above), So ignore calculation from children
                        (AreaToWrapAlertConfigAssn.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).AddUserToThisAndChildren(alertType, user, frequency);
                    }
                    else
                    {
                        //add user to all children
                        //if any child fails to verify and fouls the calculation type to anything else direct, move on to merging routine
                        
                        foreach (Area childArea in associatedArea.GetAreas())
                        {
                            // Each child gets the user through a nested call. After each one, this
                            // area's calculation type is read again, because a child's parent
                            // merge can give this area an assignment and so stop it being
                            // FromChild.
                            AreaToWrapAlertConfigAssn = (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).AddUser(alertType, user, frequency, false); 

                            if (GetCalculationType(alertType) != CalculationType.FromChild)
                                break;
                        }

                        // Still FromChild: no assignment was created here, so this wrapper's entry
                        // is recomputed from its children.
                        if (GetCalculationType(alertType) == CalculationType.FromChild)
                        {
                            //if we reach here, add users to this wrapper manually and we don't need to alter the alert config assn
                            AggregateChildAreaWrappers(alertType, user);
                            AreaToWrapAlertConfigAssn = associatedArea;
                        }
                    }
                    break;
            }

            // Only the outermost call walks up. It starts at the parent of the area that now
            // carries the assignment and re-aggregates ancestors while their values change.
            if (primaryCall)
            {
                if ((AreaToWrapAlertConfigAssn.BelridorParent as Area) != null)
                {
                    (((AreaToWrapAlertConfigAssn.BelridorParent as Area).AreaAlertConfigWrapper) as EditableAreaAlertConfigWrapper).AggregateAndRemoveCalculationParent(alertType, user, false);
                }
            }

            return AreaToWrapAlertConfigAssn;
        }

        /// <summary>
        /// Mirrors AddUser for disabling. A mixed (null) state still goes through; only an explicit
        /// false returns early. The FromChild route has no empty-area shortcut, so removal always
        /// recurses into the children.
        /// </summary>
        internal override Area RemoveUser(AlertTypes alertType, User user, bool primaryCall)
        {
            Area AreaToWrapAlertConfigAssn = associatedArea;

            //If user is already disabled, return the correct area - No need to change anything
            if (UserConfigsForAlertTypes[alertType][user].CheckboxState.HasValue && (!UserConfigsForAlertTypes[alertType][user].CheckboxState.Value))
                return AreaToWrapAlertConfigAssn;

            var calculationType = GetCalculationType(alertType);
            switch (calculationType)
            {
                case CalculationType.Direct:
                    // The user's entry on the assignment is removed (frequency None).
                    associatedArea.GetAreaAlertConfigAssnFor(alertType).RemoveUserAreaAlertConfiguration(user, UserNotificationFrequency.None);

                    if (associatedArea.BelridorParent as Area != null)
                    {
                        AreaToWrapAlertConfigAssn = (associatedArea.BelridorParent as Area).AggregateAlertConfigurations(alertType, associatedArea);
                    }

                    //Remove user to this area and all children because, 
                    //If Direct Parent - this area has removed configuration, be sure to reflect all children too
                    (AreaToWrapAlertConfigAssn.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).RemoveUserFromThisAndChildren(alertType, user);
                    break;
                // Uses the same split as AddUser, then disables the user here and resets the
                // descendants from this wrapper.
                case CalculationType.FromParent:
                    //find from which parent area this configuration is derived
                    Area calculationParentArea = calculationParent[alertType].associatedArea;

                    //No need to make changes to Calculation parent, those were already correct
                    //Split them
                    List<Area> renewalRequiredAreas = associatedArea.SplitAlertConfigurations(alertType, calculationParentArea, true);

                    //Crate a new alert config
                    associatedArea.GetAreaAlertConfigAssnFor(alertType).RemoveUserAreaAlertConfiguration(user, UserNotificationFrequency.None);

                    //Reapply calculation only if we are at child
                    RemoveUserFromThisAndChildren(alertType, user);

                    //Reapply user configs to the renewal required areas in its subtree
                    foreach (Area renewalRequiredArea in renewalRequiredAreas)
                    {
                        (renewalRequiredArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).ApplyToThisAndChildren(alertType, false);
                    }
                    break;
                case CalculationType.FromChild:
                    //Remove the user from all children
                    //if any child fails to verify and fouls the calculation type to anything else direct, move on to merging routine
                    foreach (Area childArea in associatedArea.GetAreas())
                    {
                        AreaToWrapAlertConfigAssn = (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).RemoveUser(alertType, user, false);

                        if (GetCalculationType(alertType) != CalculationType.FromChild)
                            break;
                    }
                    if (GetCalculationType(alertType) == CalculationType.FromChild)
                    {
                        //if we reach here, add users to this wrapper manually and we don't need to alter the alert config assn
                        AggregateChildAreaWrappers(alertType, user);
                        AreaToWrapAlertConfigAssn = associatedArea;
                    }
                    break;
            }

            // This is the same upward walk as in AddUser; the nested child removals above passed
            // primaryCall false so it runs once.
            if (primaryCall)
            {
                if ((AreaToWrapAlertConfigAssn.BelridorParent as Area) != null)
                {
                    (((AreaToWrapAlertConfigAssn.BelridorParent as Area).AreaAlertConfigWrapper) as EditableAreaAlertConfigWrapper).AggregateAndRemoveCalculationParent(alertType, user, false);
                }
            }

            return AreaToWrapAlertConfigAssn;
        }

        /// <summary>
        /// Counts true and mixed (null) states as enabled. For example, states false, null, false
        /// give true, and an empty dictionary gives false.
        /// </summary>
        private bool IsAlertTypeEnabledForAnyUser(AlertTypes alertType)
        {
            foreach (var userConfig in GetUserAlertConfigsFor(alertType).Values)
            {
                if ((userConfig.CheckboxState != null && userConfig.CheckboxState.Value == false))
                {
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enables the user here, and every descendant then copies this wrapper's state and
        /// frequency. A null frequency leaves this wrapper's frequency as it was. The false
        /// arguments keep the setters from calling AddUser again, so only in-memory state changes.
        /// </summary>
        private void AddUserToThisAndChildren(AlertTypes alertType, User user, UserNotificationFrequency? frequency)
        {
            //Enable
            UserConfigsForAlertTypes[alertType][user].SetCheckboxState(true, false);

            //Make sure to set the frequency if provided
            if (frequency != null)
            {
                UserConfigsForAlertTypes[alertType][user].SetFrequency((UserNotificationFrequency)frequency, false);
            }

            // This area now holds the user's setting itself, so any inherited link is dropped.
            if (calculationParent.ContainsKey(alertType))
            {
                calculationParent.Remove(alertType);
            }

            //For all children
            foreach (Area childArea in associatedArea.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).ApplyToThisAndChildren(alertType, this, user);
            }
        }

        /// <summary>
        /// SetCheckboxState(false) also resets this wrapper's frequency to the default, and the
        /// descendants then copy that default.
        /// </summary>
        private void RemoveUserFromThisAndChildren(AlertTypes alertType, User user)
        {
            //Disable
            UserConfigsForAlertTypes[alertType][user].SetCheckboxState(false, false);

            if (calculationParent.ContainsKey(alertType))
            {
                calculationParent.Remove(alertType);
            }
            
            //For all children
            foreach (Area childArea in associatedArea.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).ApplyToThisAndChildren(alertType, this, user);
            }
        }

        /// <summary>
        /// Copies one user's state and frequency from the given ancestor wrapper into this area and
        /// every descendant. State is set before frequency because setting false resets the
        /// frequency to the default; the SetFrequency that follows restores the ancestor's value.
        /// </summary>
        private void ApplyToThisAndChildren(AlertTypes alertType, EditableAreaAlertConfigWrapper calculationParentWrapper, User user)
        {
            //SetUserConfigForAlertFromcalculationParentWrapper
            var parentConfigAssnWithFrequency = calculationParentWrapper.GetUserAlertConfigsFor(alertType, false)[user];
            UserConfigsForAlertTypes[alertType][user].SetCheckboxState(parentConfigAssnWithFrequency.CheckboxState, false);
            UserConfigsForAlertTypes[alertType][user].SetFrequency(parentConfigAssnWithFrequency.NotificationFrequency, false);

            if (calculationParent.ContainsKey(alertType))
            {
                calculationParent.Remove(alertType);
            }

            // The ancestor becomes the calculation parent only if its area has an assignment of
            // its own. Otherwise the link stays cleared and the area later reads as FromChild.
            if (calculationParentWrapper.associatedArea.GetAreaAlertConfigAssnFor(alertType) != null)
            {
                calculationParent.Add(alertType, calculationParentWrapper);
            }

            //For all children
            foreach (Area childArea in associatedArea.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).ApplyToThisAndChildren(alertType, calculationParentWrapper, user);
            }
        }

        /// <summary>
        /// Walks up from an area, re-aggregating one user's state while the values keep changing.
        /// Once a level is unchanged, the ancestors above switch to removeOnly, which only drops
        /// their calculationParent entry and stops at the first ancestor without one. For example,
        /// if re-aggregation changes this area, the parent aggregates too; if not, the parent and
        /// those above are only unlinked.
        /// </summary>
        internal void AggregateAndRemoveCalculationParent(AlertTypes alertType, User user, bool removeOnly)
        {
            bool aggregationMade = false;

            if (removeOnly)
            {
                if (calculationParent.ContainsKey(alertType))
                    calculationParent.Remove(alertType);
                else
                    return;
            }
            else
            {
                //Aggregate
                aggregationMade = AggregateChildAreaWrappers(alertType, user);
            }

            //Don't aggregate in case of removeOnly (i.e. in case of remove methods)
            if ((associatedArea.BelridorParent as Area) != null)
            {
                if (aggregationMade) // If aggregation has changed at this level, the change will have to keep going up, so we can't remove the calculation parent in this case!
                {
                    ((associatedArea.BelridorParent as Area).AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).AggregateAndRemoveCalculationParent(alertType, user, false);
                }
                else // if no aggregation has changed, then we can just remove the calculation parent flag for edges above this level
                {
                    ((associatedArea.BelridorParent as Area).AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).AggregateAndRemoveCalculationParent(alertType, user, true);
                }
            }
        }

        //If tri, stays tri.
        //If zero-one, so if F,F -> stays F, if T,T -> stays T, if T,F changed to tri
        private bool AggregateChildAreaWrappers(AlertTypes alertType, User user)
        {
            //Aggregate User Config
            UserNotificationFrequency? newCalFrequencyNullable = UserConfigsForAlertTypes[alertType][user].NotificationFrequencyNullable;
            // Recomputes one user's entry from the children, starting from the first child. Any
            // differing enable state makes the result null (mixed), and any differing frequency
            // among enabled or mixed children makes it MixedFrequency; disabled children report a
            // null frequency and are skipped. For example, children (true, Normal) and (false)
            // give null and Normal. Returns true only when this wrapper's entry changed.
            bool? newCalEnabled = UserConfigsForAlertTypes[alertType][user].CheckboxState;

            // The first child seeds the comparison, so the loop's first pass compares it with
            // itself and changes nothing.
            UserNotificationFrequency? otherCalFrequencyNullable = associatedArea.GetAreas()[0].AreaAlertConfigWrapper.UserConfigsForAlertTypes[alertType][user].NotificationFrequencyNullable;
            bool? otherCalEnabled = associatedArea.GetAreas()[0].AreaAlertConfigWrapper.UserConfigsForAlertTypes[alertType][user].CheckboxState;

            foreach (Area childArea in associatedArea.GetAreas())
            {
                UserNotificationFrequency? thisCalFrequencyNullable = (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).UserConfigsForAlertTypes[alertType][user].NotificationFrequencyNullable;
                bool? thisCalEnabled = (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).UserConfigsForAlertTypes[alertType][user].CheckboxState;

                //If frequency is null for the previous area, so be it otherwise if frequency is different, its a mixed frequency as we are dealing with the second area onwards
                if (otherCalFrequencyNullable == null)
                {
                    otherCalFrequencyNullable = thisCalFrequencyNullable;
                }
                else
                {
                    if (thisCalFrequencyNullable != null && thisCalFrequencyNullable != otherCalFrequencyNullable)
                    {
                        otherCalFrequencyNullable = UserNotificationFrequency.Mixed;
                    }
                }

                //If user is selected in one area and not in other we have mixed user enable state
                if (thisCalEnabled != otherCalEnabled)
                {
                    otherCalEnabled = null;
                }

                // Once both values are mixed, no later child can change the result, so the loop
                // stops.
                if ((otherCalEnabled == null) && (otherCalFrequencyNullable == UserNotificationFrequency.Mixed))
                {
                    break;
                }
            }

            //Remove Calculate Parentness as we are no longer doing calulation from Parent
            if (calculationParent.ContainsKey(alertType))
            {
                calculationParent.Remove(alertType);
            }

            // Set needed ConfigsForAlertType object.
            if ((newCalEnabled != otherCalEnabled) || (newCalFrequencyNullable != otherCalFrequencyNullable))
            {
                // The false argument keeps the change in memory only. Setting false here also
                // resets the frequency to the default.
                UserConfigsForAlertTypes[alertType][user].SetCheckboxState(otherCalEnabled, false);
                //If Calculated Frequency is null so leave it here on the current user state
                if (otherCalFrequencyNullable != null)
                {
                    UserConfigsForAlertTypes[alertType][user].SetFrequency((UserNotificationFrequency)otherCalFrequencyNullable, false);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Hides the base event with one of the same name. OnUserConfigWrapperUpdated below raises
        /// this one with null event data.
        /// </summary>
        public new event EventHandler UserConfigWrapperUpdated;

        /// <summary>
        /// Gives the user a default entry, unchecked with Normal frequency, under every alert type
        /// present, and raises the update event once per type.
        /// </summary>
        internal void AddUserWrapperFor(User user)
        {
            foreach (var userConfigurationAssignment in userAlertConfigs)
            {
                userConfigurationAssignment.Value.Add(user, new UserFrequencyWrapper(user, this, userConfigurationAssignment.Key));
                OnUserConfigWrapperUpdated();
            }
        }

        /// <summary>
        /// Removes the user's entry wherever it exists, raising the event once for each type it is
        /// removed from.
        /// </summary>
        internal void RemoveUserWrapperFor(User user)
        {
            foreach (var userConfigurationAssignment in userAlertConfigs)
            {
                if (IsUserPresentInDictionary(user, userConfigurationAssignment.Value))
                {
                    userConfigurationAssignment.Value.Remove(user);
                    OnUserConfigWrapperUpdated();
                }
            }
        }

        /// <summary>
        /// For each type where the user is checked, RemoveUser runs as a primary call before the
        /// entry is marked Invalid, so stored assignments and ancestors are updated. A mixed (null)
        /// state is only marked Invalid.
        /// </summary>
        internal void Invalidate(User user)
        {
            foreach (var userConfigurationAssignment in userAlertConfigs)
            {
                var alertType = userConfigurationAssignment.Key;

                if (IsUserPresentInDictionary(user, userConfigurationAssignment.Value))
                {
                    if (userConfigurationAssignment.Value[user].CheckboxState == true)
                    {
                        RemoveUser(alertType, user, true);
                    }

                    userConfigurationAssignment.Value[user].UserAccess = UserFrequencyWrapper.UserAccessStatus.Invalid;
                }
            }
        }

        /// <summary>
        /// Only marks existing entries Valid; nothing that Invalidate removed is re-enabled.
        /// </summary>
        internal void SetValid(User user)
        {
            foreach (var userConfigurationAssignment in userAlertConfigs)
            {
                if (IsUserPresentInDictionary(user, userConfigurationAssignment.Value))
                {
                    userConfigurationAssignment.Value[user].UserAccess = UserFrequencyWrapper.UserAccessStatus.Valid;
                }
            }
        }

        internal override void OnUserConfigWrapperUpdated()
        {
            if (UserConfigWrapperUpdated != null)
                UserConfigWrapperUpdated(this, null);
        }

        /// <summary>
        /// Reports the area id and the route GetCalculationType picks for the alert type.
        /// </summary>
        public override string ToString(AlertTypes alertType)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("[AssociatedAreaId = " + associatedArea.Id + ", CalculatedFrom = " + GetCalculationType(alertType) + "]");
            
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes each alert type and its calculation parent to the debug output, indented by level
        /// tabs.
        /// </summary>
        public void printCalculationParentDictionary(int level = 0)
        {
            foreach (var dicEntry in calculationParent)
            {
                for (int i = 0; i < level; i++)
                {
                    System.Diagnostics.Debug.Write("\t");
                }

                System.Diagnostics.Debug.WriteLine(dicEntry.Key.ToString() + " -> " + dicEntry.Value.ToString());
            }
        }
    }
}
