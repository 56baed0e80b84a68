/*
 * Numbers the loads on each wiring link before compiling. OnBeforeCompile loads plug-in loads and
 * emitters into the cache and reads one row per load from a project query. It treats consecutive
 * rows with the same LinkID as one link, collects that link's unnumbered loads, and lets
 * SetOutputNumbers give them the lowest free numbers. Wired-dimmer numbers from a second query are
 * written afterwards and override the first pass, and then the project is saved. The two lists
 * hold the state of one link only and are cleared between links.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	internal class LoadOutputNumberOnLinkCompiler : CompilerProcessorBase
	{
		private static LoadOutputNumberOnLinkCompiler instance;

		private int currentCompiledLoadCount;

		private int totalLoadToBeCompiledCount;

		private List<int> assignedOutputNumbers = new List<int>();

		private List<DomainObjectBase> loadsHavingNullOutputNumber = new List<DomainObjectBase>();

		public static LoadOutputNumberOnLinkCompiler Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LoadOutputNumberOnLinkCompiler();
				}
				return instance;
			}
		}

		public override string Description => BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CompileDuplicateLoads);

		private LoadOutputNumberOnLinkCompiler()
		{
		}

		public override void OnBeforeCompile()
		{
			ResetLoadAndOutputNumberList();
			currentCompiledLoadCount = 0;
			CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PlugInLoad);
			CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Emitter);

			DataTable dataTable;
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("GetLoadOutputNumOnLink"))
			{
				provider.CommandTimeout = 120;
				dataTable = provider.LoadDataTable();
			}
			foreach (DataRow item in dataTable.Rows)
			{
				// Clearing every value makes all loads count as unnumbered, so each link is
				// renumbered from 0 and the progress total equals the row count.
				item["OutputNumberOnLink"] = DBNull.Value;
			}
			totalLoadToBeCompiledCount = dataTable.Select("OutputNumberOnLink IS NULL").Count();
			if (totalLoadToBeCompiledCount > 0)
			{
				// Starting with the first row's link means that row does not trigger a flush of an
				// empty group.
				uint num = Convert.ToUInt32(dataTable.Rows[0]["LinkID"]);
				uint num2 = num;
				Link link = Link.Fetch(num);
				foreach (DataRow item2 in dataTable.Rows)
				{
					num = Convert.ToUInt32(item2["LinkID"]);
					// A change of link writes out the previous link's group. Rows must therefore
					// arrive grouped by LinkID, or one link would be numbered in several
					// independent groups.
					if (num != num2)
					{
						SetOutputNumbers();
						ResetLoadAndOutputNumberList();
						num2 = num;
						link = Link.Fetch(num);
					}
					// Loads on GRAFIKT links are left out of the numbering.
					if (link.LinkInfo.LinkType != InfoObjects.ModelInfo.LinkType.GRAFIKT)
					{
						if (Convert.IsDBNull(item2["OutputNumberOnLink"]))
						{
							loadsHavingNullOutputNumber.Add(DomainObjectUtilities.GetDomainObject(Convert.ToUInt32(item2["LoadID"]), (ObjectType)Convert.ToUInt32(item2["ObjectType"])));
						}
						else
						{
							assignedOutputNumbers.Add(Convert.ToInt32(item2["OutputNumberOnLink"]));
						}
					}
				}
				// Writes out the last link's group, which no link change follows.
				SetOutputNumbers();
			}
			// This runs after the general numbering, so these switch legs keep the numbers from
			// this query.
			UpdateOutputNumberForLV17();
			Project.SaveProject(false, true);
		}

		private void UpdateOutputNumberForLV17()
		{
			DataTable dataTable;
			using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("GETOUTPUTNUMBERFORWIREDDIMMER"))
			{
				dataTable = dBProvider.LoadDataTable();
			}
			foreach (DataRow row in dataTable.Rows)
			{
				SwitchLeg.Fetch(Convert.ToUInt32(row["SWITCHLEGID"])).OuputNumberOnLink = Convert.ToUInt16(row["OUTPUTNUMBER"]);
			}
		}

		/// <summary>
		/// Gives unnumbered loads the gaps first, then the numbers after them. With assigned
		/// [0,1,3], Range(0,5) minus these gives [2,4], so three loads get 2, 4 and then 5. With
		/// nothing assigned, LastOrDefault gives 0 and the free list is [0,1], so loads get 0, 1,
		/// 2, 3 and so on.
		/// </summary>
		private void SetOutputNumbers()
		{
			assignedOutputNumbers.Sort();
			List<int> list = Enumerable.Range(0, assignedOutputNumbers.LastOrDefault() + 2).Except(assignedOutputNumbers).ToList();
			int num = 0;
			int nextAvailableOutputNumber = 0;
			foreach (DomainObjectBase item in loadsHavingNullOutputNumber)
			{
				if (num < list.Count)
				{
					nextAvailableOutputNumber = list[num];
					num++;
				}
				else
				{
					// Once the free list runs out, numbering counts up from the last number given.
					nextAvailableOutputNumber++;
				}
				SetOutputNumber(item, nextAvailableOutputNumber);
				ProgressStepChanged(++currentCompiledLoadCount, totalLoadToBeCompiledCount, ObjectType.PlugInLoad.ToString());
			}
		}

		/// <summary>
		/// Only switch legs and emitters receive a number, and other types are ignored. The int is
		/// cast to ushort, so values above 65535 wrap.
		/// </summary>
		private void SetOutputNumber(DomainObjectBase load, int nextAvailableOutputNumber)
		{
			SwitchLeg switchLeg = load as SwitchLeg;
			Emitter emitter = load as Emitter;
			if (switchLeg != null)
			{
				switchLeg.OuputNumberOnLink = (ushort)nextAvailableOutputNumber;
			}
			else if (emitter != null)
			{
				emitter.OuputNumberOnLink = (ushort)nextAvailableOutputNumber;
			}
		}

		private void ResetLoadAndOutputNumberList()
		{
			assignedOutputNumbers.Clear();
			loadsHavingNullOutputNumber.Clear();
		}

		public override void OnAfterCompile()
		{
			ResetLoadAndOutputNumberList();
		}
	}
}
