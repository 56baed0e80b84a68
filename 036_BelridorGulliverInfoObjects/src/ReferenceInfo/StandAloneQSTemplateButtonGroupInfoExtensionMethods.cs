/*
 * Classifies scene-select button group templates by their numeric Id and maps each one to the
 * scenes its buttons select. IsSceneSelectOffFunction and IsSceneSelectDualFunction each accept a
 * fixed set of Ids, and the two sets do not overlap. GetSceneNumbers returns one scene for every
 * off-function Id and two consecutive scenes for every dual-function Id. The three switches must
 * be kept in step when an Id is added. No state is shared, and each call to GetSceneNumbers builds
 * a new list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public static class StandAloneQSTemplateButtonGroupInfoExtensionMethods
	{
		/// <summary>
		/// True for exactly sixteen Ids. GetSceneNumbers gives each of them a single scene, and
		/// together they cover scenes 1 to 16 once each.
		/// </summary>
		public static bool IsSceneSelectOffFunction(this StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
		{
			switch (standAloneQSTemplateButtonGroupInfo.Id)
			{
				case 63:
				case 64:
				case 65:
				case 107:
				case 120:
				case 129:
				case 130:
				case 131:
				case 132:
				case 133:
				case 134:
				case 135:
				case 136:
				case 137:
				case 138:
				case 139:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True for fifteen Ids. GetSceneNumbers maps each to an adjacent pair of scenes, and
		/// together they cover every pair from (1,2) to (15,16).
		/// </summary>
		public static bool IsSceneSelectDualFunction(this StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
		{
			switch (standAloneQSTemplateButtonGroupInfo.Id)
			{
				case 66:
				case 67:
				case 68:
				case 69:
				case 140:
				case 141:
				case 142:
				case 143:
				case 144:
				case 145:
				case 146:
				case 147:
				case 148:
				case 149:
				case 150:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Only Id 70 qualifies. It is in neither scene list, so GetSceneNumbers returns an empty
		/// list for it.
		/// </summary>
		public static bool IsPartitioningFunction(this StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
		{
			switch (standAloneQSTemplateButtonGroupInfo.Id)
			{
				case 70:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Always returns a new list and never null. Any Id not matched below, such as the
		/// partitioning Id 70, gives an empty list.
		/// </summary>
		public static List<int> GetSceneNumbers(this StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
		{
			List<int> sceneNumbers = new List<int>();
			switch (standAloneQSTemplateButtonGroupInfo.Id)
			{
				case 63:
				{
					sceneNumbers.Add(5);
					break;
				}
				case 64:
				{
					sceneNumbers.Add(9);
					break;
				}
				case 65:
				{
					sceneNumbers.Add(12);
					break;
				}
				case 107:
				{
					sceneNumbers.Add(13);
					break;
				}
				case 120:
				{
					sceneNumbers.Add(1);
					break;
				}
				case 129:
				{
					sceneNumbers.Add(2);
					break;
				}
				case 130:
				{
					sceneNumbers.Add(3);
					break;
				}
				case 131:
				{
					sceneNumbers.Add(4);
					break;
				}
				case 132:
				{
					sceneNumbers.Add(6);
					break;
				}
				case 133:
				{
					sceneNumbers.Add(7);
					break;
				}
				case 134:
				{
					sceneNumbers.Add(8);
					break;
				}
				case 135:
				{
					sceneNumbers.Add(10);
					break;
				}
				case 136:
				{
					sceneNumbers.Add(11);
					break;
				}
				case 137:
				{
					sceneNumbers.Add(14);
					break;
				}
				case 138:
				{
					sceneNumbers.Add(15);
					break;
				}
				case 139:
				{
					sceneNumbers.Add(16);
					break;
				}
				case 66:
				{
					// Enumerable.Range(start, 2) yields start and start + 1, so Range(1, 2) gives
					// scenes 1 and 2, and Range(15, 2) gives 15 and 16.
					sceneNumbers.AddRange(Enumerable.Range(1, 2));
					break;
				}
				case 67:
				{
					sceneNumbers.AddRange(Enumerable.Range(5, 2));
					break;
				}
				case 68:
				{
					sceneNumbers.AddRange(Enumerable.Range(9, 2));
					break;
				}
				case 69:
				{
					sceneNumbers.AddRange(Enumerable.Range(13, 2));
					break;
				}
				case 140:
				{
					sceneNumbers.AddRange(Enumerable.Range(2, 2));
					break;
				}
				case 141:
				{
					sceneNumbers.AddRange(Enumerable.Range(3, 2));
					break;
				}
				case 142:
				{
					sceneNumbers.AddRange(Enumerable.Range(4, 2));
					break;
				}
				case 143:
				{
					sceneNumbers.AddRange(Enumerable.Range(6, 2));
					break;
				}
				case 144:
				{
					sceneNumbers.AddRange(Enumerable.Range(7, 2));
					break;
				}
				case 145:
				{
					sceneNumbers.AddRange(Enumerable.Range(8, 2));
					break;
				}
				case 146:
				{
					sceneNumbers.AddRange(Enumerable.Range(10, 2));
					break;
				}
				case 147:
				{
					sceneNumbers.AddRange(Enumerable.Range(11, 2));
					break;
				}
				case 148:
				{
					sceneNumbers.AddRange(Enumerable.Range(12, 2));
					break;
				}
				case 149:
				{
					sceneNumbers.AddRange(Enumerable.Range(14, 2));
					break;
				}
				case 150:
				{
					sceneNumbers.AddRange(Enumerable.Range(15, 2));
					break;
				}
			}
			return sceneNumbers;
		}
	}
}
