/*
 * Implements the freeform integration ID template as one shared object exposed through Instance.
 * Freeform IDs have no subfields, so GetSubFields is always empty, GetSubfieldsValue always throws
 * and ValidateIntegrationId accepts any value. GenerateIntegrationId scans upward from the
 * manager's base address for the first ID that is not in use. IntegrationIdHasChanged uses it to
 * give an area's zones, partition walls, control station devices, shade groups and certain
 * enclosure devices their own IDs, or to clear those IDs when the area has none.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    #region FreeFormIntegrationIdTemplate class
    /// <summary>
    ///     FreeFormIntegrationIdTemplate class, containing methods to manipulate the IntegrationId objects
    /// </summary>
    public class FreeFormIntegrationIdTemplate : IIntegrationIdTemplate
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the FreeFormIntegrationIdTemplate class
        /// </summary>
        private FreeFormIntegrationIdTemplate()
        {
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Created once per instance, which in practice means once, because the private constructor
        /// is called only for the static instance field.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        private const string ClassName = "FreeFormIntegrationIdTemplate";

        #endregion

        #region IIntegrationIdTemplate Members

        #region Public Properties

        /// <summary>
        ///     Returns the name to be displayed for this Integration Id Template
        /// </summary>
        public string DisplayName
        {
            // Fetches a reader instance on each get rather than reusing stringManager.
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Freeform); }
        }

        /// <summary>
        ///     Returns the type of the Integration Id Template
        /// </summary>
        public IntegrationIDTemplateType TemplateType
        {
            get { return IntegrationIDTemplateType.Freeform; }
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Returns an empty subfield list
        /// </summary>
        /// <returns>IList of IntegrationIdSubField objects, which is empty</returns>
        public IList<SubField> GetSubFields(ObjectType objectType)
        {
            // Returns a new empty list on every call, whatever objectType is, so callers can
            // modify it without affecting later calls.
            return new List<SubField>();
        }

        /// <summary>
        ///     Dummy function for Free Form Template
        ///     Function throws an exception always
        /// </summary>
        /// <param name="domainObject">DomainControlBase object within the project</param>
        /// <returns>Dictionary of subfield types and values</returns>
        public Dictionary<SubFieldType, uint> GetSubfieldsValue(DomainControlBase domainObject)
        {
            // Freeform IDs have no subfields, so this always throws; the exception text names this
            // class and this method.
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.InvalidSubFieldType,
                new object[] {ClassName, "GetSubfieldsValue"}));
        }

        /// <summary>
        ///     Function to generate the next freeform Integration Id
        /// </summary>
        /// <param name="domainControlBase">DomainControlBase object within the project.</param>
        /// <returns>Integration Id value</returns>
        public uint GenerateIntegrationId(DomainControlBase domainControlBase)
        {
            // Ignores domainControlBase: the result depends only on the manager's base address and
            // on which IDs are in use.
            var id = IntegrationIdManager.GetManager().IntegrationIdBaseAddress;
            // Takes the first unused value at or above the base; for example, base 1 with IDs 1
            // and 2 in use gives 3. The ID is not recorded here, so two calls with nothing
            // assigned in between return the same value.
            while (IntegrationIdManager.GetManager().IsIntegrationIdInUse(id))
            {
                ++id;
            }

            return id;
        }

        /// <summary>
        ///     Function to process the change of IntegrationId within the project.
        /// </summary>
        /// <param name="parent">parent DomainControlBase object within the project.</param>
        public void IntegrationIdHasChanged(DomainControlBase parent)
        {
            // Only an area passes changes on to its children, and only when the project flag is
            // set; any other parent, or a cleared flag, leaves children untouched.
            if (parent.ObjectType != ObjectType.Area || !Project.GenerateIntegrationIdForChildren)
            {
                return;
            }

            var area = (Area) parent;

            // Visits only the object types the project lists, in the order they are returned.
            foreach (var integrationIdObjectType in Project.GetIntegrationIdObjectTypes())
            {
                var childObjectType = integrationIdObjectType.Key;
                switch (childObjectType)
                {
                    case ObjectType.Zone:
                        foreach (Zone child in area.GetZones())
                        {
                            // When the area has an ID, children that already have one keep it;
                            // when the area has none, every child is cleared, whether or not it
                            // had an ID.
                            if (area.HasIntegrationId)
                            {
                                if (!child.HasIntegrationId)
                                {
                                    // Each generated ID is set on the child before the next call,
                                    // because GenerateIntegrationId does not reserve what it
                                    // returns.
                                    child.SetProperty("IntegrationId", GenerateIntegrationId(child));
                                }
                            }
                            else
                            {
                                child.SetProperty("IntegrationId", null);
                            }
                        }

                        break;
                    case ObjectType.PartitionWall:
                        foreach (PartitionWall child in area.GetPartitionWalls())
                        {
                            if (area.HasIntegrationId)
                            {
                                if (!child.HasIntegrationId)
                                {
                                    child.SetProperty("IntegrationId", GenerateIntegrationId(child));
                                }
                            }
                            else
                            {
                                child.SetProperty("IntegrationId", null);
                            }
                        }

                        break;
                    case ObjectType.ControlStation:
                        foreach (ControlStation child in area.GetControlStations())
                        {
                            // IDs go to each station's devices, not to the control station itself.
                            foreach (ControlStationDevice subChild in child.GetControlStationDevices())
                            {
                                if (area.HasIntegrationId)
                                {
                                    if (!subChild.HasIntegrationId)
                                    {
                                        subChild.SetProperty("IntegrationId",
                                            GenerateIntegrationId(subChild));
                                    }
                                }
                                else
                                {
                                    subChild.SetProperty("IntegrationId", null);
                                }
                            }
                        }

                        break;
                    case ObjectType.ShadeGroup:
                        // Only shade groups with assigned shades are visited, so groups without
                        // shades keep whatever ID they have, even when the area loses its own.
                        foreach (ShadeGroup child in area.GetShadeGroupsWithAssignedShades())
                        {
                            if (area.HasIntegrationId)
                            {
                                if (!child.HasIntegrationId)
                                {
                                    child.SetProperty("IntegrationId", GenerateIntegrationId(child));
                                }
                            }
                            else
                            {
                                child.SetProperty("IntegrationId", null);
                            }
                        }

                        break;
                    case ObjectType.EnclosureDevice:
                        foreach (EnclosureDevice enclosureDevice in area.GetEnclosureDevices())
                        {
                            // Only these three enclosure device types take part; any other device
                            // is skipped and keeps its current ID.
                            switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                            {
                                case EnclosureDeviceType.DeltaPAKSensor:
                                case EnclosureDeviceType.LumaCare:
                                case EnclosureDeviceType.WritableDeviceWithInternalInputsOutputs:

                                    if (area.HasIntegrationId)
                                    {
                                        if (!enclosureDevice.HasIntegrationId)
                                        {
                                            enclosureDevice.SetProperty("IntegrationId",
                                                GenerateIntegrationId(enclosureDevice));
                                        }
                                    }
                                    else
                                    {
                                        enclosureDevice.SetProperty("IntegrationId", null);
                                    }

                                    break;
                                default:
                                    // This continue moves to the next device in the foreach,
                                    // because a switch has no loop of its own to continue.
                                    continue;
                            }
                        }

                        break;
                    // These types need no child handling here and are passed over without error.
                    case ObjectType.Area:
                    case ObjectType.HVAC:
                    case ObjectType.TimeClock:
                        break;
                    default:
                        // Any other type ends the loop, but IDs already set or cleared for earlier
                        // types stay as they are.
                        throw new Exception(
                            stringManager.GetExceptionString(I18NStringKey.InvalidObjectTypeForIntegerationId));
                }
            }
        }

        /// <summary>
        ///     Function to process the Integration Id template change.
        /// </summary>
        /// <param name="template">updated integration id template.</param>
        public void LoadFromTemplate(IIntegrationIdTemplate template)
        {
            // Only a Radius template is rejected; every other template type is accepted without
            // changing this template.
            switch (template.TemplateType)
            {
                case IntegrationIDTemplateType.Radius:
                    throw new BelridorException(I18NStringKey.RadiusTemplateLoadFromTemplateMethodNotImplemented);
            }
        }

        /// <summary>
        ///     Function to validate a given IntegrationId value
        /// </summary>
        /// <param name="domainControlBase">DomainControlBase object for which the validations have to be performed.</param>
        /// <param name="integrationId">IntegrationId value</param>
        /// <returns>true if integration id is valid; false otherwise.</returns>
        public bool ValidateIntegrationId(DomainControlBase domainControlBase, uint? integrationId)
        {
            // Accepts every value, including null, without checking for duplicates or looking at
            // the object.
            return true;
        }

        #endregion

        #endregion

        #region Internal methods

        #region Property

        /// <summary>
        ///     Singleton instance of the FreeFormIntegrationIdTemplate class
        /// </summary>
        public static IIntegrationIdTemplate Instance
        {
            // Always returns the same object, built by the static initializer of instance.
            get { return instance; }
        }

        #endregion

        #endregion

        #region Private Members

        /// <summary>
        /// The only instance, since the constructor is private; it is created when the type is
        /// initialized, no later than the first read of Instance.
        /// </summary>
        private static FreeFormIntegrationIdTemplate instance = new FreeFormIntegrationIdTemplate();

        #endregion
    }
    #endregion
 }
