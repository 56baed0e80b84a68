/*
 * Command that applies a changed set of power panel properties, and optionally a matching model
 * solution, to an enclosure through the command framework. ExecuteDo passes both stored values to
 * the enclosure's internal update method. Undo is refused with a localized unsupported-operation
 * exception. CommandParameters exposes the target and both arguments; the solution is null when
 * the two-argument constructor was used.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Infrastructure.CommandFramework;
    using Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class UpdatePowerPanelModelSolutionCommand : CommandBase
    {
        /// <summary>
        /// Set once in a constructor and handed to the enclosure unchanged.
        /// </summary>
        private PowerPanelPropertyChangeArguments powerPanelPropertyChangeArguments;
        /// <summary>
        /// Stays null unless the three-argument constructor supplies it.
        /// </summary>
        private PowerPanelModelSolution powerPanelModelSolution;

        internal PowerPanelPropertyChangeArguments PowerPanelPropertyChangeArguments
        {
            get { return powerPanelPropertyChangeArguments; }
        }

        internal PowerPanelModelSolution PowerPanelModelSolution
        {
            get { return powerPanelModelSolution; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePowerPanelModelSolutionCommand"/> class.
        /// </summary>
        /// <param name="enclosure">The enclosure.</param>
        /// <param name="propertyChangeArguments">The property change arguments.</param>
        public UpdatePowerPanelModelSolutionCommand(Enclosure enclosure, PowerPanelPropertyChangeArguments propertyChangeArguments)
            : base(enclosure)
        {
            // The solution is left null here, so the enclosure receives only the property
            // arguments.
            powerPanelPropertyChangeArguments = propertyChangeArguments;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePowerPanelModelSolutionCommand"/> class.
        /// </summary>
        /// <param name="enclosure">The enclosure.</param>
        /// <param name="propertyChangeArguments">The property change arguments.</param>
        /// <param name="powerPanelModelSolution">The solution corresponding to new PowerPanelPropertyChangeArguments.</param>
        public UpdatePowerPanelModelSolutionCommand(Enclosure enclosure, PowerPanelPropertyChangeArguments propertyChangeArguments, PowerPanelModelSolution powerPanelModelSolution)
            : base(enclosure)
        {
            powerPanelPropertyChangeArguments = propertyChangeArguments;
            this.powerPanelModelSolution = powerPanelModelSolution;
        }

        #region Overridden Public Methods

        protected override void ExecuteDo()
        {
            // Both fields are passed together, and the enclosure performs the update itself.
            this.Enclosure.UpdatePowerPanelModelSolutionInternal(powerPanelPropertyChangeArguments, powerPanelModelSolution);
        }

        protected override void UndoDo()
        {
            // Undo is not supported: it always throws a BelridorException with the localized
            // unsupported-operation text.
            throw new BelridorException(I18NGulliver.UnsupportedOperation);
        }

        protected override string GetName()
        {
            return "UpdatePowerPanelModelSolutionCommand";
        }

        /// <summary>
        /// Order is target, property arguments, solution; the solution may be null.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return new object[]
                           {
                               this.Target,
                               powerPanelPropertyChangeArguments, 
                               powerPanelModelSolution
                           };
            }
        }

        #endregion Overridden Public Methods

        #region Private Properties

        /// <summary>
        /// Reads the command target back as an Enclosure; both constructors accept only an
        /// Enclosure.
        /// </summary>
        internal Enclosure Enclosure
        {
            get { return this.Target as Enclosure; }
        }
        #endregion Private Properties
    }
}
