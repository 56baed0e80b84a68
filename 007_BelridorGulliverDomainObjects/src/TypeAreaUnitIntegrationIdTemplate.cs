/*
 * Builds, splits and checks ten-digit integration ids made of one type digit, seven area digits
 * and two unit digits. Areas use type 0 with unit 00, and control station devices, zones and
 * enclosure devices use types 1 to 3. A new id takes its area digits from the owning area, from a
 * sibling that already has an id, or from IntegrationIdFetcher, and its unit from the sort order;
 * it is then stepped until IntegrationIdManager reports it free. Changing an area's id rewrites,
 * creates or clears its children's ids, and leaving the freeform template regenerates every
 * registered id.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Implements IIntegrationIdTemplate for the type-area-unit layout; the one shared object is
    /// reached through Instance.
    /// </summary>
    public class TypeAreaUnitIntegrationIdTemplate : IIntegrationIdTemplate
    {
        #region Private Constructor

        /// <summary>
        /// Private, so the static instance field holds the only object of this class.
        /// </summary>
        private TypeAreaUnitIntegrationIdTemplate() { }

        #endregion

        #region Constants

        /// <summary>
        /// Type digit for each kind of object, placed first among the ten digits, so an area id
        /// (type 0) loses its leading zeros once converted to a number: area 15 gives 0000001500,
        /// stored as 1500.
        /// </summary>
        private const uint AREATYPE = 0;
        private const uint CSDTYPE = 1;
        private const uint ZONETYPE = 2;
        private const uint ENCLOSUREDEVICE = 3;
        /// <summary>
        /// Unit digits an area's own id always carries; children take their unit from their sort
        /// order instead.
        /// </summary>
        private const uint AREAUNIT = 0;

        /// <summary>
        /// Digit counts of the type, area and unit subfields; they add up to the ten digits that
        /// BreakIntoSubFields and SetSubfieldValue pad to and slice at offsets 0, 1 and 8.
        /// </summary>
        private const int TYPESIZE = 1;
        private const int AREASIZE = 7;
        private const int UNITSIZE = 2;

        #endregion

        #region Data Members

        /// <summary>
        /// Per-instance localized string reader used for the display name and the subfield names.
        /// </summary>
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        #endregion

        #region IIntegrationIdTemplate Members

        /// <summary>
        /// Gets the Internationalized display name of the subset
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get { return stringManager.GetString(I18NStringKey.TYPE_AREA_UNIT_INTEGRATION_ID_TEMPLATE_NAME); }
        }

        /// <summary>
        /// Gets the Template Type.
        /// </summary>
        /// <value>The type of the template.</value>
        public IntegrationIDTemplateType TemplateType
        {
            get { return IntegrationIDTemplateType.TypeAreaUnit; }
        }

        /// <summary>
        /// Gets the Type-Area-Unit instance.
        /// </summary>
        /// <value>The instance.</value>
        public static IIntegrationIdTemplate Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the sub fields for the given object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns></returns>
        public IList<SubField> GetSubFields(ObjectType objectType)
        {
            // Lists the type, area and unit subfields with their sizes, in id order. For an area
            // the area subfield is the one created with false, while for control stations and
            // zones it is the unit subfield; any other object type, enclosure devices included,
            // throws.
            List<SubField> subFieldList = new List<SubField>();

            string strType = stringManager.GetString(I18NStringKey.TYPE_SUBFIELD_NAME);
            string strArea = stringManager.GetString(I18NStringKey.AREA_SUBFIELD_NAME);
            string strUnit = stringManager.GetString(I18NStringKey.UNIT_SUBFIELD_NAME);

            switch (objectType)
            {
                case ObjectType.Area:
                    subFieldList.Add(new SubField(strType, TYPESIZE, true));
                    subFieldList.Add(new SubField(strArea, AREASIZE, false));
                    subFieldList.Add(new SubField(strUnit, UNITSIZE, true));
                    break;

                case ObjectType.ControlStation:
                case ObjectType.Zone:
                    subFieldList.Add(new SubField(strType, TYPESIZE, true));
                    subFieldList.Add(new SubField(strArea, AREASIZE, true));
                    subFieldList.Add(new SubField(strUnit, UNITSIZE, false));
                    break;

                default:
                    throw new BelridorException(I18NStringKey.TYPE_AREA_UNIT_UNKNOWN_OBJECT_TYPE); //This case should not occur
            }

            return subFieldList;
        }

        /// <summary>
        /// Generates a new Integration ID for the given domain object
        /// </summary>
        /// <param name="domainControlBase">The domain object</param>
        /// <returns></returns>
        public uint GenerateIntegrationId(DomainControlBase domainControlBase)
        {
            uint type;
            uint area;
            uint unit;

            // Picks the type code and the starting area and unit. Children share the area digits
            // resolved from their ancestor area and start at their sort order, with a sort order
            // of 0 raised to 1, so a child starts at unit 01 at the lowest.
            switch (domainControlBase.ObjectType)
            {
                case ObjectType.Area:
                    type = AREATYPE;
                    // An area's own area digits come from its existing id, from a child's id, or
                    // from a fresh number, through GetAreaSubfieldIntegrationId.
                    area = GetAreaSubfieldIntegrationId(domainControlBase as Area);
                    unit = AREAUNIT;
                    break;
                case ObjectType.ControlStation:
                    type = CSDTYPE;
                    area = GetAreaSubfieldIntegrationId(domainControlBase.GetAncestorObject(ObjectType.Area) as Area);
                    unit = (uint)domainControlBase.SortOrder;
                    if (unit == 0)
                    {
                        unit = 1;
                    }
                    break;
                case ObjectType.Zone:
                    type = ZONETYPE;
                    area = GetAreaSubfieldIntegrationId(domainControlBase.GetAncestorObject(ObjectType.Area) as Area);
                    unit = (uint)domainControlBase.SortOrder;
                    if (unit == 0)
                    {
                        unit = 1;
                    }
                    break;
                case ObjectType.EnclosureDevice:
                    type = ENCLOSUREDEVICE;
                    area = GetAreaSubfieldIntegrationId(domainControlBase.GetAncestorObject(ObjectType.Area) as Area);
                    unit = (uint)domainControlBase.SortOrder;
                    if (unit == 0)
                    {
                        unit = 1;
                    }
                    break;
                default:
                    throw new BelridorException(I18NStringKey.TYPE_AREA_UNIT_UNKNOWN_OBJECT_TYPE); //This case should not occur
            }

            // A child's unit must fit the unit digits, so units above 99 wrap back into 01 to 99.
            uint maxUnit = (uint)Math.Pow(10, UNITSIZE) - 1;
            if (unit > maxUnit)
            {
                unit = (unit - 1) % maxUnit + 1;
            }
            uint unitsTried = 0;

            // Combine the subfields to get the Combined Subfield values.
            uint combinedSubFields = Convert.ToUInt32(
                string.Format("{0:D" + TYPESIZE + "}", type)
                + string.Format("{0:D" + AREASIZE + "}", area)
                + string.Format("{0:D" + UNITSIZE + "}", unit));

            // Retries until IntegrationIdManager reports the id unused, always keeping the type
            // digit. An area draws a fresh area number on each pass while keeping unit 00; any
            // child keeps its area digits and bumps its unit, wrapping from 99 back to 01. Example: a zone with sort order 3 in
            // area 15 starts as 2 + 0000015 + 03 = 2000001503, and if that is taken the next try
            // is 2000001504.
            while (IntegrationIdManager.GetManager().IsIntegrationIdInUse(combinedSubFields))
            {
                switch (domainControlBase.ObjectType)
                {
                    case ObjectType.Area:
                        area = IntegrationIdFetcher.NextId();
                        break;
                    case ObjectType.ControlStation:
                        unit = unit % maxUnit + 1;
                        break;
                    case ObjectType.Zone:
                        unit = unit % maxUnit + 1;
                        break;
                    case ObjectType.EnclosureDevice:
                        unit = unit % maxUnit + 1;
                        break;
                    // Not reached for the types above, because the first switch already threw for
                    // any other object type.
                    default:
                        break;
                }
                // Every unit of this area is taken once all of them have been tried.
                if (domainControlBase.ObjectType != ObjectType.Area && ++unitsTried >= maxUnit)
                {
                    throw new OverflowException();
                }
                //Combine the new area or unit value and check again.
                //If this id is still used go back to the start of this loop.
                combinedSubFields = Convert.ToUInt32(
                   string.Format("{0:D" + TYPESIZE + "}", type)
                   + string.Format("{0:D" + AREASIZE + "}", area)
                   + string.Format("{0:D" + UNITSIZE + "}", unit));
            }

            // This method only queries IntegrationIdManager; it does not record the id it returns.
            return combinedSubFields;
        }

        /// <summary>
        /// Gets the Sub-fields values of integration id of the domain object.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <returns></returns>
        public Dictionary<SubFieldType, uint> GetSubfieldsValue(DomainControlBase domainObject)
        {
            Dictionary<SubFieldType, uint> fieldValues = new Dictionary<SubFieldType, uint>();

            // Returns an empty dictionary when the object has no id, so callers in this class only
            // index it after checking HasIntegrationId.
            if (domainObject.HasIntegrationId)
            {
                fieldValues = BreakIntoSubFields(domainObject.IntegrationId.Value);
            }

            return fieldValues;
        }

        /// <summary>
        /// Handles the change in IntegrationId action on parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public void IntegrationIdHasChanged(DomainControlBase parent)
        {
            // Only an area's id drives its children; a change on any other object is ignored.
            if (parent.ObjectType != ObjectType.Area) return;
            Area area = parent as Area;
            uint areaSubfield = 0;

            // Visits each object type the project gives integration ids to. For child types, an
            // area with an id copies its area digits into children that already have ids and
            // generates ids for those without one; an area without an id clears every child's id.
            foreach (KeyValuePair<ObjectType, string> pair in Project.GetIntegrationIdObjectTypes())
            {
                ObjectType objType = pair.Key;

                switch (objType)
                {
                    case ObjectType.Zone:
                        if (area.HasIntegrationId)
                        {
                            // Read once per child type; when the area has no id, areaSubfield
                            // keeps its initial 0 and is never used.
                            areaSubfield = GetSubfieldsValue(area)[SubFieldType.Area];
                        }

                        foreach (Zone zone in area.GetZones())
                        {
                            if (area.HasIntegrationId)
                            {
                                if (zone.HasIntegrationId)
                                {
                                    // Keeps the zone's type and unit digits and swaps in the area
                                    // digits, e.g. zone 2000001503 under area subfield 42 becomes
                                    // 2000004203.
                                    SetSubfieldValue(zone, SubFieldType.Area, areaSubfield);
                                }
                                else
                                {
                                    // A zone without an id gets a full new one, whose area digits
                                    // come from this area's current id.
                                    zone.SetProperty("IntegrationId", GenerateIntegrationId(zone));
                                }
                            }
                            else
                            {
                                // With the area's id removed, each zone's id is set to null as
                                // well.
                                zone.SetProperty("IntegrationId", null);
                            }
                        }
                        break;

                    case ObjectType.ControlStation:
                        if (area.HasIntegrationId)
                        {
                            areaSubfield = GetSubfieldsValue(area)[SubFieldType.Area];
                        }

                        foreach (ControlStation controlStation in area.GetControlStations())
                        {
                            // Ids sit on the control station devices, not on the stations, so each
                            // station's devices are visited.
                            foreach (ControlStationDevice csd in controlStation.GetControlStationDevices())
                            {
                                if (area.HasIntegrationId)
                                {
                                    if (csd.HasIntegrationId)
                                    {
                                        SetSubfieldValue(csd, SubFieldType.Area, areaSubfield);
                                    }
                                    else
                                    {
                                        csd.SetProperty("IntegrationId", GenerateIntegrationId(csd));
                                    }
                                }
                                else
                                {
                                    csd.SetProperty("IntegrationId", null);
                                }
                            }
                        }
                        break;
                    case ObjectType.EnclosureDevice:
                        if (area.HasIntegrationId)
                            areaSubfield = GetSubfieldsValue(area)[SubFieldType.Area];

                        foreach (EnclosureDevice enclosureDevice in area.GetEnclosureDevices())
                        {
                            // Only ECODIM and PALLADIOM enclosure devices take part; other
                            // enclosure devices are skipped.
                            if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.ECODIM ||
                                enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PALLADIOM)
                            {
                                if (area.HasIntegrationId)
                                {
                                    if (enclosureDevice.HasIntegrationId)
                                    {
                                        SetSubfieldValue(enclosureDevice, SubFieldType.Area, areaSubfield);
                                    }
                                    else
                                    {
                                        enclosureDevice.SetProperty("IntegrationId", GenerateIntegrationId(enclosureDevice));
                                    }
                                }
                                else
                                {
                                    enclosureDevice.SetProperty("IntegrationId", null);
                                }
                            }
                        }
                        break;

                    // These types take no part in renumbering an area's children.
                    case ObjectType.Area:
                    case ObjectType.ShadeGroup:
                    case ObjectType.TimeClock:
                    case ObjectType.HVACZone:
                    case ObjectType.Variable:
                        break;

                    // Any object type not listed above throws, so a new integration-id type has to
                    // be listed in this switch and in GetChildWithIntegrationId, otherwise both
                    // methods throw.
                    default:
                        //This case should not occur
                        throw new BelridorException(I18NStringKey.TYPE_AREA_UNIT_UNKNWON_OBJECT_TYPE_ADDED_TO_INTEGRATION_IDS);
                }
            }
        }

        /// <summary>
        /// Handles the event when the user changes the template from this instance to the passed in template.
        /// </summary>
        /// <param name="template">The template.</param>
        public void LoadFromTemplate(IIntegrationIdTemplate template)
        {
            // Only a switch away from the freeform template renumbers; a type-area-unit source
            // needs no change and an Unknown source is rejected.
            switch (template.TemplateType)
            {
                case IntegrationIDTemplateType.Freeform:
                    Dictionary<uint, ObjectType> integrationList = IntegrationIdManager.GetManager().GetDomainObjectList();
                    List<DomainControlBase> allDomainControlBaseObjects = new List<DomainControlBase>();
                    DomainControlBase dcb = null;
                    // Resolves every id the manager knows to its domain object, skipping entries
                    // that do not resolve.
                    foreach (KeyValuePair<uint, ObjectType> integration in integrationList)
                    {
                        dcb = DomainObjectUtilities.GetDomainObject<DomainControlBase>(integration.Key, integration.Value);
                        if (dcb != null)
                        {
                            allDomainControlBaseObjects.Add(dcb);
                        }
                    }
                    // The objects are gathered before Clear is called on the manager they were
                    // read from. Each then receives a new id from GenerateIntegrationId, whose
                    // in-use check queries that same manager.
                    IntegrationIdManager.GetManager().Clear();
                    foreach (DomainControlBase obj in allDomainControlBaseObjects)
                    {
                        obj.SetProperty("IntegrationId", GenerateIntegrationId(obj));
                    }
                    break;
                case IntegrationIDTemplateType.Unknown:
                    throw new BelridorException(I18NStringKey.INVALID_INTEGRATION_ID_TEMPLATE, BelridorEnum.GetValueString(template.TemplateType));
                case IntegrationIDTemplateType.TypeAreaUnit:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Validates the integration id.
        /// </summary>
        /// <param name="domainControlBase">The domain control base.</param>
        /// <param name="integrationId">The integration id.</param>
        /// <returns></returns>
        public bool ValidateIntegrationId(DomainControlBase domainControlBase, uint? integrationId)
        {
            if (!integrationId.HasValue || integrationId.Value == 0)
            {
                //empty Integration Ids are not valid by this file format.  Return valid.
                return true;
            }

            //Parse integer
            Dictionary<SubFieldType, uint> subFields = BreakIntoSubFields(integrationId.Value);
            // Example: 2000001503 splits into type 2, area 15, unit 3.
            uint type = subFields[SubFieldType.Type];
            uint area = subFields[SubFieldType.Area];
            uint unit = subFields[SubFieldType.Unit];
            DomainControlBase domainObjectBase = null;

            switch (domainControlBase.ObjectType)
            {
                case ObjectType.Area:
                    // An area id only has to carry type 0 and unit 00; its area digits are not
                    // compared with anything.
                    if (type != AREATYPE || unit != AREAUNIT)
                        return false;
                    break;
                case ObjectType.Zone:
                    {
                        // A zone needs type 2 and, when its ancestor area or one of that area's
                        // children already has an id, the same area digits as that id; with no
                        // reference id anywhere, the area digits are accepted as they are.
                        if (type != ZONETYPE) return false;
                        domainObjectBase = domainControlBase.GetAncestorObject(ObjectType.Area) as DomainControlBase;
                        if (domainObjectBase != null)
                        {
                            if (domainObjectBase.HasIntegrationId)
                            {
                                // Only the area digits of the ancestor's id are compared; its type
                                // and unit are ignored.
                                Dictionary<SubFieldType, uint> dictSubFields = BreakIntoSubFields(domainObjectBase.IntegrationId.Value);
                                if (dictSubFields[SubFieldType.Area] != area)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // The area has no id, so the first child holding one supplies the
                                // area digits to match; this can be the object being validated if
                                // it already holds an id.
                                DomainControlBase childDomainObject = GetChildWithIntegrationId(domainObjectBase);
                                if (childDomainObject != null)
                                {
                                    Dictionary<SubFieldType, uint> dictSubFields = BreakIntoSubFields(childDomainObject.IntegrationId.Value);
                                    if (dictSubFields[SubFieldType.Area] != area)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        break;
                    }

                case ObjectType.ControlStation:
                    {
                        // Same rule as for zones, with type 1 required.
                        if (type != CSDTYPE) return false;
                        domainObjectBase = domainControlBase.GetAncestorObject(ObjectType.Area) as DomainControlBase;
                        if (domainObjectBase != null)
                        {
                            if (domainObjectBase.HasIntegrationId)
                            {
                                Dictionary<SubFieldType, uint> dictSubFields = BreakIntoSubFields(domainObjectBase.IntegrationId.Value);
                                if (dictSubFields[SubFieldType.Area] != area)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                DomainControlBase childDomainObject = GetChildWithIntegrationId(domainObjectBase);
                                if (childDomainObject != null)
                                {
                                    Dictionary<SubFieldType, uint> dictSubFields = BreakIntoSubFields(childDomainObject.IntegrationId.Value);
                                    if (dictSubFields[SubFieldType.Area] != area)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        break;
                    }

                // Enclosure devices and every other type throw here, while GenerateIntegrationId
                // accepts enclosure devices.
                default:
                    //This case should not occur
                    throw new BelridorException(I18NStringKey.TYPE_AREA_UNIT_UNKNWON_OBJECT_TYPE_ADDED_TO_INTEGRATION_IDS);
            }

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// sets the subfield value.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <param name="subFieldType">Type of the sub field.</param>
        /// <param name="subfieldValue">The subfield value.</param>
        private void SetSubfieldValue(DomainControlBase domainObject, SubFieldType subFieldType, uint subfieldValue)
        {
            // Pads the current id to ten digits and cuts it at the subfield offsets, replacing
            // only the requested part; callers in this class only reach it for objects that have
            // an id.
            string oldValue = string.Format("{0:D10}", domainObject.IntegrationId);
            string newValueType = oldValue.Substring(0, 1);
            string newValueArea = oldValue.Substring(1, 7);
            string newValueUnit = oldValue.Substring(8, 2);

            //Adding padding as appropriate for each subfield
            switch (subFieldType)
            {
                // Each replacement is padded to its subfield width, so the recombined string keeps
                // ten digits for values that fit, e.g. area 42 becomes 0000042.
                case SubFieldType.Area:
                    newValueArea = string.Format("{0:D7}", subfieldValue);
                    break;
                case SubFieldType.Type:
                    newValueType = string.Format("{0:D1}", subfieldValue);
                    break;
                case SubFieldType.Unit:
                    newValueUnit = string.Format("{0:D2}", subfieldValue);
                    break;
            }

            //recombining the fields after the change
            domainObject.SetProperty("IntegrationId", Convert.ToUInt32(newValueType + newValueArea + newValueUnit));
        }

        /// <summary>
        /// Gets the IntegrationId of the Area subfield.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns></returns>
        private uint GetAreaSubfieldIntegrationId(Area area)
        {
            // Resolves in order: the area's own id, then a child's id, then a fresh number. The
            // middle step keeps all children of an area that has no id on the same area digits.
            uint areaSubfield = 0;

            if (area.HasIntegrationId)
            {
                areaSubfield = GetSubfieldsValue(area)[SubFieldType.Area];
            }
            else
            {
                //check if any child has an assigned IntegrationId
                DomainControlBase child = GetChildWithIntegrationId(area);

                //if so then use the same area subfield.
                if (child != null)
                {
                    areaSubfield = GetSubfieldsValue(child)[SubFieldType.Area];
                }
                else
                {
                    // nothing assigned with this area, fetch a new number for the area.
                    areaSubfield = IntegrationIdFetcher.NextId();
                }
            }
            return areaSubfield;
        }

        /// <summary>
        /// Breaks the given id into sub fields.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        private Dictionary<SubFieldType, uint> BreakIntoSubFields(uint id)
        {
            // Pads to ten digits so ids with a leading type 0 split correctly: 1500 becomes
            // 0000001500, giving type 0, area 15, unit 0.
            Dictionary<SubFieldType, uint> subFields = new Dictionary<SubFieldType, uint>();

            string value = string.Format("{0:D10}", id);
            string type = value.Substring(0, 1);
            string area = value.Substring(1, 7);
            string unit = value.Substring(8, 2);
            subFields.Add(SubFieldType.Type, Convert.ToUInt32(type));
            subFields.Add(SubFieldType.Area, Convert.ToUInt32(area));
            subFields.Add(SubFieldType.Unit, Convert.ToUInt32(unit));
            return subFields;
        }

        /// <summary>
        /// Gets the first child of the parent that has an assigned integration id
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns></returns>
        private DomainControlBase GetChildWithIntegrationId(DomainControlBase parent)
        {
            // Returns null for anything that is not an area. Otherwise it searches the child types
            // in the project's order and returns the first control station device, zone or
            // ECODIM/PALLADIOM enclosure device that holds an id, or null when none does.
            Area area = parent as Area;

            if (area == null)
            {
                return null;
            }

            foreach (KeyValuePair<ObjectType, string> pair in Project.GetIntegrationIdObjectTypes())
            {
                ObjectType objType = pair.Key;

                switch (objType)
                {
                    case ObjectType.ControlStation:
                        foreach (ControlStation controlStation in area.GetControlStations())
                        {
                            foreach (ControlStationDevice csd in controlStation.GetControlStationDevices())
                            {
                                if (csd.HasIntegrationId)
                                {
                                    return csd;
                                }
                            }
                        }
                        break;
                    case ObjectType.Zone:
                        foreach (Zone zone in area.GetZones())
                        {
                            if (zone.HasIntegrationId)
                            {
                                return zone;
                            }
                        }
                        break;

                    case ObjectType.EnclosureDevice:
                        foreach (EnclosureDevice enclosureDevice in area.GetEnclosureDevices())
                        {
                            if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.ECODIM ||
                                enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.PALLADIOM)
                            {
                                if (enclosureDevice.HasIntegrationId)
                                {
                                    return enclosureDevice;
                                }
                            }
                        }
                        break;

                    case ObjectType.Area:
                    case ObjectType.ShadeGroup:
                    case ObjectType.TimeClock:
                    case ObjectType.HVACZone:
                    case ObjectType.Variable:
                        break;

                    default:
                        //This case should not occur
                        throw new BelridorException(I18NStringKey.TYPE_AREA_UNIT_UNKNWON_OBJECT_TYPE_ADDED_TO_INTEGRATION_IDS);
                }
            }
            return null;
        }

        #endregion

        #region Data Members

        /// <summary>
        /// The single shared instance returned by Instance, created by the static field
        /// initializer.
        /// </summary>
        private static TypeAreaUnitIntegrationIdTemplate instance = new TypeAreaUnitIntegrationIdTemplate();

        #endregion
    }
}
