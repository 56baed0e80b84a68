/*
 * Merges the Source SwitchLegGroup into the Target group by calling MergeSwitchLegGroupInternal on
 * the target.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command to Merge SwitchLegGroup to another.
    /// </summary>
    internal class MergeSwitchLegGroupCommand : CommandBase
    {
        #region Internal Properties

        internal SwitchLegGroup Source { get; private set; }

        #endregion Internal Properties

        #region Constructor
        
        /// <summary>
        /// The target group becomes Target, and the source is the group merged into it.
        /// </summary>
        internal MergeSwitchLegGroupCommand(SwitchLegGroup target, SwitchLegGroup source)
            :base(target)
        {
            Source = source;
        }

        #endregion Constructor


        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            ((SwitchLegGroup)Target).MergeSwitchLegGroupInternal(Source);
        }

        protected override void UndoDo()
        {
            // Undo raises an exception with the Generic_Unexpected_Condition key, so this merge is
            // not reverted by the command itself.
            throw new BelridorException(I18NStringKey.Generic_Unexpected_Condition);
        }

        protected override string GetName()
        {
            return "MergeSwitchLegGroupCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, Source}; }
        }

        #endregion CommandBase Implementation

    }
}
