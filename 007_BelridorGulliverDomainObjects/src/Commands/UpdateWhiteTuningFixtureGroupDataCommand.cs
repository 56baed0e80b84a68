/*
 * Command that replaces a fixture group's tunable-white data. ExecuteDo passes the data given at
 * construction to the fixture group's internal update method, and an internal property also
 * exposes it.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Infrastructure.CommandFramework;
    using System;

    public class UpdateWhiteTuningFixtureGroupDataCommand : CommandBase
    {
        #region Constants

        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "UpdateWhiteTuningFixtureGroupDataCommand";
        #endregion Constants

        #region Instance Variables

        /// <summary>
        /// Set once by the constructor.
        /// </summary>
        private WhiteTuningFixtureGroupData whiteTuningFixtureGroupData;
        #endregion Instance Variables

        #region Constructor

        public UpdateWhiteTuningFixtureGroupDataCommand(FixtureGroup fixtureGroup,WhiteTuningFixtureGroupData groupData) : base(fixtureGroup)
        {
            whiteTuningFixtureGroupData = groupData;
        }
        #endregion Constructor

        #region Internal Properties

        internal WhiteTuningFixtureGroupData WhiteTuningFixtureGroupData
        {
            get { return whiteTuningFixtureGroupData; }
        }
        #endregion Internal Properties
        #region Overridden Functions

        /// <summary>
        /// Target is cast back to FixtureGroup, the only type the constructor accepts, and receives
        /// the stored data.
        /// </summary>
        protected override void ExecuteDo()
        {
            (Target as FixtureGroup).UpdateWhiteTuningFixtureGroupDataInternal(whiteTuningFixtureGroupData);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            // Returns the CommandName constant.
            return CommandName;
        }

        #endregion Overridden Functions
    }
}
