/*
 * Keeps one cached User for the whole process. That user is loaded from an encrypted file bound to
 * this machine's hardware id, and a guest user is used when no file can be read. Sign-in goes
 * through AuthenticatefromSSO, which asks the account service either to exchange a code or to
 * refresh a token. It records the outcome on the user and, on success, writes the file back. File
 * reads, writes and deletes all walk the same list of up to five numbered file names, so one
 * locked file does not block the others. Channel names from the service or the file are turned
 * into ChannelTypes flags, and configured product overrides decide which channels are kept.
 */
#region libraries

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.UserProfile;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

#endregion libraries

namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    /// <summary>
    /// Most public members load the user through GetCurrentUser, so the first call reads the file
    /// and later calls reuse the cached user field.
    /// </summary>
    [BelridorLogging]
    public class UserManager : IUserManager
    {
        #region Instance

        /// <summary>
        /// Shared instance returned by Instance. It is created on first read, and the setter
        /// replaces it for every later caller.
        /// </summary>
        private static IUserManager instance;
        /// <summary>
        /// Static lock guarding the first load of the user field in GetCurrentUser and
        /// GetActualCurrentUser.
        /// </summary>
        private static readonly object userLock = new object();
        public static IUserManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserManager();
                }
                return instance;
            }
            set => instance = value;
        }

        /// <summary>
        /// Protected, so only this class or a subclass can construct it; other code goes through
        /// Instance.
        /// </summary>
        protected UserManager()
        {
        }

        #endregion Instance

        #region Fields

        /// <summary>
        /// Passed as the second argument to every Crypto.Encrypt and Crypto.Decrypt call, so a file
        /// written here only reads back if the same value is used.
        /// </summary>
        private const string cryptoString = "UserInformation";

        /// <summary>
        /// Username and code that together mark the guest user created when no stored user is
        /// found; IsCurrentUserADummyUser requires both to match.
        /// </summary>
        private const string dummyUsername = "@Guest@";
        private const string dummyCode = "$Guest$";
        /// <summary>
        /// Token placed on a guest that is authenticated without the server.
        /// IsOfflineServerModeUser tests for it, and the stored file gets an empty token instead.
        /// </summary>
        private const string dummySecurityToken = "dummy token";
        private const string userInformationFilename = "BelridorData.bin";
        /// <summary>
        /// Number of file names tried: the base name plus suffixes 1 to 4, from BelridorData.bin
        /// through BelridorData4.bin.
        /// </summary>
        private const int maxRetryCountToReadWriteUserInformationFile = 5;

        /// <summary>
        /// Cached current user shared by all methods. It is null until first loaded, and it is set
        /// back to null whenever a user file is deleted.
        /// </summary>
        private User user;

        /// <summary>
        /// Computed once on first access. The default Lazy mode is thread-safe, so concurrent
        /// callers and the thread started by CreateMachineId share one computation.
        /// </summary>
        private readonly Lazy<string> machineIdLazy = new Lazy<string>(ComputeMachineId);
        #endregion Fields

        #region Authentication

        /// <summary>
        /// Runs one sign-in attempt for the cached user and records the outcome with
        /// SetAuthencticationStatus. A guest fails at once without contacting the server.
        /// isFetchedLocally chooses token refresh (true) or code exchange (false). Only the refresh
        /// path can turn a ServerError or Timeout into success, and only when continueOnServerError
        /// is set, so a stored user keeps working offline. Exceptions from AttemptAuthentication
        /// propagate and leave the status unchanged.
        /// </summary>
        private AuthenticationResult AuthenticatefromSSO(bool isFetchedLocally, bool continueOnServerError = true)
        {
            AuthenticationResult result;
            if(IsCurrentUserADummyUser())
            {
                result = AuthenticationResult.AuthenticationFailure;
            }
            else
            {
                result = AttemptAuthentication(isFetchedLocally);
                // On success the user reference is fetched if missing and VerifiedByUMLogin is set
                // before writing, because WriteUserDetail writes nothing for unverified users.
                if (result == AuthenticationResult.AuthenticationSuccess)
                {
                    SetUserRef();
                    user.VerifiedByUMLogin = true;
                    WriteUserDetail();
                }
                else if (continueOnServerError && (result == AuthenticationResult.ServerError || result == AuthenticationResult.Timeout) && isFetchedLocally)
                {
                    // The server was unreachable but the user came from the local file, so it
                    // counts as signed in. Nothing is written, and VerifiedByUMLogin keeps its
                    // stored state.
                    result = AuthenticationResult.AuthenticationSuccess;
                }
            }
            if (result == AuthenticationResult.AuthenticationSuccess)
            {
                this.user.SetAuthencticationStatus(true);
            }
            else
            {
                this.user.SetAuthencticationStatus(false);
            }
            return result;
        }

        /// <summary>
        /// Calls the service synchronously: RefreshToken for a stored user, or AuthenticateCode for
        /// a new sign-in. AuthenticateCode is awaited by blocking on Result, so its failures arrive
        /// wrapped in an AggregateException. Every exception is logged and rethrown to the caller.
        /// </summary>
        private AuthenticationResult AttemptAuthentication(bool attemptTokenAuthentication)
        {
            Log.LogInformation("GUI is trying to connect with myBelridorServer to authenticate the user");
            AuthenticationResult result;
            try
            {
                if (attemptTokenAuthentication)
                {
                    result = myBelridorServiceManager.Instance.RefreshToken(true);
                }
                else
                {
                    result = myBelridorServiceManager.Instance.AuthenticateCode(user).Result;
                }
                Log.LogInformation("User authentication status from myBelridor server : {Result}", result);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred when attempting authentication.");
                throw;
            }
            return result;
        }

        #region Crypto

        /// <summary>
        /// Encryption and decryption share the same fixed second argument, so DecryptDetail only
        /// restores text produced by EncryptDetail.
        /// </summary>
        private string EncryptDetail(string detail)
        {
            return Crypto.Encrypt(detail, cryptoString);
        }

        private string DecryptDetail(string detail)
        {
            return Crypto.Decrypt(detail, cryptoString);
        }

        /// <summary>
        /// Builds the JSON stored in the user file. The current machine id is embedded so that
        /// IsMachineIdValid can later reject a file copied from another machine. Channels holds the
        /// ChannelTypes flags and AuthorizedChannels holds the list of names, under the same keys
        /// that DeserializeUserFromJson reads. An offline-server-mode user's placeholder token is
        /// stored as empty, and a missing Accounts gives two empty account fields.
        /// </summary>
        private string GetJSonObjectForMachineKey()
        {
            string machineId = GetMachineId();
            var objectToSave = new
            {
                Username = user.Username,
                SecurityToken = IsOfflineServerModeUser ? string.Empty : user.SecurityToken,
                RefreshToken = user.RefreshToken,
                Machineid = machineId,
                Firstname = user.FirstName,
                Lastname = user.LastName,
                Channels = user.ChannelTypes,
                AccountNumber = user.AccountNumber,
                AuthorizedChannels = user.Channels,
                Roles = user.Roles,
                Code = user.Code,
                CodeVerifier = user.CodeVerifier,
                BelridorSellingCompany = user.Accounts != null ? user.Accounts.BelridorSellingCompany : string.Empty,
                ShipToNumber = user.Accounts != null ? user.Accounts.ShipToNumber : string.Empty,
                UserGuid = user.UserGuid,
                UserReferenceId = user.UserReferenceId,
                Permissions = user.Permissions,
                UserRef = user.UserRef,
            };
            return JsonConvert.SerializeObject(objectToSave);
        }

        /// <summary>
        /// Rebuilds a User from the stored JSON. The anonymous template only tells Newtonsoft which
        /// property names and types to read.
        /// </summary>
        private User DeserializeUserFromJson(string userDetailsJson)
        {
            var anonymouslDefintion = new
            {
                Username = string.Empty,
                SecurityToken = string.Empty,
                RefreshToken = string.Empty,
                Machineid = string.Empty,
                Firstname = string.Empty,
                Lastname = string.Empty,
                Authorizedproductabberivation = string.Empty,
                Role = string.Empty,
                Location = string.Empty,
                CustomRole = string.Empty,
                BelridorSellingCompany = string.Empty,
                ShipToNumber = string.Empty,
                AccountNumber = string.Empty,
                Channels = ChannelTypes.None,
                UserGuid = string.Empty,
                AuthorizedChannels = new List<string>(),
                Roles = new List<string>(),
                Permissions = new List<string>(),
                Code = string.Empty,
                CodeVerifier = string.Empty,
                UserReferenceId = string.Empty,
                UserRef = string.Empty,
              };
            var jsonObject = JsonConvert.DeserializeAnonymousType(userDetailsJson, anonymouslDefintion);
            var userToDeserialize = User.Create(jsonObject.Username);
            userToDeserialize.FirstName = jsonObject.Firstname;
            userToDeserialize.LastName = jsonObject.Lastname;
            userToDeserialize.Channels = jsonObject.AuthorizedChannels;
            userToDeserialize.SecurityToken = jsonObject.SecurityToken;
            userToDeserialize.RefreshToken = jsonObject.RefreshToken;
            userToDeserialize.AccountNumber = jsonObject.AccountNumber;
            userToDeserialize.Roles = jsonObject.Roles;
            userToDeserialize.Permissions = jsonObject.Permissions;
            userToDeserialize.Code = jsonObject.Code;
            userToDeserialize.CodeVerifier = jsonObject.CodeVerifier;
            // A list with at least one non-blank name takes priority and is turned into flags by
            // SetUserChannels, which also applies configured overrides. A null, empty or all-blank
            // list, such as ["", " "], falls back to the stored Channels flag value.
            if (jsonObject.AuthorizedChannels != null && jsonObject.AuthorizedChannels.Any(channel => !string.IsNullOrWhiteSpace(channel)))
            {
                SetUserChannels(userToDeserialize, jsonObject.AuthorizedChannels);
            }
            else
            {
                userToDeserialize.ChannelTypes = jsonObject.Channels;
                Log.LogInformation("User channels are taken from channel flag from ssoFilePath file.");
            }
            // Accounts is always created, even when both stored account fields are empty.
            userToDeserialize.Accounts = new Accounts() { BelridorSellingCompany = jsonObject.BelridorSellingCompany, ShipToNumber = jsonObject.ShipToNumber };
            userToDeserialize.UserGuid = jsonObject.UserGuid;
            userToDeserialize.UserReferenceId = jsonObject.UserReferenceId;
            userToDeserialize.UserRef = jsonObject.UserRef;
            return userToDeserialize;
        }

        /// <summary>
        /// Reads only Machineid from the JSON and compares it with this machine's id as an exact
        /// string match. The first call may block while the id is computed.
        /// </summary>
        private bool IsMachineIdValid(string userDetailsJson)
        {
            var anonymouslDefintion = new
            {
                Machineid = string.Empty,
            };
            var jsonObject = JsonConvert.DeserializeAnonymousType(userDetailsJson, anonymouslDefintion);
            return jsonObject.Machineid == GetMachineId();
        }

        #endregion Crypto

        #region File Handling

        /// <summary>
        /// Current location of the user file, in the application-independent common folder; reads,
        /// writes and deletes all start from this path.
        /// </summary>
        public static string GetSSOCredentialFilePath()
        {
            return Path.Combine(GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData, userInformationFilename);
        }

        /// <summary>
        /// Looks for a user file at an older location, starting with the global reference DB
        /// folder. If the file is not there and the product is Designer, it searches recursively
        /// under the Belridor folder of either the per-user or the all-users application data
        /// folder, chosen by VerifyIfLoggedInUserNameIsValid, and takes the first match. It returns
        /// null when the search finds nothing. If the search throws, for example because that
        /// Belridor folder does not exist, the error is logged and the reference DB path is
        /// returned.
        /// </summary>
        internal static string GetLegacyCredentialFilePath()  //internal for testing
        {
            string ssoFilePath = Path.Combine(GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB(), userInformationFilename);
            try
            {
                if (!File.Exists(ssoFilePath) && GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
                {
                    if (GulliverCoreConfiguration.Instance.VerifyIfLoggedInUserNameIsValid())
                    {
                        ssoFilePath = Directory.GetFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belridor"), userInformationFilename, SearchOption.AllDirectories).FirstOrDefault();
                    }
                    else
                    {
                        ssoFilePath = Directory.GetFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Belridor"), userInformationFilename, SearchOption.AllDirectories).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
            return ssoFilePath;
        }

        /// <summary>
        /// Copies a legacy file to the common path. Nothing happens when the common file already
        /// exists or no legacy file is found (File.Exists is false for null). Only the base file
        /// name is handled, not the numbered variants.
        /// </summary>
        public static void CopySSOCredentialToCommonPathIfRequired()
        {
            string commonPath = GetSSOCredentialFilePath();
            if(!File.Exists(commonPath))
            {
                string legacyFilePath = GetLegacyCredentialFilePath();
                if(File.Exists(legacyFilePath))
                {
                    FileManager.Copy(legacyFilePath, commonPath);
                }
            }
        }

        /// <summary>
        /// Inserts the try number before the extension. tryCount 0 returns the path unchanged, and
        /// tryCount 3 turns BelridorData.bin into BelridorData3.bin in the same folder.
        /// </summary>
        private string GetFilePathWithTryCount(string filePath, int tryCount)
        {
            if (tryCount <= 0)
            {
                return filePath;
            }
            return Path.Combine(Path.GetDirectoryName(filePath), $"{Path.GetFileNameWithoutExtension(filePath)}{tryCount}{Path.GetExtension(filePath)}");
        }

        /// <summary>
        /// Tries the numbered file names in order, starting with the base name, and stops at the
        /// first file that exists and can be read. A file that fails to decrypt or parse, or that
        /// belongs to another machine, is deleted. After a decrypt or parse failure the next name
        /// is tried, but a machine-id mismatch ends the search with null. Returns null when no file
        /// yields a user.
        /// </summary>
        private User FetchUserDetail()
        {
            User userFromFile = null;
            bool isFileOk = false;
            int tryCount = 0;
            string filePath = GetSSOCredentialFilePath();
            while (!isFileOk && tryCount < maxRetryCountToReadWriteUserInformationFile)
            {
                string filePathWithTryCount = GetFilePathWithTryCount(filePath, tryCount);
                // Incremented before the read, so the logged try count starts at 1.
                ++tryCount;
                if (File.Exists(filePathWithTryCount))
                {
                    var encryptedText = string.Empty;
                    try
                    {
                        encryptedText = File.ReadAllText(filePathWithTryCount);
                        isFileOk = true;
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Exception occurred while reading user information (Try count : {TryCount})", tryCount);
                    }
                    if (isFileOk)
                    {
                        try
                        {
                            var userInfo = DecryptDetail(encryptedText);
                            userFromFile = DeserializeUserFromJson(userInfo);
                            if (userFromFile == null || !IsMachineIdValid(userInfo))
                            {
                                RemoveUserDetailFile(filePathWithTryCount);
                                userFromFile = null;
                            }
                        }
                        catch (FormatException ex)
                        {
                            isFileOk = false;
                            Log.LogError(ex, "Invalid format of data for decryption");
                            RemoveUserDetailFile(filePathWithTryCount);
                        }
                        catch (Newtonsoft.Json.JsonReaderException ex)
                        {
                            isFileOk = false;
                            Log.LogError(ex, "JSon Exceptions while decrypting");
                            RemoveUserDetailFile(filePathWithTryCount);
                        }
                        catch (System.Security.Cryptography.CryptographicException ex)
                        {
                            isFileOk = false;
                            Log.LogError(ex, "Exception While decrypting");
                            RemoveUserDetailFile(filePathWithTryCount);
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is logged without deleting the file, and the next
                            // name is tried.
                            isFileOk = false;
                            Log.LogError(ex, "Exception While decrypting");
                        }
                    }
                }
            }
            // Guarantees null when the loop ended on a failure, even if DeserializeUserFromJson
            // had already produced a user before IsMachineIdValid threw.
            if (isFileOk == false)
            {
                userFromFile = null;
            }
            return userFromFile;
        }

        /// <summary>
        /// Deletes one file if it exists and clears the cached user, so the next GetCurrentUser
        /// reloads from disk or falls back to the guest. Returns false when the file was absent or
        /// could not be deleted.
        /// </summary>
        private bool RemoveUserDetailFile(string filePath)
        {
            bool fileDeleted = false;
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                    user = null;
                    fileDeleted = true;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception occurred while deleting user information file");
                }
            }
            return fileDeleted;
        }

        /// <summary>
        /// Persists the cached user only when VerifiedByUMLogin is set, so guests and users not
        /// confirmed by the server are never written. It tries the numbered names in order and
        /// stops after the first successful write, so a locked file is skipped for the next name.
        /// Errors are logged rather than thrown, so the method can finish with nothing written.
        /// </summary>
        private void WriteUserDetail()
        {
            if (user.VerifiedByUMLogin)
            {
                string filePath = GetSSOCredentialFilePath();

                // Create the required directory if it does not exist
                string directoryName = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
                bool isFileOk = false;
                int tryCount = 0;
                while (!isFileOk && tryCount < maxRetryCountToReadWriteUserInformationFile)
                {
                    string filePathWithTryCount = GetFilePathWithTryCount(filePath, tryCount);
                    ++tryCount;
                    // Create a file if it doe not exist
                    if (!File.Exists(filePathWithTryCount))
                    {
                        try
                        {
                            // Close releases the handle returned by File.Create so that
                            // File.WriteAllText below can open the file.
                            File.Create(filePathWithTryCount).Close();
                        }
                        catch (Exception ex)
                        {
                            Log.LogError(ex, "Exception occurred while creating user information file (Try count : {TryCount})", tryCount);
                        }
                    }
                    // The JSON is rebuilt on each try because the encryption step overwrites
                    // userInfo with encrypted text.
                    string userInfo = GetJSonObjectForMachineKey();
                    try
                    {
                        userInfo = EncryptDetail(userInfo);
                        File.WriteAllText(filePathWithTryCount, userInfo);
                        isFileOk = true;
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Exception occurred while encrypting and writing user information (Try count : {TryCount})", tryCount);
                    }
                }
            }
        }

        /// <summary>
        /// Fills UserRef from the user-info service only when it is empty. A failure is logged and
        /// sign-in still succeeds, with UserRef left empty.
        /// </summary>
        private void SetUserRef()
        {
            if (string.IsNullOrEmpty(user.UserRef))
            {
                try
                {
                    user.UserRef = new UserInfoManager().GetUserInfo().Ref;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
            }
        }

        #endregion File Handling
        #endregion Authentication

        #region Compute MachineId

        /// <summary>
        /// The machine id is the CPU id followed by the BIOS id. If reading either throws, the id
        /// falls back to GetCpuID alone. If that also throws, the exception reaches GetMachineId,
        /// and the Lazy rethrows it on every later access.
        /// </summary>
        private static string ComputeMachineId()
        {
            try
            {
                return HardwareInformation.ProcessorInfoProvider.CpuId + HardwareInformation.BiosInfoProvider.BiosId;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                try
                {
                    return HardwareInformation.ProcessorInfoProvider.GetCpuID();
                }
                catch (Exception exv)
                {
                    Log.LogError(exv);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts computing the id on a separate thread so that a later GetMachineId call need not
        /// wait for the hardware queries. Does nothing once the value exists.
        /// </summary>
        public void CreateMachineId()
        {
            if (!machineIdLazy.IsValueCreated)
            {
                new Thread(() =>
                {
                    try
                    {
                        GetMachineId();
                    }
                    catch (Exception)
                    {
                        // Already logged by ComputeMachineId; later GetMachineId callers see it again.
                    }
                }).Start();
            }
        }

        /// <summary>
        /// Blocks until the id is ready if another thread is still computing it.
        /// </summary>
        public string GetMachineId()
        {
            return machineIdLazy.Value;
        }

        #endregion Compute MachineId

        #region Public Methods
        /// <summary>
        /// Raised only by SetCurrentUserChannels, after the new channels have been applied.
        /// </summary>
        public event EventHandler<EventArgs> OnUserChannelsUpdated;
        #region Properties
        /// <summary>
        /// These two properties read and write the cached user field without loading it, so the
        /// user must already be loaded, for example by GetCurrentUser.
        /// </summary>
        public string SecurityToken
        {
            get
            {
                return user.SecurityToken;
            }
            set
            {
                user.SecurityToken = value;
            }
        }
        public string RefreshToken
        {
            get
            {
                return user.RefreshToken;
            }
            set
            {
                user.RefreshToken = value;
            }
        }
        #endregion

        #region Authorization

        /// <summary>
        /// Full sign-in for a new session: loads the user, passes it to User.ResetProperties, then
        /// runs the code exchange. A ServerError or Timeout is returned as-is on this path and
        /// never becomes success.
        /// </summary>
        public AuthenticationResult AuthenticateNewUser()
        {
            user = GetCurrentUser();
            User.ResetProperties(user);
            return AuthenticatefromSSO(false);
        }

        /// <summary>
        /// We consider serever offline users as authorized
        /// </summary>
        public virtual void AuthenticateWithoutInternetAccess(bool? isAuthenticated)
        {
            // With null, a real user counts as authenticated and the guest does not; an explicit
            // true or false applies to either.
            var userToAuthenticate = GetCurrentUser();
            userToAuthenticate.SetAuthencticationStatus(isAuthenticated ?? !IsCurrentUserADummyUser());

            // A guest authenticated this way gets the placeholder token, which makes
            // IsOfflineServerModeUser true; a token the guest already has is kept.
            if (isAuthenticated == true && IsCurrentUserADummyUser() && string.IsNullOrEmpty(GetCurrentUser().SecurityToken))
            {
                GetCurrentUser().SecurityToken = dummySecurityToken;
            }
        }

        /// <summary>
        /// Re-validates a stored user by token refresh. By default a server error or timeout still
        /// counts as success.
        /// </summary>
        public AuthenticationResult AuthenticateCurrentUser(bool continueOnServerError = true)
        {
            user = GetCurrentUser();
            return AuthenticatefromSSO(true, continueOnServerError);
        }

        /// <summary>
        /// Authorized when the user's ChannelTypes map to at least one product type. On success the
        /// file is rewritten, which only takes effect for verified users.
        /// </summary>
        public bool IsUserAuthorizedForProduct()
        {
            user = GetCurrentUser();
            bool isAuthorized = IsChannelTypesValid(user.ChannelTypes);
            if (isAuthorized)
            {
                WriteUserDetail();
            }
            return isAuthorized;
        }

        private bool IsChannelTypesValid(ChannelTypes channelTypes)
        {
            return channelTypes.GetProductTypes().Any();
        }

        /// <summary>
        /// Loads the user and passes it with the survey to the service; the result is the service's
        /// answer.
        /// </summary>
        public bool RequestAuthorizationForUserForCurrentProduct(SurveyInformation survey)
        {
            user = GetCurrentUser();
            return myBelridorServiceManager.Instance.RequestAccessToApplicationWithSurvey(user, survey);
        }

        #endregion Authorization

        #region User
        /// <summary>
        /// Gets current user. If no stored user can be read, a guest user is used.
        /// </summary>
        public User GetCurrentUser()
        {
            // Double-checked locking: the outer test skips the lock once a user is loaded, and the
            // inner test stops a second waiting thread from reading the file again. The guest user
            // is cached as well, so a file written later is not picked up until the field is
            // cleared, for example by RemoveUserDetail.
            if (user == null)
            {
                lock (userLock)
                {
                    if (user == null)
                    {
                        user = FetchUserDetail();
                        if (user == null)
                        {
                            user = User.Create(dummyUsername, dummyCode);
                        }
                    }
                }
            }
            return user;
        }

        /// <summary>
        /// Gets the current user. Returns null if for some reason if error is thrown when fetching the user.
        /// </summary>
        public User GetActualCurrentUser()
        {
            // Same locking as GetCurrentUser but with no guest fallback. When no file is readable
            // the field stays null, and every call reads the file again.
            if (user == null)
            {
                lock (userLock)
                {
                    if (user == null)
                    {
                        user = FetchUserDetail();
                    }
                }
            }
            return user;
        }

        /// <summary>
        /// Gets the actual current user from SSO file without using the cached user.
        /// </summary>
        public User GetCurrentUserFromLocalFile()
        {
            // Reads the file directly and does not set the cached user. Deleting a bad file inside
            // FetchUserDetail still clears it.
            return FetchUserDetail();
        }

        /// <summary>
        /// Replaces the cached user only; nothing is written to disk.
        /// </summary>
        public void SetCurrentUser(User user)
        {
            this.user = user;
        }

        #region UserDetail

        /// <summary>
        /// Deletes every numbered variant of the user file, not just the first. Returns true if at
        /// least one was deleted, and each deletion clears the cached user.
        /// </summary>
        public bool RemoveUserDetail()
        {
            bool fileDeleted = false;
            var filePath = GetSSOCredentialFilePath();
            for (int tryCount = 0; tryCount < maxRetryCountToReadWriteUserInformationFile; ++tryCount)
            {
                var filePathWithTryCount = GetFilePathWithTryCount(filePath, tryCount);
                if (RemoveUserDetailFile(filePathWithTryCount) && !fileDeleted)
                {
                    fileDeleted = true;
                }
            }
            return fileDeleted;
        }

        /// <summary>
        /// Delegates entirely to the service manager; the cached user and the file are not touched
        /// here.
        /// </summary>
        public void SingleSignOut()
        {
            myBelridorServiceManager.Instance.SingleSignOut();
        }


        /// <summary>
        /// Loads the user first, then requires both the guest username and the guest code, so a
        /// real user with only one matching value is not treated as the guest.
        /// </summary>
        public bool IsCurrentUserADummyUser()
        {
            user = GetCurrentUser();
            return user.Username == dummyUsername && user.Code == dummyCode; 
        }

        /// <summary>
        /// True when the cached user's token equals the placeholder set by
        /// AuthenticateWithoutInternetAccess for an authenticated guest.
        /// </summary>
        public bool IsOfflineServerModeUser => GetCurrentUser().SecurityToken == dummySecurityToken;
        #endregion UserDetail

        #endregion User

        #region Channels

        /// <summary>
        /// True when the flags contain LSI alone or Vive alone.
        /// </summary>
        public bool ShowDeviceNameInDevicePaletteForCurrentUser()
        {
            return GetCurrentUser().ChannelTypes.IsOnlyLSIChannel() || GetCurrentUser().ChannelTypes.IsOnlyViveChannel(); 
                       
        }

        /// <summary>
        /// Recomputes the current user's channels and flags, then notifies subscribers; the list
        /// passed in is not modified.
        /// </summary>
        public void SetCurrentUserChannels(List<string> channels)
        {
            SetUserChannels(GetCurrentUser(), channels);
            OnUserChannelsUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds ChannelTypes and AllChannelTypes from channel names. When overrides are
        /// configured, channels in both lists and channels that cannot be overridden are kept. The
        /// user's remaining channels then decide which overridden channels are granted, and the
        /// result also replaces user.Channels. Example: overrides [A, B], user [B, C, D], only D
        /// not overridable. This keeps [B, D], leaves overrides [A] and channels [C], and A is
        /// added only if C grants it. Names whose type is None add no flag.
        /// </summary>
        private static void SetUserChannels(User user, List<string> channels)
        {
            // Both flag sets are reset first, so channels from an earlier call never survive a
            // recompute.
            user.ChannelTypes = ChannelTypes.None;
            user.AllChannelTypes = ChannelTypes.None;
            var overiddenChannels = GulliverConfiguration.Instance.OverriddenSystemProducts.Distinct().ToList();
            if (overiddenChannels.Any())
            {
                var equalChannels = overiddenChannels.Intersect(channels).ToList();
                overiddenChannels = overiddenChannels.Except(equalChannels).ToList();
                channels = channels.Except(equalChannels).ToList();
                foreach (var channel in channels)
                {
                    if (!channel.CanChannelBeOverridden())
                    {
                        equalChannels.Add(channel);
                    }
                }
                channels = channels.Except(equalChannels).ToList();
                equalChannels = GetOverriddenChannelAccessList(overiddenChannels, channels, equalChannels);
                user.Channels = channels = equalChannels;
            }
            // Each recognised name ORs its bit into both flag sets, so two names give a value with
            // both bits set.
            foreach (var userChannel in channels)
            {
                var channelType = userChannel.GetChannelTypeForDisplayName();
                if (channelType != ChannelTypes.None)
                {
                    user.ChannelTypes |= channelType;
                    user.AllChannelTypes |= channelType;
                }
            }
        }

        /// <summary>
        /// Appends to newChannels each overridden channel the user is entitled to, without
        /// duplicates, and returns that same list. LDB is granted by LDB or LDALL. DesVive and
        /// DesQuantum are granted by themselves, LDALL or LDB, and DesmyRoom by itself or LDALL.
        /// OQT, LSI, Oblania and LDALL are granted only by themselves. Some checks compare against
        /// GetChannelDisplayName() and others against the enum name from ToString(), so entries
        /// must be in the matching form. Other channel types are ignored.
        /// </summary>
        private static List<string> GetOverriddenChannelAccessList(List<string> overriddenChannels, List<string> channels, List<string> newChannels)
        {
            foreach (var channel in overriddenChannels)
            {
                switch (channel.GetChannelTypeForDisplayName())
                {
                    case ChannelTypes.LDB:
                        if ((channels.Contains(channel) ||
                            channels.Contains(ChannelTypes.LDALL.GetChannelDisplayName())) &&
                            !newChannels.Contains(channel))
                        {
                            newChannels.Add(channel);
                        }
                        else
                        {
                            // When LDB is not granted, or is already in the list, the user's own
                            // DesVive and DesQuantum entries are kept instead.
                            if (channels.Contains(ChannelTypes.DesVive.ToString()))
                            {
                                if (!newChannels.Contains(ChannelTypes.DesVive.ToString()))
                                {
                                    newChannels.Add(ChannelTypes.DesVive.ToString());
                                }
                            }

                            if (channels.Contains(ChannelTypes.DesQuantum.ToString()))
                            {
                                if (!newChannels.Contains(ChannelTypes.DesQuantum.ToString()))
                                {
                                    newChannels.Add(ChannelTypes.DesQuantum.ToString());
                                }
                            }
                        }
                        break;
                    case ChannelTypes.DesVive:
                        if (channels.Contains(channel) || channels.Contains(ChannelTypes.LDALL.GetChannelDisplayName()) || channels.Contains(ChannelTypes.LDB.ToString()))
                        {
                            if (!newChannels.Contains(channel))
                            {
                                newChannels.Add(channel);
                            }
                        }
                        break;
                    case ChannelTypes.DesmyRoom:
                        if (channels.Contains(channel) ||
                          channels.Contains(ChannelTypes.LDALL.GetChannelDisplayName()))
                        {
                            if (!newChannels.Contains(channel))
                            {
                                newChannels.Add(channel);
                            }
                        }
                        break;
                    case ChannelTypes.DesQuantum:
                        if (channels.Contains(channel) || channels.Contains(ChannelTypes.LDALL.GetChannelDisplayName()) || channels.Contains(ChannelTypes.LDB.ToString()))
                        {
                            if (!newChannels.Contains(channel))
                            {
                                newChannels.Add(channel);
                            }
                        }
                        break;
                    case ChannelTypes.OQT:
                        if (channels.Contains(channel))
                        {
                            if (!newChannels.Contains(channel))
                            {
                                newChannels.Add(channel);
                            }
                        }
                        break;
                    // When LDALL is not granted, or is already in the list, the narrower channels
                    // the user holds (DesVive, LDB, DesmyRoom and DesQuantum) are kept instead.
                    case ChannelTypes.LDALL:
                        if (channels.Contains(channel) && !newChannels.Contains(channel))
                        {
                            newChannels.Add(channel);
                        }
                        else
                        {
                            // add vive
                            if (channels.Contains(ChannelTypes.DesVive.ToString()))
                            {
                                if (!newChannels.Contains(ChannelTypes.DesVive.ToString()))
                                {
                                    newChannels.Add(ChannelTypes.DesVive.ToString());
                                }
                            }

                            if (channels.Contains(ChannelTypes.LDB.ToString()))
                            {
                                if (!newChannels.Contains(ChannelTypes.LDB.ToString()))
                                {
                                    newChannels.Add(ChannelTypes.LDB.ToString());
                                }
                            }

                            if (channels.Contains(ChannelTypes.DesmyRoom.ToString()))
                            {
                                if (!newChannels.Contains(ChannelTypes.DesmyRoom.ToString()))
                                {
                                    newChannels.Add(ChannelTypes.DesmyRoom.ToString());
                                }
                            }

                            if (channels.Contains(ChannelTypes.DesQuantum.ToString()))
                            {
                                if (!newChannels.Contains(ChannelTypes.DesQuantum.ToString()))
                                {
                                    newChannels.Add(ChannelTypes.DesQuantum.ToString());
                                }
                            }
                        }
                        break;
                    case ChannelTypes.LSI:
                        if (channels.Contains(channel))
                        {
                            if (!newChannels.Contains(channel))
                            {
                                newChannels.Add(channel);
                            }
                        }
                        break;
                    case ChannelTypes.Oblania:
                        if (channels.Contains(channel))
                        {
                            if (!newChannels.Contains(channel))
                            {
                                newChannels.Add(channel);
                            }
                        }
                        break;
                }
            }

            return newChannels;
        }

        //Set user channels only for options available with current product type
        public void SetUserChannelsForProduct()
        {
            // Narrows ChannelTypes to the channels valid for the current product, starting from
            // AllChannelTypes. AllChannelTypes is left unchanged so the filter can be run again
            // later.
            var availableChannelTypes = GetCurrentUser().AllChannelTypes.GetChannelsList().Where(c => c.IsChannelTypeValidForCurrentProductType());
            if (!availableChannelTypes.Any())
            {
                GetCurrentUser().ChannelTypes = ChannelTypes.None;
                return;
            }

            // Enum.TryParse reads comma-separated names as combined flags: LDB and DesVive are
            // joined as "LDB,DesVive" and parse to LDB | DesVive. If parsing fails, ChannelTypes
            // keeps its previous value.
            if (Enum.TryParse(String.Join(",", availableChannelTypes), ignoreCase: true, result: out ChannelTypes newChannelTypes))
            {
                GetCurrentUser().ChannelTypes = newChannelTypes;
            }
        }

        /// <summary>
        /// Uses the cached field without loading it. The file is rewritten only when the value
        /// actually changes, and then only for verified users.
        /// </summary>
        public void UpdateUserReferenceId(string userReferenceId)
        {
            if (user.UserReferenceId != userReferenceId)
            {
                user.UserReferenceId = userReferenceId;
                WriteUserDetail();
            }
        }

        /// <summary>
        /// Hidden for the guest user.
        /// </summary>
        public bool ShowAccountPrivacySettings()
        {
            return !IsCurrentUserADummyUser();
        }

       #endregion Channels
        #endregion Public Methods

        #region Private Properties

        /// <summary>
        /// Shared static logger, available to static members such as ComputeMachineId and
        /// GetLegacyCredentialFilePath.
        /// </summary>
        private static ILogger<UserManager> Log => BelridorLogging<UserManager>.Log;

        #endregion Private Properties
    }
}
