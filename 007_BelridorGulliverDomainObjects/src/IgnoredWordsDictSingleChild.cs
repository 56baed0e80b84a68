/*
 * Loads a project's ignored-words child. Fetch runs sel_IgnoredWordsForProject for the owning
 * project's id and hands each row to IgnoredWordsDict, which returns the cached instance or builds
 * one. Each instance is then attached to the project through Set, with list-change events
 * suppressed.
 */
using System;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    class IgnoredWordsDictSingleChild : DomainObjectSingleChildBase<IgnoredWordsDict, Project>
    {
		public IgnoredWordsDictSingleChild(Project parent, string defaultName)
			: base(parent, defaultName)
		{
		}

		public override void Fetch()
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_IgnoredWordsForProject"))
			{
				provider.Add("@InpParentID", Owner.Id);

				IBelridorDataReader reader = provider.ExecuteReader();

                ///The reason to supress the list change event is from the fact that when we fetch objects, we add it to daughter
                ///notification list, and that fires the ElementAdded event in DomainObjectDaughterListEventArgs class
                ///this causes project to be eventually marked dirty.  This messes reported values when calling
                ///project.FetchProject(id, version) twice on the same object.
                Owner.SuppressListChangedEvent = true;

                while (reader.Read())
				{
					// Reuses a cached instance when one exists, so fetching the same project again
					// attaches the same objects instead of new copies.
					IgnoredWordsDict ignoredWordsDict = IgnoredWordsDict.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

					Set(ignoredWordsDict); // This will automatically set the Parent Object as well
				}

                Owner.SuppressListChangedEvent = false;
            }
		}
    }
}
