/*
 * Finds or creates the shared user-area alert configuration that an area alert association should
 * point to after one user's notification frequency is set, widened, narrowed or removed. All
 * shared configurations live in the project's first domain, used as the root. Each one is a set of
 * associations to per-user-and-frequency configurations obtained from
 * UserAlertConfigurationFlyweightFactory. Every operation first searches the root's configurations
 * for one whose associations already match the wanted result by count and content, and reuses it;
 * only when none matches does it edit the current configuration in place (when no other area uses
 * it) or build a new copy in the root. AddUserAreaAlertConfiguration and
 * RemoveUserAreaAlertConfiguration work out the target frequency with flag arithmetic and hand off
 * to ReplaceUserAreaAlertConfiguration or RemoveUserAreaAlertConfigurationInternal, and none of
 * them assigns the returned configuration to the passed association, which is left to the caller.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.DomainObjects.Alerts.Wrappers;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    /// <summary>
    /// Factory class whose job is to determine what objects are needed to satisfy user alert assignment requests and performs
    /// that operation, if needed.
    /// The idea is that we are in the end state now, and whenever user alert assignment happens this factory must
    /// act accordingly.
    /// </summary>
    internal class UserAreaAlertConfigurationFlyweightFactory
    {
        /// <summary>
        /// Private constructor: the class is used only through its static methods.
        /// </summary>
        private UserAreaAlertConfigurationFlyweightFactory() { }
        

        /// <summary>
        /// Reassigns alert frequency to an alert config and areaAlertConfig created to replace it exists else creates a new areaAlertConfig and makes the change.
        /// </summary>
        internal static UserAreaAlertConfiguration ReplaceUserAreaAlertConfiguration(AreaAlertConfigurationAssociation areaAlertConfig, User user, UserNotificationFrequency frequency)
        {  
            // Shared configurations are searched for and created in the project's first domain,
            // which serves as the root.
            Domain root = Project.Fetch().GetDomains()[0];
            // Per-user configuration for this exact user and frequency; the checks below compare
            // associations against it with ==.
            UserAlertConfiguration UserConfig = UserAlertConfigurationFlyweightFactory.GetUserAlertConfigurationFor(user, frequency);
            UserAreaAlertConfiguration userAreaAlertConfig = areaAlertConfig.UserAreaAlertConfigAssignedTo;
            
            if (userAreaAlertConfig == null) // No user assigned to the alert , no user Alert Configs associated
            {
                //look for existing areaAlertConfig with the specific user config
                //if not present, then create a new areaAlertConfig in the root domain with that user config and return it
                foreach (UserAreaAlertConfiguration userareaConfig in root.GetChildUserAreaAlertConfigurations())
                {
                    // A reusable configuration must hold exactly one association, and it must be
                    // UserConfig; a configuration that also covers other users would add those
                    // users to this area.
                    if (userareaConfig.GetChildUserAreaAlertConfigurationAssociationList().Count == 1)
                    {
                        if (userareaConfig.GetChildUserAreaAlertConfigurationAssociationList()[0].UserAlertConfigurationAssignedTo == UserConfig) //checking if it has areaConfig with one UserAlert with specified frequency and user matches
                            return userareaConfig;
                    }
                }
                // No single-user match exists, so a new root configuration holding only UserConfig
                // is created and returned.
                userAreaAlertConfig = root.AddUserAreaAlertConfiguration();
                userAreaAlertConfig.AddNewUserAreaAlertConfigurationAssociation(UserConfig);
                return userAreaAlertConfig;


            }
            else
            {
                ReadOnlyCollection<UserAreaAlertConfigurationAssociation> userAreaAlertConfigAssociationsList =
                    userAreaAlertConfig.GetChildUserAreaAlertConfigurationAssociationList();

                // The user's current association at whatever frequency; non-null means this call
                // swaps a frequency rather than adding a new user.
                UserAreaAlertConfigurationAssociation AlertConfigassociationRemoval = userAreaAlertConfigAssociationsList
                    .FirstOrDefault(f => f.UserAlertConfigurationAssignedTo.BelridorParent == user);
                // If the configuration already holds UserConfig, nothing changes and the same
                // configuration is returned.
                if (userAreaAlertConfigAssociationsList.FirstOrDefault(f => f.UserAlertConfigurationAssignedTo == UserConfig) != null)
                {
                    return userAreaAlertConfig;

                }

                // Expected size difference between a reusable candidate and the current
                // configuration: 0 when the user's association is swapped, 1 when the user is
                // added. Example: for current {A at x, B at y}, moving B to z looks for two
                // associations, adding C at z looks for three.
                int expAlertConfigAssociationsInfinal = (AlertConfigassociationRemoval != null) ? 0 : 1; 

                foreach (UserAreaAlertConfiguration userareaConfig in root.GetChildUserAreaAlertConfigurations())
                {
                   

                    if ((userareaConfig.GetChildUserAreaAlertConfigurationAssociationList().Count - userAreaAlertConfigAssociationsList.Count) == expAlertConfigAssociationsInfinal)
                    {
                        
                            // A candidate must contain UserConfig and, as judged by
                            // UserAreaAlertConfigurationAssociationComparer, have exactly one
                            // association not in the current list; for {A at x, B at y} with B
                            // moving to z, a root configuration {A at x, B at z} passes.
                            var checkUserConfigExistanceother= userareaConfig.GetChildUserAreaAlertConfigurationAssociationList().FirstOrDefault(f => f.UserAlertConfigurationAssignedTo == UserConfig);
                        if (checkUserConfigExistanceother != null)
                        {
                            var temp = userareaConfig.GetChildUserAreaAlertConfigurationAssociationList().Except(userAreaAlertConfigAssociationsList, new UserAreaAlertConfigurationAssociationComparer()).ToList();
                            if (temp.Count == 1)
                                return userareaConfig;
                        }

                    }
                        
                       
                
                }

                //did not find existing areaAlertConfig with the specific user config but we have more configurations
                //so we need to clone this userAreaCofig and make changes and setting this alert config to our areaAlertConfig
                

                if (userAreaAlertConfig.GetAssignedAreaAlertConfigurationAssociations().Count == 1)
                {
                    // Only one area association uses this configuration, so it is edited in place:
                    // UserConfig is added first, then the user's previous association, if any, is
                    // unassigned from its per-user configuration.
                    userAreaAlertConfig.AddNewUserAreaAlertConfigurationAssociation(UserConfig);
                    if (AlertConfigassociationRemoval!=null)
                    {
                        AlertConfigassociationRemoval.UserAlertConfigurationAssignedTo.UnassignUserAreaAlertConfigurationAssociation(AlertConfigassociationRemoval);
                    }
                    

                    return userAreaAlertConfig;
                }
                else
                {

                    // The configuration is shared with other areas, so it is left untouched and a
                    // new root configuration is built: every association except this user's is
                    // copied, then UserConfig is added.
                    UserAreaAlertConfiguration tempUserAreaAlertConfig = root.AddUserAreaAlertConfiguration();
                    foreach (UserAreaAlertConfigurationAssociation userAreaAlertConfigAssociation in userAreaAlertConfigAssociationsList)
                    {
                        if (userAreaAlertConfigAssociation.UserAlertConfigurationAssignedTo.BelridorParent != user)
                        {
                            tempUserAreaAlertConfig.AddNewUserAreaAlertConfigurationAssociation(
                                userAreaAlertConfigAssociation.UserAlertConfigurationAssignedTo);
                        }
                    }
                    tempUserAreaAlertConfig.AddNewUserAreaAlertConfigurationAssociation(UserConfig);
                    return tempUserAreaAlertConfig;
                }
            }
        }
        /// <summary>
        /// Adds frequencyToAdd to the user's current frequencies for this area. With no
        /// configuration, or no association for the user, the frequency is used as given; otherwise
        /// the flags are ORed, so a user at X who gets Y ends up at X|Y, and
        /// ReplaceUserAreaAlertConfiguration finds or makes the configuration for that combination.
        /// </summary>
        internal static UserAreaAlertConfiguration AddUserAreaAlertConfiguration(AreaAlertConfigurationAssociation areaAlertConfig, User user, UserNotificationFrequency frequencyToAdd)
        {
            UserAreaAlertConfiguration userAreaAlertConfig = areaAlertConfig.UserAreaAlertConfigAssignedTo;
            if(userAreaAlertConfig==null) //if no UserAreaAlertConfig is assigned
                return ReplaceUserAreaAlertConfiguration(areaAlertConfig, user, frequencyToAdd);
            var userAreaAlertConfigurationAssociation = userAreaAlertConfig.GetChildUserAreaAlertConfigurationAssociationList().FirstOrDefault(f => f.UserAlertConfigurationAssignedTo.BelridorParent == user);

            if(userAreaAlertConfigurationAssociation==null)//A alert config is asigned but user is not present
                return ReplaceUserAreaAlertConfiguration(areaAlertConfig, user, frequencyToAdd);

            
            UserNotificationFrequency finalFrequency=(userAreaAlertConfigurationAssociation.UserAlertConfigurationAssignedTo.UserNotificationFrequency) | frequencyToAdd;


            return ReplaceUserAreaAlertConfiguration(areaAlertConfig, user, finalFrequency);
        }
        /// <summary>
        /// if frequency is 0 then it will be removal of the user alert config assoction , can be called when datadrngDelte happen of the configAssociations
        /// it will assume the current Area is the base of which one areaAlertconfig we are going to remove
        /// </summary>
        internal static UserAreaAlertConfiguration RemoveUserAreaAlertConfiguration(AreaAlertConfigurationAssociation areaAlertConfig, User user, UserNotificationFrequency frequency=UserNotificationFrequency.None)
        {
            // A frequency of None removes the user entirely, whatever frequencies they hold.
            if(frequency==UserNotificationFrequency.None)
                return RemoveUserAreaAlertConfigurationInternal(areaAlertConfig, user);

            UserAreaAlertConfiguration userAreaAlertConfig = areaAlertConfig.UserAreaAlertConfigAssignedTo;
            if (userAreaAlertConfig != null)
            {
                var userAreaAlertConfigurationAssociation = userAreaAlertConfig.GetChildUserAreaAlertConfigurationAssociationList().FirstOrDefault(f => f.UserAlertConfigurationAssignedTo.BelridorParent == user);
                if (userAreaAlertConfigurationAssociation == null)//A alert config is assigned but user is not present
                    return userAreaAlertConfig;
                var userAlertConfig = userAreaAlertConfigurationAssociation.UserAlertConfigurationAssignedTo;
                // Removing exactly the user's whole frequency also removes the user.
                if (userAlertConfig.UserNotificationFrequency == frequency)
                    userAreaAlertConfig = RemoveUserAreaAlertConfigurationInternal(areaAlertConfig, user);
                else if (userAlertConfig.UserNotificationFrequency != frequency && (userAlertConfig.UserNotificationFrequency & frequency) == frequency)
                {
                    // Here frequency is a strict subset of the user's flags, and clearing those
                    // bits keeps the rest, e.g. X|Y minus Y gives X. A frequency with bits the
                    // user lacks matches neither branch, and the configuration comes back
                    // unchanged.
                    UserNotificationFrequency finalFrequency = userAlertConfig.UserNotificationFrequency;
                    finalFrequency &= ~frequency;

                    // Remove areaalertconfig with all dtd and user assocications including the one which contains current user and current frequency. otherwise dtd association cleared only for the 
                    // current userconfig and as we replaceuseralert config in 2 steps replaceuser as areaalertconfig finalfrequency is not null, finalfrequeency alert association not clearing
                    userAreaAlertConfig = RemoveUserAreaAlertConfigurationInternal(areaAlertConfig, user, finalFrequency);
                    // Replace areaalertConfig with only final frequency config.
                    userAreaAlertConfig = ReplaceUserAreaAlertConfiguration(areaAlertConfig, user, finalFrequency);
                    
                }


            }
            
            // Null when the area association has no configuration.
            return userAreaAlertConfig;
        }

        /// <summary>
        /// Removes the user's association whatever its frequency. A non-None actualNeededFrequency
        /// marks the first step of a partial removal; with it the in-place edit below is skipped.
        /// </summary>
        internal static UserAreaAlertConfiguration RemoveUserAreaAlertConfigurationInternal(AreaAlertConfigurationAssociation areaAlertConfig, User user, UserNotificationFrequency actualNeededFrequency = UserNotificationFrequency.None)
        {
            Domain root = Project.Fetch().GetDomains()[0];
            UserAreaAlertConfiguration userAreaAlertConfig = areaAlertConfig.UserAreaAlertConfigAssignedTo;
            if (userAreaAlertConfig != null)
            {
                ReadOnlyCollection<UserAreaAlertConfigurationAssociation> userAreaAlertConfigAssociationsList =
                    userAreaAlertConfig.GetChildUserAreaAlertConfigurationAssociationList();

                UserAreaAlertConfigurationAssociation AlertConfigAssociationToBeRemoved = userAreaAlertConfigAssociationsList
                    .FirstOrDefault(f => f.UserAlertConfigurationAssignedTo.BelridorParent == user);
                if (AlertConfigAssociationToBeRemoved == null)//A alert config is assigned but user is not present
                    return userAreaAlertConfig; //return the same areaAlertConfig

                var UserConfigToBeRemoved = AlertConfigAssociationToBeRemoved.UserAlertConfigurationAssignedTo;
                // No per-user configuration to remove, so the current configuration is kept.
                if (UserConfigToBeRemoved == null)
                    return userAreaAlertConfig; //return the same areaAlertConfig

                foreach (UserAreaAlertConfiguration userareaConfig in root.GetChildUserAreaAlertConfigurations())
                {


                    if (userareaConfig.GetChildUserAreaAlertConfigurationAssociationList().Count ==
                        userAreaAlertConfigAssociationsList.Count
                        - 1) // if areaalert config removed alert assoctions are same as we are going to remove one user alert config association so count is 1 more than current existing means -1 to compare
                    {
                        // A match must lack the user at every frequency, and the single
                        // association of the current list missing from it must be the user's.
                        // Example: removing B from {A at x, B at y} reuses a root configuration {A
                        // at x}.
                        var checkUserConfigExistanceother = userareaConfig
                            .GetChildUserAreaAlertConfigurationAssociationList().FirstOrDefault(
                                f => f.UserAlertConfigurationAssignedTo.BelridorParent == user);
                        if (checkUserConfigExistanceother == null)
                        {
                            var temp = userAreaAlertConfigAssociationsList.Except(
                                userareaConfig.GetChildUserAreaAlertConfigurationAssociationList(),
                                new UserAreaAlertConfigurationAssociationComparer()).ToList();
                            if (temp.Count == 1 && temp[0].UserAlertConfigurationAssignedTo ==
                                UserConfigToBeRemoved)
                                return userareaConfig;
                        }

                    }

                }

                //did not find existing areaAlertConfig with the specific user config but we have more configurations
                //so we need to clone this userAreaConfig and make changes and setting this alert config to our areaAlertConfig
               
                if (userAreaAlertConfig.GetAssignedAreaAlertConfigurationAssociations().Count == 1 && actualNeededFrequency == UserNotificationFrequency.None)
                {
                    // Unshared configuration and full removal: the user's association is
                    // unassigned in place.
                    UserConfigToBeRemoved.UnassignUserAreaAlertConfigurationAssociation(AlertConfigAssociationToBeRemoved);
                    // A configuration already marked deleted yields null instead of itself.
                    if (userAreaAlertConfig.IsDeleted)
                    {
                        // this happened after data drng delete, where i want to remove the user AAc assication from root AAC only.
                        return null;

                    }
                    return userAreaAlertConfig;
                }
                // A configuration whose only association is the user's would be left empty, so
                // null is returned instead of a new empty configuration; this also covers a
                // partial removal for a lone user.
                if (userAreaAlertConfig.GetChildUserAreaAlertConfigurationAssociationList().Count == 1)
                {
                    // this happened after data drng delete, where i want to remove the user AAc assication from aac only.
                    return null;
                }
                else
                {
                    // Shared configuration, or a partial removal: a new root configuration copies
                    // every association except the user's, and the current configuration is not
                    // changed.
                    UserAreaAlertConfiguration tempUserAreaAlertConfig = root.AddUserAreaAlertConfiguration();
                    foreach (UserAreaAlertConfigurationAssociation userAreaAlertConfigAssociation in userAreaAlertConfigAssociationsList)
                    {
                        if (userAreaAlertConfigAssociation.UserAlertConfigurationAssignedTo != UserConfigToBeRemoved)
                        {
                            tempUserAreaAlertConfig.AddNewUserAreaAlertConfigurationAssociation(
                                userAreaAlertConfigAssociation.UserAlertConfigurationAssignedTo);
                        }
                    }
                    return tempUserAreaAlertConfig;

                }
            }
            // No configuration assigned: returns null.
            return userAreaAlertConfig;
        }
    }
}
