/*
 * Detects and repairs corrupt duplicate button programming by running two project stored
 * procedures. The repair procedure returns the affected parent ids.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.ModelViews
{
	public class DuplicateProgrammingModelsHelper
	{
		public static bool HasDuplicateProgrammingModels()
		{
			return HasDuplicateProgrammingModels(null);
		}

		/// <summary>
		/// Without a parent id, no parameter is sent. Any row in any result set counts as a
		/// duplicate, and the search stops at the first row found.
		/// </summary>
		private static bool HasDuplicateProgrammingModels(uint? programmingParentID)
		{
			using (var provider = DataAccessManager.NewProjectProvider("sel_CheckCorruptBtnProgramming"))
			{
				if (programmingParentID != null)
				{
					provider.Add("@ProgrammingParentID", programmingParentID.Value);
				}
				var reader = provider.ExecuteReader();
				do
				{
					if (reader.Read())
					{
						return true;
					}
				} while (reader.NextResult());
			}
			return false;
		}

		public static List<int> ClearDuplicateProgrammingModels()
		{
			return ClearDuplicateProgrammingModels(null);
		}

		private static List<int> ClearDuplicateProgrammingModels(uint? programmingParentID)
		{
			using (var provider = DataAccessManager.NewProjectProvider("SEL_FIXCORRUPTBTNPROGRAMMING"))
			{
				if (programmingParentID != null)
				{
					provider.Add("@ProgrammingParentID", programmingParentID.Value);
				}
				var reader = provider.ExecuteReader();
				var returnCollection = new List<int>();
				// Each row yields one ParentID, and no rows gives an empty list.
				while (reader.Read())
				{
					returnCollection.Add(reader.GetInt32("ParentID").Value);
				}
				// The project is marked dirty even when no row came back.
				Singleton<ProjectStatusFlags>.Instance.MarkDirty();
				return returnCollection;
			}
		}
	}
}
