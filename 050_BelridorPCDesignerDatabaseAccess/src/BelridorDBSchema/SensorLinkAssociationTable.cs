/*
 * Column, property and parameter names of the sensor link association table: the Inp keys are
 * procedure parameters, the others name both the column read back and the property written.
 */
namespace Belridor.PCDesigner.DatabaseAccessServices.BelridorDBSchema
{
    public static class SensorLinkAssociationTable
    {
        public const string InpParentIDKey = "@InpParentID";
        public const string InpSensorLinkAssociationIdKey = "@InpSensorLinkAssociationID";
        public const string IdKey = "Id";
        public const string SensorLinkAssociationIdKey = "SensorLinkAssociationID";
        public const string WhereUsedIdKey = "WhereUsedId";
        public const string TemplateIDKey = "TemplateID";
        public const string TemplateUsedIDKey = "TemplateUsedID";
        public const string TemplateReferenceIDKey = "TemplateReferenceID";
        public const string TemplateInstanceNumberKey = "TemplateInstanceNumber";
        public const string ParentIdKey = "ParentId";
        public const string DesignRevisionKey = "DesignRevision";
        public const string DatabaseRevisionKey = "DatabaseRevision";
        public const string NameKey = "Name";
        public const string SortOrderKey = "SortOrder";
        public const string SensorAddressKey = "SensorAddress";
        public const string AssociatedSensorIdKey = "AssociatedSensorID";
    }
}
