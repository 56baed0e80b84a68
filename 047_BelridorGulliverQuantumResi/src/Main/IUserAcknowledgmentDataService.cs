/*
 * The users' agreement acceptances, as InstanceContainer hands out UserAcknowledgmentDataService
 * (written from its callers; the first commit lacks it).
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public interface IUserAcknowledgmentDataService
    {
        IList<UserAcknowledgment> UserAcknowledgments { get; }

        void SaveUserAcknowledgments();

        bool IsCurrentUserAcknowlegmentRequired();

        void Clear();
    }
}
