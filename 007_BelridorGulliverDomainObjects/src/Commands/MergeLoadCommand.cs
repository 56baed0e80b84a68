/*
 * Merges the Source load (a SwitchLeg) into the Target SwitchLeg by handing off to
 * MergeLoadInternal on the target.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command to Merge SwitchLeg to another.
    /// </summary>
    internal class MergeLoadCommand : CommandBase
    {
        #region Internal Properties

        internal SwitchLeg Source { get; private set; }

        #endregion Internal Properties

        #region Constructor
        
        /// <summary>
        /// The target becomes the command's Target, and the source is the load absorbed into it.
        /// </summary>
        internal MergeLoadCommand(SwitchLeg target, SwitchLeg source)
            :base(target)
        {
            Source = source;
        }

        #endregion Constructor


        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            ((SwitchLeg)Target).MergeLoadInternal(Source);
        }

        protected override void UndoDo()
        {
            // Undo through this command raises an exception with the Generic_Unexpected_Condition
            // key instead of restoring the source load.
            throw new BelridorException(I18NStringKey.Generic_Unexpected_Condition);
        }

        protected override string GetName()
        {
            return "MergeLoadCommand";
        }

        public override object[] CommandParameters
        {
            // Passes both loads so the command framework can see the pair being merged.
            get { return new object[] { Target, Source}; }
        }

        #endregion CommandBase Implementation

    }
}
