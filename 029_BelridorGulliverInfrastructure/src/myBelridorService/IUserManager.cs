/*
 * Declares the sign-in and user-profile contract: authenticating a new or current user, working
 * without internet, checking and requesting product authorization, removing user details and
 * signing out. It reads or replaces the current user record and sets the user's channels, raising
 * OnUserChannelsUpdated. It also creates and reads a per-machine id. The security and refresh
 * tokens are writable properties, so token state lives in the implementation and is shared by
 * every caller holding it. Omitting the argument to AuthenticateCurrentUser passes true.
 */
using System.Collections.Generic;
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    /// <summary>
    /// Results are AuthenticationService.AuthenticationResult values, whose Unknown member is 0, so
    /// an unassigned result reads as Unknown, not success. Three getters return a User:
    /// GetCurrentUser, GetCurrentUserFromLocalFile and GetActualCurrentUser. The contract alone
    /// does not tell them apart, so check the implementation before swapping one for another.
    /// Channels are passed as strings in a List, not as ChannelTypes flags.
    /// </summary>
    public interface IUserManager
    {
        /// <summary>
        /// Gets or sets the security token.
        /// </summary>
        /// <value>
        /// The security token.
        /// </value>
        string SecurityToken { get; set; }

        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>
        /// The refresh token.
        /// </value>
        string RefreshToken { get; set; }

        /// <summary>
        /// Occurs when [on user channels updated].
        /// </summary>
        event EventHandler<EventArgs> OnUserChannelsUpdated;

        /// <summary>
        /// Authenticates the new user.
        /// </summary>
        AuthenticationService.AuthenticationResult AuthenticateNewUser();

        /// <summary>
        /// Authenticates the without internet access.
        /// </summary>
        /// <param name="isAuthenticated">The is authenticated.</param>
        void AuthenticateWithoutInternetAccess(bool? isAuthenticated);

        /// <summary>
        /// Authenticates the current user.
        /// </summary>
        /// <param name="continueOnServerError">
        ///  if server error occurs continue using local copy
        /// </param>
        /// <returns></returns>
        AuthenticationService.AuthenticationResult AuthenticateCurrentUser(bool continueOnServerError = true);

        /// <summary>
        /// Determines whether [is user authorized for product].
        /// </summary>
        /// <returns></returns>
        bool IsUserAuthorizedForProduct();

        /// <summary>
        /// Requests the authorization for user for current product.
        /// </summary>
        /// <param name="survey">The survey.</param>
        /// <returns></returns>
        bool RequestAuthorizationForUserForCurrentProduct(SurveyInformation survey);

        /// <summary>
        /// Removes the user detail.
        /// </summary>
        /// <returns></returns>
        bool RemoveUserDetail();

        /// <summary>
        /// Singles the sign out.
        /// </summary>
        void SingleSignOut();

        /// <summary>
        /// Gets the current user.
        /// </summary>
        /// <returns></returns>
        User GetCurrentUser();

        /// <summary>
        /// Gets the current user from local file.
        /// </summary>
        /// <returns></returns>
        User GetCurrentUserFromLocalFile();

        /// <summary>
        /// Gets the actual current user.
        /// </summary>
        /// <returns></returns>
        User GetActualCurrentUser();

        /// <summary>
        /// Sets the current user.
        /// </summary>
        /// <param name="user">The user.</param>
        void SetCurrentUser(User user);

        /// <summary>
        /// Determines whether [is offline server mode user].
        /// </summary>
        /// <returns></returns>
        bool IsOfflineServerModeUser { get; }

        /// <summary>
        /// Determines whether [is current user a dummy user].
        /// </summary>
        /// <returns></returns>
        bool IsCurrentUserADummyUser();

        /// <summary>
        /// Determines whether [show device name in device palette for current user].
        /// </summary>
        /// <returns></returns>
        bool ShowDeviceNameInDevicePaletteForCurrentUser();

        /// <summary>
        /// Sets the user channels for the current product
        /// </summary>
        void SetUserChannelsForProduct();

        /// <summary>
        /// Sets the current user channels.
        /// </summary>
        /// <param name="channels">Channels to be set</param>
        void SetCurrentUserChannels(List<string> channels);

        /// <summary>
        /// Takes the reference id as a plain string and returns nothing, so failure can surface
        /// only as an exception or through later reads.
        /// </summary>
        void UpdateUserReferenceId(string userReferenceId);
        /// <summary>
        /// Create Unique Machine Id for accounting privacy Setting.
        /// </summary>
        void CreateMachineId();
        /// <summary>
        /// Get Unique Machine Id for accounting privacy Setting.
        /// </summary>
        string GetMachineId();
        /// <summary>
        /// To show Account Privacy Setting menu control alpha trial country and brown out
        /// </summary>
        /// <returns></returns>
        bool ShowAccountPrivacySettings();
        }
}
