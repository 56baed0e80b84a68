/*
 * Merges several space types of a domain into one new space type with the given name and color,
 * and keeps the result in NewSpaceType.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class MergeSpaceTypesCommand : CommandBase
    {
        #region Class Data Members

        private const string UndoDoMethodName = "UndoDo";

        #endregion Class Data Members

        #region Public Properties

        public string NewName { get; private set; }

        public int NewColor { get; private set; }

        public IEnumerable<SpaceType> SpaceTypesToMerge { get; private set; }

        #endregion Public Properties
        #region Class Constants

        private const string CommandName = "MergeSpaceTypesCommand";

        #endregion Class Constants


        #region Constructor

        /// <summary>
        /// The domain becomes Target; the merge does not happen until ExecuteDo runs.
        /// </summary>
        public MergeSpaceTypesCommand(Domain parent, IEnumerable<SpaceType> spaceTypesToMerge,int newColor, string newName)
            : base(parent)
        {
            NewName = newName;
            NewColor = newColor;
            SpaceTypesToMerge = spaceTypesToMerge;
        }

        #endregion Constructor

        #region Internal Properties

        /// <summary>
        /// Null until ExecuteDo has run; after that it holds the space type that
        /// MergeSpaceTypesInternal returned.
        /// </summary>
        internal SpaceType NewSpaceType { get; private set; }

        #endregion Internal Properties

        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            var domain = (Domain)Target;

            // The domain performs the whole merge of the listed space types under the new name and
            // color.
            NewSpaceType = domain.MergeSpaceTypesInternal(SpaceTypesToMerge, NewColor, NewName);
        }

        /// <summary>
        /// No undo step is defined for this command; it throws with its command and method names, as
        /// AddNewFixtureCommand does with the same two constants.
        /// </summary>
        protected override void UndoDo()
        {
            throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { CommandName, UndoDoMethodName }));
        }

        protected override string GetName()
        {
            return CommandName;
        }

        #endregion CommandBase Implementation
    }
}
