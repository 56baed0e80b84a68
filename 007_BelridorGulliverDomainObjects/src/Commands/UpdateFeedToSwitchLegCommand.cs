/*
 * Sets the feed string of one switch leg, the command target. The assignment is skipped when the
 * value is already equal, and undo throws an exception keyed UnAuthorizedOperation.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class UpdateFeedToSwitchLegCommand : CommandBase
    {
        private readonly string feed;

        public UpdateFeedToSwitchLegCommand(SwitchLeg switchLeg, string feed) : base(switchLeg)
        {
            this.feed = feed;
        }

        protected override void ExecuteDo()
        {
            // String comparison is by value, so the Feed setter runs only when the text actually
            // differs.
            if (this.SwitchLeg.Feed != this.Feed)
            {
                this.SwitchLeg.Feed = this.Feed;
            }
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UnAuthorizedOperation);
        }

        protected override string GetName()
        {
            return "UpdateFeedToSwitchLegCommand";
        }

        internal SwitchLeg SwitchLeg
        {
            get
            {
                // Null when the target is not a SwitchLeg, and ExecuteDo would then fail.
                return Target as SwitchLeg;
            }
        }

        internal string Feed
        {
            get
            {
                return feed;
            }
        }

        /// <summary>
        /// Only the feed is listed; the switch leg is known through the target.
        /// </summary>
        public override object[] CommandParameters => new object[] { feed };
    }
}
