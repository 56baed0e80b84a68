/*
 * Records the creation of a user in a project as a command. The constructors capture the user's
 * details, and executing passes them unchanged to the target Project's AddNewUserInternal. The two
 * shorter constructors chain into the full one and fill in defaults. Undo does nothing, so an
 * executed add stays in place.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

 namespace Belridor.Gulliver.DomainObjects.Commands
{ 
	///<summary>
	/// Command for adding a new default user to the project
	///</summary>
	internal  class AddNewDefaultUserCommand : CommandBase
	{
        #region Constructor / Intialization

		/// <summary>
		/// Defaults the context name to "Application" and the context type to
		/// PrincipalContextEnum.Application, then chains through the next constructor.
		/// </summary>
		internal AddNewDefaultUserCommand(  DomainObjectBase parent, string loginId, string password, string emailAddress, UserRoleEnum userRole)
            : this(parent, loginId, password, emailAddress, "Application", PrincipalContextEnum.Application,userRole)
        {
        }

        /// <summary>
        /// Supplies an empty passcode and GulliverApplicationId.RemoteClient as the access type.
        /// </summary>
        internal AddNewDefaultUserCommand(DomainObjectBase parent, string loginId, string password, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole)
            : this(parent, loginId, password, string.Empty, emailAddress, contextName, contextType, userRole, GulliverApplicationId.RemoteClient)
        {
        }

        /// <summary>
        /// The parent becomes the command target. ExecuteDo casts it to Project, so a
        /// DomainObjectBase of any other kind fails only when the command executes.
        /// </summary>
        internal AddNewDefaultUserCommand(DomainObjectBase parent, string loginId, string password, string passcode, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole, GulliverApplicationId accessType)
            : base( parent )
        {
            this.loginId = loginId;
            this.password = password;
            this.passcode = passcode;
            this.emailAddress = emailAddress;
            this.contextName = contextName;
            this.contextType = contextType;
            this.userRole = userRole;
            this.accessType = accessType;
        }

        /// <summary>
        /// The login ID doubles as the child's name.
        /// </summary>
        internal  string ChildName
        {
            get
            {
                return loginId;
            }
        }

        #endregion

        #region Public Methods

		///<summary>
		/// Execute the command
		///</summary>
		protected override void ExecuteDo()
		{
            ( (Project)Target ).AddNewUserInternal(loginId,password,passcode, emailAddress, contextName, contextType,userRole, accessType);
		}

		///<summary>
		/// Undo the command
		///</summary>
		protected override void UndoDo() { }

		///<summary>
		/// Get the command name
		///</summary>
		protected override string GetName()
		{
			return "AddNewDefaultUserCommand";
		}
		#endregion

        /// <summary>
        /// These fields hold the constructor arguments until ExecuteDo forwards them, in the same
        /// order as the full constructor takes them.
        /// </summary>
        string loginId;
        string password;
        string passcode;
        string emailAddress;
        string contextName;
        PrincipalContextEnum contextType;
        UserRoleEnum userRole;
        GulliverApplicationId accessType;
	}
}
