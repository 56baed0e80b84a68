/*
 * Answers account questions against Windows directory stores through
 * System.DirectoryServices.AccountManagement. It covers context reachability, credential checks,
 * user and group existence, group membership and users' names. Every public lookup builds a fresh
 * PrincipalContext through SetContext from a ContextTypeEnum and a name, then finds users by SAM
 * account name and groups by name. When no context can be built, Boolean checks return false,
 * collection getters return null and GetFirstAndLastName returns empty strings, so callers must
 * check results rather than catch exceptions. GetComputerDomain calls netapi32 directly instead.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices.AccountManagement;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.Infrastructure.ActiveDirectoryFramework
{
    public static class ActiveDirectory
    {
        /// <summary>
        /// NetWkstaGetInfo allocates the result buffer itself and returns its address in info; that
        /// buffer has to be released with NetApiBufferFree. CharSet.Auto picks the Unicode entry
        /// point on Windows, which matches the LPWStr string fields of WKSTA_INFO_100.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Auto)]
        private static extern int NetWkstaGetInfo(string server, int level, out IntPtr info);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr pBuf);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class WKSTA_INFO_100
        {
#pragma warning disable CA1051, CS0169, CS0414
            public int wki100_platform_id;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string wki100_computername;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string wki100_langroup;
            public int wki100_ver_major;
            public int wki100_ver_minor;
#pragma warning restore CA1051, CS0169, CS0414
        }

        /// <summary>
        /// Verifies if the local machine is present in the mentioned context
        /// </summary>
        /// <param name="activeDirectoryContextType">Context type</param>
        /// <param name="activeDirectoryContextName">Identifier to the context</param>
        /// <returns>Wheather the verification is true or false</returns>
        public static bool ValidateContext(ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            // True exactly when SetContext returns a context: the context type is one of the three
            // known values and the PrincipalContext constructor threw neither
            // PrincipalServerDownException nor COMException. The context is built only for this
            // test and then disposed.
            using (PrincipalContext principalContext = SetContext(activeDirectoryContextType, activeDirectoryContextName))
            {
                return (principalContext != null);
            }
        }

        /// <summary>
        /// Validates credentials against domain/machine/application
        /// </summary>
        /// <param name="userName">The user name to be validated</param>
        /// <param name="password">The password of the user to be validated</param>
        /// <param name="activeDirectoryContextType">The type of context like Domain/ApplicationDirectory/Machine</param>
        /// <param name="activeDirectoryContextName">User identifier associated with the context</param>
        /// <returns>Indicates whether authentication is success or failure</returns>
        public static bool ValidateLogin(string userName, string password, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            using (PrincipalContext principalContext = SetContext(activeDirectoryContextType, activeDirectoryContextName))
            {
                // The && short-circuits, so ValidateCredentials never runs without a context.
                // Negotiate lets Windows choose Kerberos or NTLM. Exceptions thrown by
                // ValidateCredentials itself are not caught here and reach the caller.
                return (principalContext != null) && principalContext.ValidateCredentials(userName, password, ContextOptions.Negotiate);
            }
        }

        /// <summary>
        /// Verifies if the mentioned user is present in the specified context
        /// </summary>
        /// <param name="userName">The user name to be validated</param>
        /// <param name="activeDirectoryContextType">The type of context like Domain/ApplicationDirectory/Machine</param>
        /// <param name="activeDirectoryContextName">User identifier associated with the context</param>
        /// <returns>Indicates whether the specified user is present in my current context</returns>
        /// <remarks>If the user name is having domain specifications then validate if the user is present in the 
        /// specified domain irrespective of Context Type<remarks>
        public static bool ValidateUser(string userName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            UserPrincipal userPrincipal = null;
            // Only the Boolean is used; the principal returned through the out argument is
            // disposed.
            bool isValid = CheckUserIsValid(userName, activeDirectoryContextType, activeDirectoryContextName, out userPrincipal);
            DisposePrincipal(userPrincipal);
            return isValid;
        }

        /// <summary>
        /// Check if the group exists in the given context
        /// </summary>
        /// <param name="groupName">Group name to be validated</param>
        /// <param name="activeDirectoryContextType">The context in which the group is verified</param>
        /// <param name="activeDirectoryContextName">The instance of the context to verify a group</param>
        /// <returns>true if group is found in the specified context way, false otherwise</returns>
        public static bool ValidateGroup(string groupName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            GroupPrincipal groupPrincipal = null;
            bool isValid = CheckGroupIsValid(groupName, activeDirectoryContextType, activeDirectoryContextName, out groupPrincipal);
            DisposePrincipal(groupPrincipal);
            return isValid;
        }

        /// <summary>
        /// Check if the given user belongs to the mentioned group
        /// </summary>
        /// <param name="userName">Name of the user to check against the group</param>
        /// <param name="ContextTypeEnum">The type of context to examine the user</param>
        /// <param name="ContextName">Name of the context to validate</param>
        /// <param name="groupName">Name of the group to validate against the user</param>
        /// <returns>true if the user is found in the specified group, false otherwise</returns>
        public static bool ValidateUserInGroup(string userName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName, string groupName)
        {
            GroupPrincipal groupPrincipal = null;
            // The group must exist before the user is looked up. Each of the two checks builds its
            // own PrincipalContext, so one call contacts the store at least twice.
            if (CheckGroupIsValid(groupName, activeDirectoryContextType, activeDirectoryContextName, out groupPrincipal))
            {
                DisposePrincipal(groupPrincipal);
                UserPrincipal userPrincipal = null;
                if (CheckUserIsValid(userName, activeDirectoryContextType, activeDirectoryContextName, out userPrincipal))
                {
                    try
                    {
                        // GetAuthorizationGroups returns the security groups the user belongs to,
                        // nested ones included, so membership through an intermediate group counts.
                        // Names are compared ignoring case, so a group named "Admins" matches a
                        // groupName of "admins" in this comparison.
                        foreach (Principal result in userPrincipal.GetAuthorizationGroups())
                        {
                            if (string.Equals(result.Name, groupName, StringComparison.OrdinalIgnoreCase))
                                return true;
                        }
                        // The user exists, but no authorization group carries that name.
                        return false;
                    }
                    finally
                    {
                        DisposePrincipal(userPrincipal);
                    }
                }
            }
            // A missing group, a missing user and an unavailable context all end here with the
            // same false.
            return false;
        }

        /// <summary>
        /// Fetch all the users present in the group
        /// </summary>
        /// <param name="groupName">Group in which we need all the users</param>
        /// <param name="activeDirectoryContextType">The context type we are checking against.</param>
        /// <param name="activeDirectoryContextName">The context name we are validating against.</param>
        /// <returns>Collection of all group members</returns>
        public static ReadOnlyCollection<string> GetUsersInGroup(string groupName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            GroupPrincipal groupPrincipal = null;
            if (CheckGroupIsValid(groupName, activeDirectoryContextType, activeDirectoryContextName, out groupPrincipal))
            {
                // Passing true makes GetMembers recurse into nested groups, so members of member
                // groups are listed too. Only each principal's Name is kept by the conversion.
                try
                {
                    return ConvertSearchResultsToReadOnlyCollection(groupPrincipal.GetMembers(true));
                }
                finally
                {
                    DisposePrincipal(groupPrincipal);
                }
            }
            // Null, not an empty collection, means the group was not found or no context could be
            // built. An existing group without members yields an empty collection.
            return null;
        }

        /// <summary>
        /// Fetch all the groups our user is part of
        /// </summary>
        /// <param name="userName">The user name we like to get all the groups for</param>
        /// <param name="activeDirectoryContextType">The context type we are checking against.</param>
        /// <param name="activeDirectoryContextName">The context name we are validating against.</param>
        /// <returns>Collection of all user groups</returns>
        public static ReadOnlyCollection<string> GetCompleteUserGroups(string userName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            UserPrincipal userPrincipal = null;
            if (CheckUserIsValid(userName, activeDirectoryContextType, activeDirectoryContextName, out userPrincipal))
            {
                // GetAuthorizationGroups includes nested security groups, unlike GetGroups in
                // GetBaseUserGroups. For a user in group A where A is in group B, this returns A
                // and B if both are security groups, while GetBaseUserGroups returns only A.
                try
                {
                    return ConvertSearchResultsToReadOnlyCollection(userPrincipal.GetAuthorizationGroups());
                }
                finally
                {
                    DisposePrincipal(userPrincipal);
                }
            }
            return null;
        }

        /// <summary>
        /// Fetch the base groups our user is part of. ie., direct parent groups
        /// </summary>
        /// <param name="userName">The user name we like to get all the groups for</param>
        /// <param name="activeDirectoryContextType">The context type we are checking against.</param>
        /// <param name="activeDirectoryContextName">The context name we are validating against.</param>
        /// <returns>Collection of all user groups</returns>
        public static ReadOnlyCollection<string> GetBaseUserGroups(string userName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            UserPrincipal userPrincipal = null;
            if (CheckUserIsValid(userName, activeDirectoryContextType, activeDirectoryContextName, out userPrincipal))
            {
                try
                {
                    return ConvertSearchResultsToReadOnlyCollection(userPrincipal.GetGroups());
                }
                finally
                {
                    DisposePrincipal(userPrincipal);
                }
            }
            // Null for an unknown user or an unavailable context, as in the other getters.
            return null;
        }

        /// <summary>
        /// The the First and Last name of the specified user in the given context
        /// </summary>
        /// <param name="objectName">The name of the object for which the firstname and lastname are sought</param>
        /// <param name="firstName">Returns the first name of the user</param>
        /// <param name="lastName">Returns the last name of the user</param>
        /// <param name="activeDirectoryContextType">In which context we are finding the user presence(Domain/Machine/ApplicationDirectory)</param>
        /// <param name="activeDirectoryContextName">The name of the context for ex: if machine is the type then the machine name would be put here</param>
        public static void GetFirstAndLastName(string objectName, out string firstName, out string lastName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            // This first context only checks reachability and is disposed by ValidateContext;
            // CheckUserIsValid then builds its own context for the lookup.
            if (ValidateContext(activeDirectoryContextType, activeDirectoryContextName))
            {
                UserPrincipal userPrincipal = null;
                if (CheckUserIsValid(objectName, activeDirectoryContextType, activeDirectoryContextName, out userPrincipal))
                {
                    firstName = userPrincipal.GivenName;
                    lastName = userPrincipal.Surname;
                    DisposePrincipal(userPrincipal);
                    return;
                }
            }
            // Every failed path sets both out parameters to empty strings, so callers cannot tell
            // a missing user from an unreachable context.
            firstName = string.Empty;
            lastName = string.Empty;
        }

        /// <summary>
        /// Gets the domain name of the computer
        /// </summary>
        /// <returns>Domain Name</returns>
        public static string GetComputerDomain()
        {
            IntPtr buffer = IntPtr.Zero;
            // A null server asks about the local computer; level 100 selects the WKSTA_INFO_100
            // layout declared above.
            int retVal = NetWkstaGetInfo(null, 100, out buffer);
            // A non-zero value is a Win32 error code, which Win32Exception turns into a system
            // error message.
            if (retVal != 0)         // anything but 0 is an error
                throw new Win32Exception(retVal);
            // PtrToStructure copies the native strings into managed ones, so domain stays valid
            // after the buffer is freed. wki100_langroup holds the name of the domain or workgroup
            // the computer belongs to.
            string domain = ((WKSTA_INFO_100)Marshal.PtrToStructure(buffer, typeof(WKSTA_INFO_100))).wki100_langroup;
            // Must come after the copy above, never before it.
            NetApiBufferFree(buffer);
            return domain;
        }

        #region Private Methods
        /// <summary>
        /// Sets the context of the search based on the parameters passed.
        /// </summary>
        /// <param name="activeDirectoryContextType">Type of search context. values are Domain,Machine and ApplicationDirectory</param>
        /// <param name="activeDirectoryContextName">Name of the search context to search in</param>
        /// <returns>New context is initialized and returned</returns>
        private static PrincipalContext SetContext(ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName)
        {
            // Returns a new context on every call. Only PrincipalServerDownException and
            // COMException are turned into null; any other exception from the PrincipalContext
            // constructor propagates to the public method that called this one.
            try
            {
                switch (activeDirectoryContextType)
                {
                    case ContextTypeEnum.Domain:
                        return new PrincipalContext(ContextType.Domain, activeDirectoryContextName);
                    case ContextTypeEnum.Machine:
                        return new PrincipalContext(ContextType.Machine, activeDirectoryContextName);
                    case ContextTypeEnum.ApplicationDirectory:
                        return new PrincipalContext(ContextType.ApplicationDirectory, activeDirectoryContextName);
                    // A ContextTypeEnum value outside the three handled members gives null, which
                    // every caller treats as failure.
                    default:
                        return null;
                }
            }
            catch (PrincipalServerDownException)
            {
                return null;
            }
            catch (COMException)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks if the mentioned user is present in the specified context.
        /// </summary>
        /// <param name="userName">Name of the user to be searched</param>
        /// <param name="activeDirectoryContextType">Type of search context. values are Domain,Machine and ApplicationDirectory</param>
        /// <param name="activeDirectoryContextName">Name of the search context to search in</param>
        /// <param name="userPrincipal">UserPrincipal object if found in the Active directory or null is assigned</param>
        /// <returns>Returns if the UserPrincipal object if user is found else Null</returns>
        private static bool CheckUserIsValid(string userName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName, out UserPrincipal userPrincipal)
        {
            PrincipalContext principalContext = SetContext(activeDirectoryContextType, activeDirectoryContextName);
            if (principalContext != null)
            {
                // Looks up by SAM account name only. FindByIdentity returns null when nothing
                // matches and throws MultipleMatchesException, which is not caught here, if
                // several principals match.
                userPrincipal = UserPrincipal.FindByIdentity(principalContext, IdentityType.SamAccountName, userName);
                if (userPrincipal == null)
                    principalContext.Dispose();

                return userPrincipal != null;
            }
            // The out parameter must be assigned on every path; null here means no context was
            // available.
            userPrincipal = null;
            return false;
        }

        /// <summary>
        /// Validate the group in the given active directory context type.
        /// </summary>
        /// <param name="groupName">The group name to validate.</param>
        /// <param name="activeDirectoryContextType">Type with which the group needs to validated</param>
        /// <param name="activeDirectoryContextName">The context name we are validating against.</param>
        /// <param name="groupPrincipal">GroupPrincipal to be converted and returned out.</param>
        /// <returns>if the group is valid then return the GroupPrincipal object otherwise null</returns>
        private static bool CheckGroupIsValid(string groupName, ContextTypeEnum activeDirectoryContextType, string activeDirectoryContextName, out GroupPrincipal groupPrincipal)
        {
            PrincipalContext principalContext = SetContext(activeDirectoryContextType, activeDirectoryContextName);
            if (principalContext != null)
            {
                // Groups are looked up by name, while users are looked up by SAM account name, so
                // the two kinds of identifier are not interchangeable between these helpers.
                groupPrincipal = GroupPrincipal.FindByIdentity(principalContext, IdentityType.Name, groupName);
                if (groupPrincipal == null)
                    principalContext.Dispose();

                return groupPrincipal != null;
            }
            groupPrincipal = null;
            return false;
        }

        /// <summary>
        /// Convert search results to a readonly collection.
        /// </summary>
        /// <param name="results">The PrincipalSearchResults to be converted</param>
        /// <returns>Converted Read only collection of PrincipalSearchResults</returns>
        private static ReadOnlyCollection<string> ConvertSearchResultsToReadOnlyCollection(PrincipalSearchResult<Principal> results)
        {
            // Names are collected in the order the results are enumerated. AsReadOnly wraps the
            // list, so callers cannot add or remove entries.
            var convertedResult = new List<string>();
            using (results)
            {
                foreach (Principal result in results)
                {
                    convertedResult.Add(result.Name);
                }
            }
            return convertedResult.AsReadOnly();
        }

        /// <summary>
        /// Disposes a principal found by the helpers above together with its context.
        /// </summary>
        /// <param name="principal">The principal to dispose, or null</param>
        private static void DisposePrincipal(Principal principal)
        {
            if (principal == null)
                return;
            PrincipalContext principalContext = principal.Context;
            principal.Dispose();
            if (principalContext != null)
                principalContext.Dispose();
        }
        #endregion
    }
}
