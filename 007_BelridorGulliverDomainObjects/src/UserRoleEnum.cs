using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region Enumerations

    /// <summary>
    /// Enumeration to denote role type of the user
    /// </summary>
    public enum UserRoleEnum
    {
        /// <summary>
        /// Admin role
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.USER_ADMIN_ROLE_DISPLAY_NAME)] //Admin users in Gulliver 
        Admin,

        /// <summary>
        /// Programmer role
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.USER_PROGRAMMER_ROLE_DISPLAY_NAME)]
        Programmer,

        /// <summary>
        /// Controller role
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.USER_CONTROLLER_ROLE_DISPLAY_NAME)]
        Controller,

        /// <summary>
        /// Custom role
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.USER_ROLE_CUSTOM)]
        Custom,

        /// <summary>
        /// Monitoring Role
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.USER_ROLE_MONITORING)]
        Monitor,
        // members named by 007, written here; numbers not in the first commit
        Standard,
        Administrator,
        PowerUser,
        Customer
    }

    #endregion

}
