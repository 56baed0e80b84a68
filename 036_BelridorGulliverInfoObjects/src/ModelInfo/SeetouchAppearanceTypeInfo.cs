/*
 * Maps a keypad appearance id to a wall-button-kit enum name, loads every distinct target
 * appearance for that name from the model database, and builds one button mapping per target.
 * Fetch checks the shared model-info cache first; on a miss it creates the object, sets the name
 * and Id, runs DBFetch and caches the result. DBFetch fills targetAppearanceTypes through
 * InitializeFromDatabase before walking it, so that order must hold.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class SeetouchAppearanceTypeInfo : AppearanceTypeInfo
	{
		private SeetouchAppearanceTypeInfo()
			: base(ModelInfoObjectType.SeetouchAppearanceTypeInfo)
		{
		}

		public string ModelAppearanceTypeInfoId
		{
			get { return modelAppearanceTypeInfoId; }
		}

		public static SeetouchAppearanceTypeInfo Fetch(uint id)
		{
			// The id is a position in the enum's declared names, so id 2 picks the third name; an
			// id at or beyond the name count makes the index throw IndexOutOfRangeException.
			string modelAppearanceXrmlValue = System.Enum.GetNames(typeof(ModelAppearanceType.seeTouchWallButtonKits))[(int)id];
			SeetouchAppearanceTypeInfo keypadAppearance = (SeetouchAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SeetouchAppearanceTypeInfo, id);
			if (keypadAppearance == null)
			{
				keypadAppearance = new SeetouchAppearanceTypeInfo();
				// Must be set before DBFetch, because ButtonMappingInfo.CreateNew reads
				// ModelAppearanceTypeInfoId.
				keypadAppearance.modelAppearanceTypeInfoId = modelAppearanceXrmlValue;
				keypadAppearance.Id = id;
				keypadAppearance.DBFetch(modelAppearanceXrmlValue);
				
				ModelInfoController.GetController().ModelInfoObjectCache.Add(keypadAppearance);
			}

			return keypadAppearance;
		}

		protected void DBFetch(string modelAppearanceValue)
		{
			using (var dataBroker = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPFORKYPD"))
			{
				dataBroker.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
				IBelridorDataReader reader = dataBroker.ExecuteReader();
				InitializeFromDatabase(reader);
			}
			foreach (string targettype in targetAppearanceTypes)
			{
				ButtonMappingInfo btnMappingInfo = new ButtonMappingInfo();
				btnMappingInfo= ButtonMappingInfo.CreateNew(targettype.Trim(), ModelAppearanceTypeInfoId);
				buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targettype.Trim(), btnMappingInfo));
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			targetAppearanceTypes = new List<string>();
			while (reader.Read())
			{
				targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
			}
			// Duplicates are removed on the raw strings and trimming happens later in DBFetch, so
			// values that differ only in surrounding spaces stay separate here.
			targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
		}
		private List<string> targetAppearanceTypes;
		private string modelAppearanceTypeInfoId;
	}
}
