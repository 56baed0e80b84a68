/*
 * Translates between the behaviour kinds shown to users (ProgrammingModelType) and the stored
 * object types (ObjectType), creates a model of a chosen kind through a programmable item, and
 * picks the default LED logic for a kind from preferences. Several kinds share one stored type and
 * differ only by Direction: both master kinds share one, and six single-scene and jog kinds share
 * another. Creation therefore sets Direction after construction, and reading a kind back inspects
 * Direction. Default LED logic reads RA3-specific integer preferences on RadioRa3 products and
 * enum preferences otherwise, falling back to OnWhenAnyZoneLight.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public static class ProgrammingModelFactory
    {
        // add new products and programming models here.
        public static ProgrammingModelType GetProgrammingModelType(ProgrammingModel programmingModel)
        {
            // Unknown is returned for any object type not listed below. programmingModel must not
            // be null, since its ObjectType is read at once.
            ProgrammingModelType programmingModelType = ProgrammingModelType.Unknown;
            switch (programmingModel.ObjectType)
            {
                case ObjectType.SingleActionProgrammingModel:
                    programmingModelType = ProgrammingModelType.SingleActionProgrammingModel;
                    break;

                case ObjectType.ToggleProgrammingModel:
                    programmingModelType = ProgrammingModelType.ToggleProgrammingModel;
                    break;

                case ObjectType.DualActionProgrammingModel:
                    programmingModelType = ProgrammingModelType.DualActionProgrammingModel;
                    break;

                // Mapped one-to-one, although GetProgrammingModelTypes never offers this kind.
                case ObjectType.SimpleDualActionProgrammingModel:
                    programmingModelType = ProgrammingModelType.SimpleDualActionProgrammingModel;
                    break;

                case ObjectType.MasterRaiseLowerProgrammingModel:
                    // The cast relies on the object type matching the concrete class; a mismatch
                    // throws InvalidCastException. Raise gives MasterRaise, and every other
                    // direction, jog values included, reports MasterLower.
                    MasterRaiseLowerProgrammingModel masterRaiseLower = (MasterRaiseLowerProgrammingModel)programmingModel;
                    if (masterRaiseLower.Direction == RaiseLowerDirection.Raise)
                    {
                        programmingModelType = ProgrammingModelType.MasterRaiseProgrammingModel;
                    }
                    else
                    {
                        programmingModelType = ProgrammingModelType.MasterLowerProgrammingModel;
                    }
                    break;

                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLower = (SingleSceneRaiseLowerProgrammingModel)programmingModel;
                    // Direction tells apart the six kinds that share this object type. Example:
                    // JogToLatchRaise maps to JogToLatchRaiseProgrammingModel, while Lower or any
                    // value not listed falls to SingleSceneLowerProgrammingModel.
                    switch (singleSceneRaiseLower.Direction)
                    {
                        case RaiseLowerDirection.Raise:
                            programmingModelType = ProgrammingModelType.SingleSceneRaiseProgrammingModel;
                            break;

                        case RaiseLowerDirection.JogRaise:
                            programmingModelType = ProgrammingModelType.JogRaiseProgrammingModel;
                            break;

                        case RaiseLowerDirection.JogLower:
                            programmingModelType = ProgrammingModelType.JogLowerProgrammingModel;
                            break;

                        case RaiseLowerDirection.JogToLatchRaise:
                            programmingModelType = ProgrammingModelType.JogToLatchRaiseProgrammingModel;
                            break;

                        case RaiseLowerDirection.JogToLatchLower:
                            programmingModelType = ProgrammingModelType.JogToLatchLowerProgrammingModel;
                            break;

                        default:
                            programmingModelType = ProgrammingModelType.SingleSceneLowerProgrammingModel;
                            break;
                    }
                    break;

                // Advanced toggle and both conditional kinds map one-to-one with no Direction
                // check.
                case ObjectType.AdvancedToggleProgrammingModel:
                    programmingModelType = ProgrammingModelType.AdvancedToggleProgrammingModel;
                    break;

                case ObjectType.SimpleConditionalProgrammingModel:
                    programmingModelType = ProgrammingModelType.SimpleConditionalProgrammingModel;
                    break;

                case ObjectType.AdvancedConditionalProgrammingModel:
                    programmingModelType = ProgrammingModelType.AdvancedConditionalProgramModel;
                    break;
            }

            return programmingModelType;
        }

        /// <summary>
        /// Reverse of GetProgrammingModelType, mapping many kinds to one object type. The direction
        /// is lost here and set again by CreateProgrammingModel. Unmapped kinds, including Unknown,
        /// give ObjectType.Unknown.
        /// </summary>
        public static ObjectType GetObjectTypeForProgrammingModelType(ProgrammingModelType programmingModelType)
        {
            ObjectType objectType = ObjectType.Unknown;
            switch (programmingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    objectType = ObjectType.SingleActionProgrammingModel;
                    break;

                case ProgrammingModelType.ToggleProgrammingModel:
                    objectType = ObjectType.ToggleProgrammingModel;
                    break;

                case ProgrammingModelType.SimpleDualActionProgrammingModel:
                    objectType = ObjectType.SimpleDualActionProgrammingModel;
                    break;

                case ProgrammingModelType.DualActionProgrammingModel:
                    objectType = ObjectType.DualActionProgrammingModel;
                    break;

                // Both master kinds are one stored type, told apart only by Direction.
                case ProgrammingModelType.MasterRaiseProgrammingModel:
                case ProgrammingModelType.MasterLowerProgrammingModel:
                    objectType = ObjectType.MasterRaiseLowerProgrammingModel;
                    break;

                // Six kinds share this type, so a round trip through both maps returns the same
                // kind only once Direction has been set.
                case ProgrammingModelType.SingleSceneRaiseProgrammingModel:
                case ProgrammingModelType.SingleSceneLowerProgrammingModel:
                case ProgrammingModelType.JogRaiseProgrammingModel:
                case ProgrammingModelType.JogLowerProgrammingModel:
                case ProgrammingModelType.JogToLatchRaiseProgrammingModel:
                case ProgrammingModelType.JogToLatchLowerProgrammingModel:
                    objectType = ObjectType.SingleSceneRaiseLowerProgrammingModel;
                    break;

                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                    objectType = ObjectType.AdvancedToggleProgrammingModel;
                    break;

                case ProgrammingModelType.SimpleConditionalProgrammingModel:
                    objectType = ObjectType.SimpleConditionalProgrammingModel;
                    break;

                case ProgrammingModelType.AdvancedConditionalProgramModel:
                    objectType = ObjectType.AdvancedConditionalProgrammingModel;
                    break;

                default:
                    break;
            }

            return objectType;
        }

        /// <summary>
        /// This creates the domain object for the specified Programming Model Type and add it to the appropriate lists
        /// </summary>
        /// <param name="programmableItem">This is the object "container"</param>
        /// <param name="programmingModelType"></param>
        /// <returns></returns>
        public static ProgrammingModel CreateProgrammingModel(IProgrammableItem programmableItem, ProgrammingModelType programmingModelType)
        {
            // The kind is first reduced to an object type and then the programmable item builds
            // the model; an Unknown object type is passed on as it is.
            ObjectType objectType = GetObjectTypeForProgrammingModelType(programmingModelType);
            ProgrammingModel programmingModel = programmableItem.CreateProgrammingModel(objectType);
            // A null model from the item is returned as null, with no direction set.
            if (null != programmingModel)
            {
                // Only kinds that share an object type need Direction, and it is set by property
                // name. Example: JogRaiseProgrammingModel builds a
                // SingleSceneRaiseLowerProgrammingModel with Direction JogRaise, which
                // GetProgrammingModelType reads back as JogRaiseProgrammingModel.
                switch (programmingModelType)
                {
                    // Master models are set through the single-scene class's property name, so
                    // both classes must expose a property named Direction.
                    case ProgrammingModelType.SingleSceneLowerProgrammingModel:
                    case ProgrammingModelType.MasterLowerProgrammingModel:
                        // We can assume direction. There are no extended features for these two objects.
                        programmingModel.SetProperty(nameof(SingleSceneRaiseLowerProgrammingModel.Direction), RaiseLowerDirection.Lower);
                        break;
                    case ProgrammingModelType.SingleSceneRaiseProgrammingModel:
                    case ProgrammingModelType.MasterRaiseProgrammingModel:
                        // We can assume direction. There are no extended features for these two objects.
                        programmingModel.SetProperty(nameof(SingleSceneRaiseLowerProgrammingModel.Direction), RaiseLowerDirection.Raise);
                        break;
                    // Jog kinds map only to the single-scene type, so only that type ever receives
                    // these direction values.
                    case ProgrammingModelType.JogToLatchLowerProgrammingModel:
                        programmingModel.SetProperty(nameof(SingleSceneRaiseLowerProgrammingModel.Direction), RaiseLowerDirection.JogToLatchLower);
                        break;
                    case ProgrammingModelType.JogToLatchRaiseProgrammingModel:
                        programmingModel.SetProperty(nameof(SingleSceneRaiseLowerProgrammingModel.Direction), RaiseLowerDirection.JogToLatchRaise);
                        break;
                    case ProgrammingModelType.JogLowerProgrammingModel:
                        programmingModel.SetProperty(nameof(SingleSceneRaiseLowerProgrammingModel.Direction), RaiseLowerDirection.JogLower);
                        break;
                    case ProgrammingModelType.JogRaiseProgrammingModel:
                        programmingModel.SetProperty(nameof(SingleSceneRaiseLowerProgrammingModel.Direction), RaiseLowerDirection.JogRaise);
                        break;
                }
            }
            return programmingModel;
        }

        /// <summary>
        /// Starts from OnWhenAnyZoneLight and uses the stored preference value instead when a
        /// preference exists. Example: ToggleProgrammingModel has no preference key, so it always
        /// gets OnWhenAnyZoneLight.
        /// </summary>
        public static Belridor.Gulliver.InfoObjects.ReferenceInfo.LedLogicType GetDefaultLedLogicTypeForProgrammingModelType(ProgrammingModelType programmingModelType)
        {
            Belridor.Gulliver.InfoObjects.ReferenceInfo.LedLogicType defaultLedLogicType = Belridor.Gulliver.InfoObjects.ReferenceInfo.LedLogicType.OnWhenAnyZoneLight;

            PreferenceDomainObjectBase preferenceDomainObjectBase = GetDefaultLedLogicPreferenceForProgrammingModelType(programmingModelType);
            if (preferenceDomainObjectBase != null)
            {
                // The stored value is cast directly, so the preference must hold a LedLogicType
                // value.
                defaultLedLogicType = (Belridor.Gulliver.InfoObjects.ReferenceInfo.LedLogicType)preferenceDomainObjectBase.PreferenceValue;
            }

            return defaultLedLogicType;
        }

        /// <summary>
        /// Returns null for every kind except single action, dual action and advanced toggle, and
        /// whenever the preference manager returns null.
        /// </summary>
        public static Belridor.Gulliver.DomainObjects.Preferences.PreferenceDomainObjectBase GetDefaultLedLogicPreferenceForProgrammingModelType(ProgrammingModelType programmingModelType)
        {
            Belridor.Gulliver.DomainObjects.Preferences.PreferenceDomainObjectBase? preferenceDomainObjectBase;

            // RadioRa3 products, as judged by IsRadioRa3Product, read their own preference keys;
            // all other products use the general keys.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                preferenceDomainObjectBase = GetLedLogicTypePreferenceForProgrammingModelTypeForRA3(programmingModelType);
            }
            else
            {
                preferenceDomainObjectBase = GetLedLogicTypePreferenceForProgrammingModelType(programmingModelType);
            }

            return preferenceDomainObjectBase;
        }

        /// <summary>
        /// RA3 keys for the three kinds, read as IntegerType preferences; any other kind leaves the
        /// result null.
        /// </summary>
        private static PreferenceDomainObjectBase GetLedLogicTypePreferenceForProgrammingModelTypeForRA3(ProgrammingModelType programmingModelType)
        {
            PreferenceDomainObjectBase? preferenceDomainObjectBase = null;
            switch (programmingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    {
                        // Every lookup goes through the one shared PreferenceManager instance.
                        preferenceDomainObjectBase = Singleton<PreferenceManager>.Instance.GetPreference(
                            Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.Programming_DefaultLEDForSingle_RA3, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.IntegerType);

                        break;
                    }
                case ProgrammingModelType.DualActionProgrammingModel:
                    {
                        preferenceDomainObjectBase = Singleton<PreferenceManager>.Instance.GetPreference(
                            Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.Programming_DefaultLEDForDual_RA3, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.IntegerType);

                        break;
                    }
                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                    {
                        preferenceDomainObjectBase = Singleton<PreferenceManager>.Instance.GetPreference(
                            Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.Programming_DefaultLEDForToggle_RA3, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.IntegerType);

                        break;
                    }
            }
            return preferenceDomainObjectBase;
        }

        /// <summary>
        /// General keys for the same three kinds, read as EnumType preferences; any other kind
        /// yields null.
        /// </summary>
        private static PreferenceDomainObjectBase GetLedLogicTypePreferenceForProgrammingModelType(ProgrammingModelType programmingModelType)
        {
            PreferenceDomainObjectBase? preferenceDomainObjectBase = null;
            switch (programmingModelType)
            {
                case ProgrammingModelType.SingleActionProgrammingModel:
                    {
                        preferenceDomainObjectBase = Singleton<PreferenceManager>.Instance.GetPreference(
                            Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.Programming_DefaultLEDForSingle, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.EnumType);

                        break;
                    }

                case ProgrammingModelType.DualActionProgrammingModel:
                    {
                        preferenceDomainObjectBase = Singleton<PreferenceManager>.Instance.GetPreference(
                            Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.Programming_DefaultLEDForDual, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.EnumType);

                        break;
                    }
                case ProgrammingModelType.AdvancedToggleProgrammingModel:
                    {
                        preferenceDomainObjectBase = Singleton<PreferenceManager>.Instance.GetPreference(
                            Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.Programming_DefaultLEDForToggle, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.EnumType);

                        break;
                    }
            }
            return preferenceDomainObjectBase;
        }
    }
}
