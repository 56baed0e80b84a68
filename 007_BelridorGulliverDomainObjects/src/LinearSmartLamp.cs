/*
 * A linear smart lamp owns one composite emitter, one composite emitter controller and one link
 * node, each held in a single-child wrapper, plus lists of emitters and emitter controllers. Built
 * from a fixture or a linear fixture type, it creates those children through CreateDescendents,
 * with one emitter and controller pair per emitter controller entry in its model. Loading goes
 * through FetchInternal, which checks pending deletions and the cache before reading the SmartLamp
 * table; child objects are attached through LoadChildInternal. Copying to an area records
 * original-to-copy pairs in the clipboard cache. Deletion clears every child and also deletes the
 * fixture unless it is user defined.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    ///  Linear Smart Lamps are assigned a controller,links, emitters
    /// </summary>
    public class LinearSmartLamp : SmartLampBase
    {
        static LinearSmartLamp()
        {
            // Three rules are registered. The name must be unique among loads at the same level.
            // The load types must be compatible when AssignFixtureCommand runs. SerialNumber must
            // pass the serial-number uniqueness rule.
            LoadNameUniqueAtSameLevel.Create(typeof(LinearSmartLamp), "Name", I18NStringKey.DOM_LinearSmartLamp_NameUnique);
            LoadTypeCompatibleWithLoad.Create(typeof(LinearSmartLamp), typeof(AssignFixtureCommand), I18NStringKey.DOM_LinearSmartLamp_LoadTypesAreNotCompatible);
            SerialNumberUniqueForOblaniaDevicesRule.Create(typeof(LinearSmartLamp), "SerialNumber", I18NStringKey.DOM_Oblania_SerialNumberMustBeUniqueForAllOblaniaDevices);
        }

        /// <summary>
        /// These backing fields stay null until the matching property below first creates the
        /// wrapper, so every access must go through those properties.
        /// </summary>
        private CompositeEmitterSingleChild compositeEmitterSingleChild;
        private CompositeEmitterControllerSingleChild compositeEmitterControllerSingleChild;
        private EmitterList childEmitters;
        private EmitterControllerList childEmitterControllers;
        private GreenPhyLinkNodeSingleChild linkNodeSingleChild;

        /// <summary>
        /// Private consturctor to allow the object to have private getters to enforce changes through public methods only.
        /// </summary>
        private LinearSmartLamp()
        {
            // Used only by FetchInternal, which fills in the rest from a database row.
            ObjectType = ObjectType.LinearSmartLamp;
        }

        private LinearSmartLamp(string name, Area parent, Fixture fixture)
            : base(ObjectType.LinearSmartLamp, name, parent)
        {
            CreateDescendents(fixture);
        }

        private LinearSmartLamp(string name, Area parent, SmartLampFixtureType fixtureType)
            : base(ObjectType.LinearSmartLamp, name, parent)
        {
            // Only linear fixture types are accepted; any other type throws ArgumentException
            // before any child is created.
            if (!fixtureType.IsLinear())
                throw new ArgumentException("Given fixture Type is not supported");

            // The lamp gets a fixture of its own, made from the type with load type NotApplicable.
            Fixture newFixture = CreateUndefinedFixture(fixtureType, LoadType.NotApplicable);
            CreateDescendents(newFixture);
        }

        #region Child Objects
        private CompositeEmitterSingleChild CompositeEmitterSingleChild
        {
            get
            {
                // Created on first access with a localized label; the other child wrappers below
                // follow the same lazy pattern.
                if (compositeEmitterSingleChild == null)
                {
                    compositeEmitterSingleChild = new CompositeEmitterSingleChild(this, stringManager.GetString(I18NStringKey.DOM_LinearSmartLamp_AssignedCompositeEmitter));
                }
                return compositeEmitterSingleChild;
            }
        }

        private CompositeEmitterControllerSingleChild CompositeEmitterControllerSingleChild
        {
            get
            {
                if (compositeEmitterControllerSingleChild == null)
                {
                    compositeEmitterControllerSingleChild = new CompositeEmitterControllerSingleChild(this, stringManager.GetString(I18NStringKey.DOM_LinearSmartLamp_AssignedCompositeEmitterController));
                }
                return compositeEmitterControllerSingleChild;
            }
        }

        private EmitterList ChildEmitters
        {
            get
            {
                if (childEmitters == null)
                {
                    childEmitters = new EmitterList(this, "ChildEmitters");
                }
                return childEmitters;
            }
        }

        private EmitterControllerList ChildEmitterControllers
        {
            get
            {
                if (childEmitterControllers == null)
                {
                    childEmitterControllers = new EmitterControllerList(this, "ChildEmitterControllers");
                }
                return childEmitterControllers;
            }
        }

        private GreenPhyLinkNodeSingleChild GreenPhyLinkNodeSingleChild
        {
            get
            {
                if (linkNodeSingleChild == null)
                {
                    linkNodeSingleChild = new GreenPhyLinkNodeSingleChild(this, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DOM_Switch_LinearSmartLampSwitchLegGreenPhyLink));
                }
                return linkNodeSingleChild;
            }
        }
        #endregion

        #region Properties
        internal CompositeEmitter CompositeEmitter
        {
            get
            {
                return this.CompositeEmitterSingleChild.Value;
            }
        }

        internal CompositeEmitterController CompositeEmitterController
        {
            get
            {
                return this.CompositeEmitterControllerSingleChild.Value;
            }
        }

        /// <summary>
        /// Observable forms of the two lists, separate from the plain read-only collections
        /// returned by GetEmitters and GetEmitterControllers.
        /// </summary>
        internal BelridorObservableReadOnlyCollection<Emitter> ObservableEmitters
        {
            get
            {
                return ChildEmitters.GetObservableContents();
            }
        }

        internal BelridorObservableReadOnlyCollection<EmitterController> ObservableEmitterControllers
        {
            get
            {
                return ChildEmitterControllers.GetObservableContents();
            }
        }

        public GreenPhyLinkNode LinkNode
        {
            get
            {
                return this.GreenPhyLinkNodeSingleChild.Value;
            }
        }

        public override Processor ControllingProcessor
        {
            get
            {
                Processor controllingDevice = null;

                // Follows the link this lamp's node is assigned to back to that link's owner node
                // and its parent device, then asks that device for its processor; with no
                // assignment the result is null.
                DomainDeviceBase linkAssignedTo = this.LinkNode.LinkAssignedTo != null ? (DomainDeviceBase)this.LinkNode.LinkAssignedTo.GetOwnerLinkNode().BelridorParent : null;
                if (linkAssignedTo != null)
                    controllingDevice = linkAssignedTo.ControllingProcessor;

                return controllingDevice;
            }
        }
        #endregion

        internal static LinearSmartLamp Create(string name, Area parent, Fixture fixture)
        {
            return new LinearSmartLamp(name, parent, fixture);
        }

        internal static LinearSmartLamp Create(string name, Area parent, SmartLampFixtureType oblaniaFixtureType)
        {
            return new LinearSmartLamp(name, parent, oblaniaFixtureType);
        }

        /// <summary>
        /// Creates a new LinearSmartLamp object from DB if one doesn't exist in the cache
        /// otherwise return the reference to the one that exist in the cache
        /// </summary>
        /// <param name="reader">Active Data Reader instance to the SmartLamp table in the DB</param>
        /// <returns>A new LinearSmartLamp object if one doesn't exist in the cache</returns>
        internal static LinearSmartLamp CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id comes from the current row and the same reader is passed on, so a lamp
            // missing from the cache is initialized without a second query.
            return FetchInternal(GetSmartLampIdFromReader(reader), reader);
        }

        /// <summary>
        /// Assumption - Assumes that LinearSamrtLamp are deleted cascaded into a child LinearSamrtLampSwitchLeg or Profile.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LinearSmartLamp Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static LinearSmartLamp FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A lamp queued for deletion is reported as absent, even if it is still in the cache.
            if (DeleteManager.IsContained(ObjectType.LinearSmartLamp, id))
                return null;

            // Both a cached lamp and a newly loaded one pass through ValidateAndReturn. A new one
            // is read from the given row, or from the database when no reader is given.
            LinearSmartLamp returnCachedObject = Cache.GetCache().Get(ObjectType.LinearSmartLamp, id) as LinearSmartLamp;
            if (returnCachedObject == null)
            {
                returnCachedObject = new LinearSmartLamp();
                if (reader == null)
                {
                    returnCachedObject.DBFetch(id);
                }
                else
                {
                    returnCachedObject.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(returnCachedObject);
        }

        private void DBFetch(uint id)
        {
            // Runs sel_SmartLamp for the id and reads only the first row; with no row, the lamp
            // keeps just its object type. The provider is disposed when the block ends.
            using (var provider = DataAccessManager.NewProjectProvider("sel_SmartLamp"))
            {
                provider.Add("@SmartLampID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #region Convenience Functions
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every property is validated here, and none needs handling beyond the base setter.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            return SetPropertyInternalWithoutValidation(propertyName, propertyValue);
        }

        public override Zone GetAssociatedZone()
        {
            // The lamp has no zone of its own; it reports the one its composite emitter is
            // associated with.
            return this.CompositeEmitter.AssociatedZone;
        }

        #endregion

        #region Overrides for DomainObjectBase
        protected override void DeleteDescendants()
        {
            // Base children are removed first, then the single children are cleared and both lists
            // are deleted.
            base.DeleteDescendants();

            this.CompositeEmitterSingleChild.Clear();
            this.CompositeEmitterControllerSingleChild.Clear();
            ChildEmitters.DeleteAll();
            ChildEmitterControllers.DeleteAll();
            this.GreenPhyLinkNodeSingleChild.Clear();
            // A user-defined fixture is kept; any other assigned fixture is deleted together with
            // the lamp.
            if (!AssignedFixture.IsUserDefined)
                AssignedFixture.Delete();
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            LinearSmartLamp clonedLinearSmartLamp = null;
            Area parentArea = parent as Area;
            // Only an Area can receive a copy; any other parent yields null.
            if (parentArea != null)
            {
                // If this lamp was already copied in the current clipboard operation, that copy is
                // returned instead of making a second one.
                if (ClipboardContext.Instance.Cache.Keys.Contains(this))
                    return ClipboardContext.Instance.Cache[this] as DomainObjectBase;

                string availableName = parentArea.GetNextAvailableNameInList(this.ObjectType, this.Name);
                // When the associated zone has already been copied, the new lamp is added with the
                // copied zone; otherwise the overload without a zone argument is used.
                if (ClipboardContext.Instance.Cache.ContainsKey(this.CompositeEmitter.AssociatedZone))
                {
                    Zone zone = (Zone)ClipboardContext.Instance.Cache[this.CompositeEmitter.AssociatedZone];
                    clonedLinearSmartLamp = parentArea.AddNewLinearSmartLamp(availableName, this.AssignedFixture, zone);
                }
                else
                {
                    clonedLinearSmartLamp = parentArea.AddNewLinearSmartLamp(availableName, this.AssignedFixture);
                }

                // After the lamp pair is recorded, emitters are mapped by position, original
                // emitter i to copy emitter i, so the copy must have at least as many emitters as
                // this lamp.
                ClipboardContext.Instance.Cache.Add(this, clonedLinearSmartLamp);

                //Save the child objects into the Cache for Clipboard functionality
                for (int i = 0; i < this.ChildEmitters.Count; i++)
                    ClipboardContext.Instance.Cache.Add(this.ChildEmitters[i], clonedLinearSmartLamp.ChildEmitters[i]);

                CopySingleChildPropertyInternal(clonedLinearSmartLamp);
            }

            return clonedLinearSmartLamp;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            LinearSmartLamp linearSmartLamp = (LinearSmartLamp)target;
            // The target must be a LinearSmartLamp, otherwise the cast throws
            // InvalidCastException; only emitter properties are copied here.
            ChildEmitters.CopyChildrenProperties(linearSmartLamp.GetEmitters());
        }

        protected override void CreateDescendents(Fixture fixture)
        {
            // SmartLampInfo must be available once the base step returns, because the link node
            // and the emitter pairs below are read from its model.
            base.CreateDescendents(fixture);
            CompositeEmitterSingleChild.SetNew();
            CompositeEmitterControllerSingleChild.SetNew();
            // Ties the new composite controller to the new composite emitter, so both single
            // children must be created before this call.
            CompositeEmitterController.AssignItemInternal(CompositeEmitter);
            // Uses the first link node entry of the model; First throws InvalidOperationException
            // when the model lists none.
            GreenPhyLinkNodeSingleChild.SetNew(SmartLampInfo.ModelInfo.LinkNodeInfoList.First());

            // One emitter and one controller are added per entry, and each controller is assigned
            // the emitter made with it. A model with three entries yields three emitters, three
            // controllers and three pairs.
            foreach (EmitterControllerInfo emitterControllerInfo in SmartLampInfo.ModelInfo.EmitterControllerInfoInfoList)
            {
                Emitter emitter = this.AddNewEmitter();
                EmitterController emitterController = this.AddNewEmitterController();
                emitterController.AssignItemInternal(emitter);
            }
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Only emitters and emitter controllers are accepted; any other object type throws
            // BelridorInvalidArgumentException.
            switch (child.ObjectType)
            {
                case ObjectType.Emitter:
                    this.ChildEmitters.LoadItem(child as Emitter);
                    break;
                case ObjectType.EmitterController:
                    this.ChildEmitterControllers.LoadItem(child as EmitterController);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.EXC_Gen_NotSupported, new object[] { typeof(LinearSmartLamp).ToString() });
            }
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Accepts the same two types as LoadChildInternal, but here the list creates the new
            // child.
            switch (childObjectType)
            {
                case ObjectType.Emitter:
                    return this.ChildEmitters.AddNew();
                case ObjectType.EmitterController:
                    return this.ChildEmitterControllers.AddNew();
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.EXC_Gen_NotSupported, new object[] { typeof(LinearSmartLamp).ToString() });
            }
        }

        /// <summary>
        /// Creates an Emitter
        /// </summary>
        /// <returns></returns>
        private Emitter AddNewEmitter()
        {
            // The child is created through AddNewChildCommand, whose result is cast to the lamp;
            // the new emitter is then read as the last entry of the list.
            LinearSmartLamp parent = (LinearSmartLamp)new AddNewChildCommand(this, ObjectType.Emitter).Execute();
            return parent.ChildEmitters[parent.ChildEmitters.Count - 1];
        }

        /// <summary>
        /// Creates an EmitterController
        /// </summary>
        /// <returns></returns>
        private EmitterController AddNewEmitterController()
        {
            // Follows the same steps as AddNewEmitter, for the controller list.
            LinearSmartLamp parent = (LinearSmartLamp)new AddNewChildCommand(this, ObjectType.EmitterController).Execute();
            return parent.ChildEmitterControllers[parent.ChildEmitterControllers.Count - 1];
        }

        public ReadOnlyCollection<Emitter> GetEmitters()
        {
            // A read-only collection of the current emitters; CopySingleChildPropertyInternal uses
            // it to reach a target lamp's emitters.
            return ChildEmitters.GetContents();
        }

        #endregion

        internal ReadOnlyCollection<EmitterController> GetEmitterControllers()
        {
            // Read-only collection of the controllers, alongside the observable form in
            // ObservableEmitterControllers.
            return ChildEmitterControllers.GetContents();
        }
    }
}
