/*
 * Adds a telnet port either to a device or to a processor system, with optional credentials or as
 * the default port. ExecuteDo tests the target's runtime type. A DomainDeviceBase builds the port
 * from the stored TelnetPortInfo, adding credentials when either one is given. A ProcessorSystem
 * does not use the info and creates the default port, a plain port or a port with credentials. The
 * new port is kept so that UndoDo can delete it. For any other target type nothing is created.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class represents the command for adding a new Telnet Port.
    /// </summary>
    internal class AddNewTelnetPortCommand : CommandBase
    {
        #region Properties

        private TelnetPort child;

        /// <summary>
        /// Read only on the device path. The processor-system path never uses it.
        /// </summary>
        private TelnetPortInfo telnetPortInfo;

        private string userName;

        private string password;

        /// <summary>
        /// Set to true by the credential and default-port constructors. It is read only through
        /// CommandParameters.
        /// </summary>
        private bool allowTweaking;

        /// <summary>
        /// Only the boolean constructor sets this. When true, the processor path creates the
        /// default port and skips the credential checks.
        /// </summary>
        private bool isDefaultPort;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTelnetPortCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="telnetPortInfo">The telnet port info.</param>
        public AddNewTelnetPortCommand(ProjectDomainObjectBase parent, TelnetPortInfo telnetPortInfo)
            : base(parent)
        {
            this.telnetPortInfo = telnetPortInfo;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTelnetPortCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="telnetPortInfo">The telnet port info.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        public AddNewTelnetPortCommand(ProjectDomainObjectBase parent, TelnetPortInfo telnetPortInfo, string userName, string password)
            : base(parent)
        {
            this.userName = userName;
            this.password = password;
            this.telnetPortInfo = telnetPortInfo;
            this.allowTweaking = true;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTelnetPortCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="telnetPortInfo">The telnet port info.</param>
        /// <param name="isDefault">if set to <c>true</c> [is default].</param>
        public AddNewTelnetPortCommand(ProjectDomainObjectBase parent, TelnetPortInfo telnetPortInfo, bool isDefault) : base(parent)
        {
            this.telnetPortInfo = telnetPortInfo;
            this.allowTweaking = true;
            this.isDefaultPort = isDefault;
        }

        #region Properties

        /// <summary>
        /// Gets the telnet port info.
        /// </summary>
        /// <value>The telnet port info.</value>
        public TelnetPortInfo TelnetPortInfo
        {
            get { return telnetPortInfo; }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get { return userName; }
        }

        #endregion

        protected override void ExecuteDo()
        {
            // These are runtime type tests, not ObjectType checks. A device target never reaches
            // the processor-system branch.
            if (Target is DomainDeviceBase)
            {
                // Credentials count as absent only when both are null or empty. Example: userName
                // "tech" with a null password calls the three-argument overload with a null
                // password.
                if (string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password))
                {
                    child = ((DomainDeviceBase)Target).AddNewTelnetPortInternal(telnetPortInfo);
                }
                else
                {
                    child = ((DomainDeviceBase)Target).AddNewTelnetPortInternal(telnetPortInfo, userName, password);
                }
            }
            else if (Target is ProcessorSystem)
            {
                // The default flag is tested first, so it takes precedence over any credentials.
                if (isDefaultPort)
                {
                    child = ((ProcessorSystem)Target).AddDefaultTelnetPortInternal();
                }
                else if (string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password))
                {
                    child = ((ProcessorSystem)Target).AddNewTelnetPortInternal();
                }
                else
                {
                    child = ((ProcessorSystem)Target).AddNewTelnetPortInternal(userName, password);
                }
            }
        }

        protected override void UndoDo()
        {
            // child is null if ExecuteDo ran against a target of neither type.
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewTelnetPortCommand";
        }

        /// <summary>
        /// Gets the array of command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            get { return new object[] { Target, userName, password, telnetPortInfo, allowTweaking }; }
        }
    }
}
