/*
 * Holds the single OneTimeRoutine of a OneTimeSchedule. Fetch loads it from the database by the
 * schedule's id and reuses a cached routine when one exists. The SetNew overloads create a new
 * routine under the schedule, named by default or by the caller, and attach it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// OneTimeRoutineSingleChild implements child panel object around OneTimeRoutine and
	/// takes care of of domain object membership
	/// If Owner is new, it doesn't fetch itself from database
	/// </summary>
	internal class OneTimeRoutineSingleChild : DomainObjectSingleChildBase<OneTimeRoutine,OneTimeSchedule>
	{
		public OneTimeRoutineSingleChild(OneTimeSchedule parent, string defaultName)
			: base(parent, defaultName)
		{
		}

		public override void Fetch()
		{
			if (!Owner.IsNew)
			{
				// Rows come from sel_DailyRoutines filtered by the parent id. List-changed events
				// are suppressed during loading, and the previous flag is restored afterwards.
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DailyRoutines"))
				{
					provider.Add("@InpParentID", Owner.Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					bool oldSuppressEvent = Owner.SuppressListChangedEvent;
					Owner.SuppressListChangedEvent = true;

					while (reader.Read())
					{
						OneTimeRoutine dailyRoutine = OneTimeRoutine.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						Set(dailyRoutine);
					}
					Owner.SuppressListChangedEvent = oldSuppressEvent;
				}
			}
		}

		public OneTimeRoutine SetNew()
		{
			OneTimeRoutine newOneTimeRoutine = OneTimeRoutine.Create(DefaultName, Owner);
			Set(newOneTimeRoutine);
			return newOneTimeRoutine;
		}

		public OneTimeRoutine SetNew(string name)
		{
			OneTimeRoutine newOneTimeRoutine = OneTimeRoutine.Create(name, Owner);
			Set(newOneTimeRoutine);
			return newOneTimeRoutine;
		}
	}
}
