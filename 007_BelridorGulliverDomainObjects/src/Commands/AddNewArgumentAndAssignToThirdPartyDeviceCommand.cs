/*
 * Creates a new argument on an integration command, marks it as a programming-model argument and
 * assigns it to a third-party device. The command is the target and the device is fixed at
 * construction.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewArgumentAndAssignToThirdPartyDeviceCommand : CommandBase
    {
        private ThirdPartyDevice thirdPartyDevice;
        /// <summary>
        /// Never reassigned in this class, so every argument this command creates gets
        /// ProgrammingModel.
        /// </summary>
        private IntegrationCommandArgumentType type = IntegrationCommandArgumentType.ProgrammingModel;
        /// <summary>
        /// Constructor for the AddNewArgumentAndAssignToThirdPartyDeviceCommand
        /// </summary>
        /// <param name="integrationCommand"></param>
        /// <param name="thirdPartyDevice"></param>
        public AddNewArgumentAndAssignToThirdPartyDeviceCommand(IntegrationCommand integrationCommand, ThirdPartyDevice thirdPartyDevice) : base(integrationCommand)
        {
            this.thirdPartyDevice = thirdPartyDevice;
        }

        protected override void ExecuteDo()
        {
            IntegrationCommandArgument createdArgument = ((IntegrationCommand)Target).AddNewIntegrationCommandArgument();
            // The type is set before the argument is handed to the device, so the device receives
            // an argument that already has its type.
            createdArgument.IntegrationCommandArgumentType = type;
            thirdPartyDevice.AssignIntegrationCommandArgument(createdArgument);
        }

        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        protected override string GetName()
        {
            return "AddNewArgumentAndAssignToThirdPartyDeviceCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Only the device is reported, not the target command.
                return new object[] { thirdPartyDevice};
            }
        }
    }
}
