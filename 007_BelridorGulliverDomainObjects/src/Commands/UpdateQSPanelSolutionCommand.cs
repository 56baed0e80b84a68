/*
 * Command that applies changed QS panel properties to an enclosure. ExecuteDo forwards the stored
 * arguments to the enclosure's internal update. Undo always throws a localized
 * unsupported-operation exception. CommandParameters reports the target and then the arguments.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Infrastructure.CommandFramework;
    using Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class UpdateQSPanelSolutionCommand : CommandBase
    {
        /// <summary>
        /// Captured by the constructor and passed on unchanged.
        /// </summary>
        private QSPanelPropertyChangeArguments qsPanelPropertyChangeArguments;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateQSPanelSolutionCommand"/> class.
        /// </summary>
        /// <param name="enclosure">The enclosure.</param>
        /// <param name="propertyChangeArguments">The property change arguments.</param>
        public UpdateQSPanelSolutionCommand(Enclosure enclosure, QSPanelPropertyChangeArguments propertyChangeArguments) : base(enclosure)
        {
            qsPanelPropertyChangeArguments = propertyChangeArguments;
        }

        #region Overridden Public Methods

        protected override void ExecuteDo()
        {
            // The enclosure performs the update; this command only carries the arguments.
            this.Enclosure.UpdateQSPanelSolutionInternal(qsPanelPropertyChangeArguments);
        }

        protected override void UndoDo()
        {
            // Undo is not supported: it always throws a BelridorException with the localized
            // unsupported-operation text.
            throw new BelridorException(I18NGulliver.UnsupportedOperation);
        }

        protected override string GetName()
        {
            return "UpdateQSPanelSolutionCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Order is target, then property arguments.
                return new object[]
                           {
                               this.Target,
                               qsPanelPropertyChangeArguments
                           };
            }
        }

        #endregion Overridden Public Methods

        #region Private Properties

        /// <summary>
        /// Reads the command target back as an Enclosure; the constructor accepts only an
        /// Enclosure.
        /// </summary>
        internal Enclosure Enclosure
        {
            get { return this.Target as Enclosure; }
        }

        internal QSPanelPropertyChangeArguments QSPanelPropertyChangeArguments
        {
            get { return qsPanelPropertyChangeArguments; }
        }

        #endregion Private Properties
    }
}
