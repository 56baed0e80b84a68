/*
 * Adds a system user with a login id and a password to a project. The constructors store the
 * credentials, and the four-argument form also stores a flag. ExecuteDo casts the target to
 * Project and adds the user only when both the login id and the password are non-null.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class represents the command to add new System User.
    /// </summary>
    internal class AddNewSystemUserCommand : CommandBase
    {
        #region Member Variables

        private string loginId;

        private string password;

        private bool isConnectBridgeUser;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSystemUserCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="loginId">The login id.</param>
        /// <param name="password">The password.</param>
        internal AddNewSystemUserCommand(DomainObjectBase parent, string loginId, string password) : base(parent)
        {
            this.loginId = loginId;
            this.password = password;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSystemUserCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="loginId">The login id.</param>
        /// <param name="password">The password.</param>
        /// <param name="isConnectBridgeUser">flag to determine if it's CBU</param>
        internal AddNewSystemUserCommand(DomainObjectBase parent, string loginId, string password, bool isConnectBridgeUser) : this(parent, loginId, password)
        {
            this.isConnectBridgeUser = isConnectBridgeUser;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the login id.
        /// </summary>
        /// <value>The login id.</value>
        public string LoginId
        {
            get { return loginId; }
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get { return password; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Performs the actions.
        /// </summary>
        protected override void ExecuteDo()
        {
            // A null login id or password makes ExecuteDo do nothing instead of failing. Empty
            // strings still pass this check and are handed to the project.
            if (loginId != null && password != null)
            {
                ((Project)Target).AddNewSystemUserInternal(loginId, password);
            }
        }

        /// <summary>
        /// Undoes the new system user
        /// </summary>
        protected override void UndoDo()
        {
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <returns>name</returns>
        protected override string GetName()
        {
            return "AddNewSystemUserCommand";
        }

        #endregion
    }
}
