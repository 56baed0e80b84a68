/*
 * Tracks changes to a dual-action programming model, which has press, release and double-tap
 * presets, and applies child preset changes to the project. Only preset validation, preset syncing
 * and the display name are specialized here. Parent handling and value tweaks come from the base
 * class.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    internal class DualActionProgrammingModelMockObject : ProgrammingModelMockObject<DualActionProgrammingModel>
    {
        #region Data Member
        /// <summary>
        /// ValidateState compares the child preset count against this value.
        /// </summary>
        private const int MAXPRESETCOUNT = 2;
        #endregion

        #region Constructors
        public DualActionProgrammingModelMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
        }
        #endregion

        #region Protected Properties
        internal override Preset PressPreset => UnderlyingDomainObject.PressPreset;

        /// <summary>
        /// The base class's PressOffPreset maps to this model's release preset.
        /// </summary>
        internal override Preset PressOffPreset => UnderlyingDomainObject.ReleasePreset;

        internal override Preset DoubleTapPreset => UnderlyingDomainObject.DoubleTapPreset;

        internal override DualActionProgrammingModel UnderlyingDomainObject
        {
            get => ProgrammingModel.Fetch(DomainObjectId) as DualActionProgrammingModel;
        }

        #endregion

        #region Protected Methods

        internal override void ValidateState()
        {
            // The model is valid while the child preset count does not exceed the maximum. For
            // example, counts of 0, 1 or 2 are valid and a count of 3 is not.
            IsValid = ChildPresets.Count <= MAXPRESETCOUNT;
        }

        internal override void ValidateChildObjects()
        {
            ChildPresets.ForEach(presetTweak =>
            {
                PresetMockObject presetMockObject = presetTweak.NewValue as PresetMockObject;

                // Every added preset is accepted after its own children are validated, because
                // IsValid is forced to true. Other presets keep whatever their
                // ValidateChildObjects set.
                if (presetTweak.TweakType == TweakType.Added)
                {
                    presetMockObject.ValidateChildObjects();
                    presetMockObject.IsValid = true;
                }
                else
                {
                    presetMockObject.ValidateChildObjects();
                }
            });
            // Invalid presets are removed before the count check. The model stays valid while at
            // least one child preset remains, which replaces the result of ValidateState.
            ChildPresets.RemoveAll(presetTweak => !((MockObject)presetTweak.NewValue).IsValid);
            if(ChildPresets.Count > 0)
            {
                IsValid = true;
            }
            else
            {
                IsValid = false;
            } 
        }

        internal override void SyncChildObjectsState()
        {
            ChildPresets.ForEach(mockObject =>
            {
                // Do one by one operation.
                PresetMockObject presetMockObject = mockObject.NewValue as PresetMockObject;
                // Added presets have no case here, so they are not written to the domain model.
                // Deleted presets are removed only if they still exist in the project.
                switch (mockObject.TweakType)
                {
                    case TweakType.Deleted:
                        if (presetMockObject.UnderlyingDomainObject != null)
                        {
                            presetMockObject.UnderlyingDomainObject.Delete();
                        }
                        break;
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        presetMockObject.SyncState();
                        break;
                }
            });
            
        }

        protected override string GetProgrammingModelName()
        {
            var programmingModelName = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.PRESET_DTPM);

            // When AllowDoubleTap changed, the double-tap label and its old and new values are
            // added to the localized model name.
            if (AllowDoubleTap.TweakType == TweakType.Updated)
            {
                programmingModelName = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.PREFIX_BLANKS_2,
                                                      programmingModelName,
                                                      Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DOUBLE_TAP_LABEL),
                                                      FormatDisplayName(AllowDoubleTap.OldValue, AllowDoubleTap.NewValue));
            }

            return programmingModelName;
        }

        #endregion
    }
}
