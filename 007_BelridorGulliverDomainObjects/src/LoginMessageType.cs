namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines possible Login execution results
    /// </summary>
    public enum LoginMessageType
    {
        /// <summary>
        /// User credentials are valid and the user is active in the database.
        /// </summary>
        UserValidAndActive = 0x00,

        /// <summary>
        /// User credentials are valid but the user is not active in the database.
        /// </summary>
        UserValidNotActive = 0x01,

        /// <summary>
        /// User does not have any application rights.
        /// </summary>
        NoApplicationRights = 0x02,

        /// <summary>
        /// User name or password is incorrect.
        /// </summary>
        UserPasswordComboInvalid = 0x03,

        /// <summary>
        /// Wrong context specified.
        /// </summary>
        ContextConnectionFailure = 0x04,

        /// <summary>
        /// User doesn't exist in the database.
        /// </summary>
        UserNotInDatabase = 0x05,
        
        /// <summary>
        /// In case the user is a new user then the password is not set
        /// </summary>
        PasswordNotSetForUser = 0x06,

        /// <summary>
        /// User account is locked
        /// </summary>
        UserAccounLocked = 0x07,
        
        /// <summary>
        /// undetermined
        /// </summary>
        UnKnown = 0x08,
    }
}
