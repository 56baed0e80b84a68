/*
 * Wraps the detaching of a zonable from a zone as a command. The zone is handed to the base class
 * as the target. Executing casts it back to Zone, casts the zonable to ProjectDomainObjectBase and
 * calls UnassignInternal. Undo always throws, so this action cannot be reversed through the
 * command.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    ///<summary>
    /// Command for removing a zonable from a zone
    ///</summary>
    internal class UnassignZoneCommand : CommandBase
    {
        #region Constructor / Initialization

        ///<summary>
        /// Create a command for remove zonable from zone
        ///</summary>
        public UnassignZoneCommand(Zone zone, IZonable zonable) : base( zone )
        {
            // The zonable is cast to ProjectDomainObjectBase only in ExecuteDo, so an IZonable of
            // another kind is not rejected here but fails with InvalidCastException at execution.
            Zonable = zonable;
        }

        #endregion


        #region Public Methods

        internal IZonable Zonable
        {
            get;
            private set;
        }

        ///<summary>
        /// Execute the command
        ///</summary>
        protected override void ExecuteDo()
        {
            ((Zone)Target).UnassignInternal( ( ProjectDomainObjectBase )Zonable );
        }

        ///<summary>
        /// Undo the command
        ///</summary>
        protected override void UndoDo()
        {
            // Callers that undo this command get a BelridorException keyed NotSupported instead of
            // a restored assignment.
            throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorException( Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.NotSupported );
        }

        ///<summary>
        /// Get the command name
        ///</summary>
        protected override string GetName()
        {
            // GetType gives the runtime type, so a subclass reports its own name.
            return base.GetType().Name;
        }
        public override object[] CommandParameters
        {
            get
            {
                // The zone (Target) comes first and the zonable second.
                return new object[] { Target, Zonable };
            }
        }

        #endregion
    }

}
