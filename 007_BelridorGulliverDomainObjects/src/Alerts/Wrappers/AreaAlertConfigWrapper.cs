/*
 * Caches, per alert type, one wrapper per alert-permitted user that records that user's
 * notification frequency and checkbox state for one area. When a type is requested and not yet
 * cached, calculation through the subclass's Calculate starts from the domain's root area wrapper.
 * Aggregate is the helper for combining dictionaries: it copies the first one it gets and merges
 * later ones user by user. ConstructUserAlertConfigs turns one area alert association's stored
 * configuration into such a dictionary, starting from empty wrappers for all alert-allowed users.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.Alerts.Wrappers
{
    public abstract class AreaAlertConfigWrapper
    {
        public Dictionary<AlertTypes, Dictionary<User, UserFrequencyWrapper>> UserConfigsForAlertTypes
        {
            get { return userAlertConfigs; }
        }

        protected Area associatedArea;
        public Area AssociatedArea { get { return associatedArea; } }
        /// <summary>
        /// Per alert type, one wrapper per user; filled through Aggregate and
        /// CloneUserAlertConfigDictionary.
        /// </summary>
        protected Dictionary<AlertTypes, Dictionary<User, UserFrequencyWrapper>> userAlertConfigs = new Dictionary<AlertTypes, Dictionary<User, UserFrequencyWrapper>>();

        public AreaAlertConfigWrapper(Area area)
        {
            this.associatedArea = area;
        }

        /// <summary>
        /// Public callers get results for enabled alert types only.
        /// </summary>
        public Dictionary<User, UserFrequencyWrapper> GetUserAlertConfigsFor(AlertTypes alertType)
        {
            return GetUserAlertConfigsFor(alertType, true);
        }

        internal Dictionary<User, UserFrequencyWrapper> GetUserAlertConfigsFor(AlertTypes alertType, bool enabledAlertTypesOnly)
        {
            // Return empty dictionary if alert type is disabled and caller ask for only enabled alert types.
            if (enabledAlertTypesOnly && !IsAlertEnabled(alertType))
            {
                // A new empty dictionary on every call; it is not cached, so the type is looked up
                // again once it is enabled.
                return new Dictionary<User, UserFrequencyWrapper>();
            }

            if (!this.UserConfigsForAlertTypes.ContainsKey(alertType))
            {
                // Calculation starts at the domain's root area, not at this area; the lookup below
                // expects it to have stored an entry for alertType on this wrapper.
                this.associatedArea.Domain.RootArea.AreaAlertConfigWrapper.Calculate(alertType);
            }

            return this.UserConfigsForAlertTypes[alertType];
        }

        protected abstract void Calculate(AlertTypes alertType);

        /// <summary>
        /// Merges another area's per-user wrappers into this wrapper's entry for alertType; the
        /// first call copies them, and later calls need every user in wrappers to be present
        /// already. A frequency fills an empty one, two different frequencies become
        /// GroupCollision, and differing checkbox states become null. Example: U at X checked here
        /// and U at Y unchecked in wrappers gives GroupCollision and null.
        /// </summary>
        protected void Aggregate(Dictionary<User, UserFrequencyWrapper> wrappers, AlertTypes alertType)
        {
            if (!this.UserConfigsForAlertTypes.ContainsKey(alertType))
            {
                CloneUserAlertConfigDictionary(wrappers, alertType);
                return;
            }

            foreach (var userFreqDictPair in wrappers)
            {
                UserNotificationFrequency? existingFrequency = UserConfigsForAlertTypes[alertType][userFreqDictPair.Key].NotificationFrequencyNullable;
                UserNotificationFrequency? newFrequency = userFreqDictPair.Value.NotificationFrequencyNullable;

                if (existingFrequency == null)
                {
                    if (newFrequency != null)
                    {
                        this.UserConfigsForAlertTypes[alertType][userFreqDictPair.Key].SetFrequency(newFrequency.Value, false);
                    }
                }
                else
                {
                    // Once GroupCollision is set, any later different frequency keeps it; a null
                    // new frequency never changes the existing one.
                    if (newFrequency != null && existingFrequency != newFrequency)
                        this.UserConfigsForAlertTypes[alertType][userFreqDictPair.Key].SetFrequency(UserNotificationFrequency.GroupCollision, false);

                }
                bool? chkbox = UserConfigsForAlertTypes[alertType][userFreqDictPair.Key].CheckboxState;
                if (chkbox != userFreqDictPair.Value.CheckboxState)
                    this.UserConfigsForAlertTypes[alertType][userFreqDictPair.Key].SetCheckboxState(null, false);
            }
        }

        protected bool IsUserPresentInDictionary(User user, Dictionary<User, UserFrequencyWrapper> dictionary)
        {
            // False for a null dictionary instead of throwing.
            return dictionary != null && dictionary.TryGetValue(user, out UserFrequencyWrapper _);
        }

        protected bool IsAlertEnabled(AlertTypes alertType)
        {
            return Project.Fetch().AlertSettings.GetAlertConfigurationFor(alertType).IsEnabled;
        }

        protected Dictionary<User, UserFrequencyWrapper> ConstructUserAlertConfigs(AreaAlertConfigurationAssociation aaca, AlertTypes alertType)
        {
            // Every alert-allowed user starts with an empty wrapper, and users in the assigned
            // configuration get a ticked checkbox and their stored frequency. Each associated user
            // must be one of these keys for the indexer to find it.
            Dictionary<User, UserFrequencyWrapper> userFreqWrapperDict = CreateEmptyUserConfigWrappersDictionaryFor(alertType);
            UserAreaAlertConfiguration assignedUserAreaAlertConfig = aaca.GetAssociatedUserAreaAlertConfig();
            if (assignedUserAreaAlertConfig != null)
            {
                foreach (UserAreaAlertConfigurationAssociation userAreaAlertConfigAssociation in assignedUserAreaAlertConfig.GetChildUserAreaAlertConfigurationAssociationList())
                {
                    User user = userAreaAlertConfigAssociation.UserAlertConfigurationAssignedTo.BelridorParent as User;
                    userFreqWrapperDict[user].SetCheckboxState(true, false);
                    userFreqWrapperDict[user].SetFrequency(userAreaAlertConfigAssociation.UserAlertConfigurationAssignedTo.UserNotificationFrequency, false);
                }
            }
            return userFreqWrapperDict;
        }

        /// <summary>
        /// Creates a new Dictionary full of empty UserFrequencyWrappers.
        /// </summary>
        protected Dictionary<User, UserFrequencyWrapper> CreateEmptyUserConfigWrappersDictionaryFor(AlertTypes alertType)
        {
            Dictionary<User, UserFrequencyWrapper> userFreqWrapperDict = new Dictionary<User, UserFrequencyWrapper>();
            foreach (User user in Project.Fetch().GetUsers())
            {
                // Users without the AllowAlert flag get no wrapper, so they never appear in these
                // dictionaries.
                if ((user.AccessType & GulliverApplicationId.AlertServer) == GulliverApplicationId.AlertServer) // If user doesn't have permission to receive alerts, don't add the UserFrequencyWrapper.
                {
                    userFreqWrapperDict.Add(user, new UserFrequencyWrapper(user, this, alertType));
                }
            }

            return userFreqWrapperDict;
        }

        protected void CloneUserAlertConfigDictionary(Dictionary<User, UserFrequencyWrapper> userFreqWrapperDict, AlertTypes alertType)
        {
            Dictionary<User, UserFrequencyWrapper> tmp = new Dictionary<User, UserFrequencyWrapper>();
            foreach (var user in userFreqWrapperDict)
            {
                // Fresh wrappers owned by this instance, with the same user, alert type, frequency
                // and checkbox state, so later merges change these copies and not the source's
                // objects.
                UserFrequencyWrapper wrapper = new UserFrequencyWrapper(user.Key, this, user.Value.AlertType, user.Value.NotificationFrequency, user.Value.CheckboxState);
                tmp.Add(user.Key, wrapper);
            }

            if (!this.userAlertConfigs.ContainsKey(alertType))
            {
                this.userAlertConfigs.Add(alertType, new Dictionary<User, UserFrequencyWrapper>());
            }

            // Replaces any earlier dictionary for this alert type.
            this.userAlertConfigs[alertType] = tmp;
        }

        internal virtual void OnUserConfigWrapperUpdated()
        {
            throw new NotImplementedException();
        }

        internal virtual Area AddUser(AlertTypes alertType, User user, UserNotificationFrequency? frequency, bool primaryCall)
        {
            throw new NotImplementedException();
        }

        internal virtual Area RemoveUser(AlertTypes alertType, User user, bool primaryCall)
        {
            throw new NotImplementedException();
        }

        public virtual string ToString(AlertTypes alertType)
        {
            throw new NotImplementedException("Intentionally empty");
        }

        public override string ToString()
        {
            // Shows only the associated area's name.
            return "[AssociatedArea = " + this.associatedArea.Name + "]";
        }
    }
}
