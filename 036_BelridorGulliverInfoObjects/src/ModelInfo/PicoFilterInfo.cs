/*
 * Describes one handheld keypad model: button count, raise/lower, layout and scene flags read from
 * a single database row, plus a button kit and a four-button type derived from them. Fetch returns
 * the cached instance from the shared model cache when there is one. On a miss it runs DBFetch,
 * which copies the first row through InitializeFromDatabase, and caches the result only when
 * HasValidId accepts it. GetPicoFilterInfosForFamilyGroup lists the ids of models in the same
 * family group as a given model and resolves each one through Fetch, so repeated lookups reuse
 * cached instances.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class PicoFilterInfo : FilterInfoBase
{
    PicoFilterInfo() : base(ModelInfoObjectType.PicoFilterInfo)
    {
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = reader.GetNotNullUInt32("ModelInfoID");
        // ModelInfo is resolved from the id that was just read, so the keypad and its general
        // model record share an Id.
        ModelInfo = Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(Id);
        Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
        FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");

        NumberOfButtons = reader.GetNotNullInt32("NumberOfButtons");
        HasRaiseLower = reader.GetBool("HasRaiseLower");
        LayoutStyle = (PicoLayoutStyle)reader.GetNotNullUInt32("LAYOUTSTYLETYPE");
        IsNightLight = reader.GetBool("ISNIGHTLIGHT");
        IsDualSceneKeypad = reader.GetBool("IsDualScene");
        IsScenePresetKeypad = reader.GetBool("IsScenePreset");
    }

    public int NumberOfButtons { get; private set; }

    public bool HasRaiseLower { get; private set; }

    public PicoLayoutStyle LayoutStyle { get; private set; } 

    public bool IsNightLight { get; private set; }

    public bool IsDualSceneKeypad {  get; private set; }

    public bool IsScenePresetKeypad { get; private set; }

    public PicoButtonKit PicoButtonKit
    {
        get
        {
            // TwoB stays the result for any button count other than 2, 3 or 4, and for a
            // four-button model with none of the three flags set.
            PicoButtonKit picoButtonKind = PicoButtonKit.TwoB;
            switch (NumberOfButtons)
            {
                case 2: picoButtonKind = HasRaiseLower ? PicoButtonKit.TwoBRL : PicoButtonKit.TwoB; break;
                case 3: picoButtonKind = HasRaiseLower ? PicoButtonKit.ThreeBRL : PicoButtonKit.ThreeB; break;
                // With four buttons the flags are tried in the order raise/lower, dual scene,
                // scene preset, so a model with both HasRaiseLower and IsDualSceneKeypad gives
                // FourB_Scene_RaiseLower. For example, 4 buttons with HasRaiseLower false and
                // IsDualSceneKeypad true gives FourB_Dual_Scene.
                case 4:
                    {
                        if (HasRaiseLower)
                        {
                            picoButtonKind = PicoButtonKit.FourB_Scene_RaiseLower;
                        }
                        else if (IsDualSceneKeypad)
                        {
                            picoButtonKind = PicoButtonKit.FourB_Dual_Scene;
                        }
                        else if (IsScenePresetKeypad)
                        {
                            picoButtonKind = PicoButtonKit.FourB_Scene_Presets;
                        }
                    }
                    break;
            }

            return picoButtonKind;
        }
    }

    public Pico4ButtonType Pico4ButtonType
    {
        get
        {
            // Uses the same flag order as PicoButtonKit but does not look at NumberOfButtons, and
            // falls back to ToggleGroup when no flag is set, so the DualGroup starting value is
            // always replaced.
            Pico4ButtonType type = Pico4ButtonType.DualGroup;

            if (HasRaiseLower)
            {
                type = Pico4ButtonType.RaiseLowerGroup;
            }
            else if (IsDualSceneKeypad)
            {
                type = Pico4ButtonType.DualGroup;
            }
            else if (IsScenePresetKeypad)
            {
                type = Pico4ButtonType.ScenePreset;
            }
            else
            {
                type = Pico4ButtonType.ToggleGroup;
            }

            return type;
        }
    }

    /// <summary>
    /// Returns a readonly list containing PicoFilterInfos that are in the same family group as the PicoFilterInfo
    /// that was the argument.
    /// </summary>
    public static ReadOnlyCollection<PicoFilterInfo> GetPicoFilterInfosForFamilyGroup(uint modelInfoID)
    {
        List<PicoFilterInfo> picoFilterInfos = new List<PicoFilterInfo>();

        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_PicoFltrInfoIdsInSameFamGrp", true))
        {
            db.Add("@ModelInfoID", modelInfoID);
            IBelridorDataReader reader = db.ExecuteReader();

            while (reader.Read())
            {
                // Each row's id is resolved through Fetch, so models already cached are reused and
                // only uncached ones query the database.
                picoFilterInfos.Add(Fetch(reader.GetNotNullUInt32("ModelInfoID")));
            }
        }

        // Callers get a read-only wrapper over a list built fresh for this call.
        return picoFilterInfos.AsReadOnly();
    }

    /// <summary>
    /// Returns an instance of PicoFilterInfo for the specified modelInfoID.
    /// The PicoFilterInfo object will be fully populated with properties.
    /// </summary>
    public static PicoFilterInfo Fetch(uint id)
    {
        PicoFilterInfo picoFilterInfo = (PicoFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PicoFilterInfo, id);

        if (picoFilterInfo == null)
        {
            picoFilterInfo = new PicoFilterInfo();
            picoFilterInfo.DBFetch(id);

            // An instance that HasValidId rejects is neither cached nor returned, so a later call
            // with the same id queries the database again.
            if (!picoFilterInfo.HasValidId)
                picoFilterInfo = null;
            else
                ModelInfoController.GetController().ModelInfoObjectCache.Add(picoFilterInfo);
        }

        return picoFilterInfo;
    }

    protected override void DBFetch(uint id)
    {
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_PicoFilterInfo", true))
        {
            db.Add("@ModelInfoID", id);
            IBelridorDataReader reader = db.ExecuteReader();
            // Only the first row is used; if there is no row, the instance keeps its constructed
            // state.
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }
    }
}
