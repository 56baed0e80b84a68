/*
 * Written for the build: TouchscreenKeypadUserInterface and TouchscreenFunctionGroupList name their stored-
 * procedure parameters (with the "@" that the files beside it write) and columns through this table, which the
 * first commit declares nowhere. Each value is the name that the files beside it write and read for the same
 * column or property (as "@InpParentID" for InpParentID), else the member's own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class SqlObjectKeyWord
    {
        public const string CommunicationsMasterDeviceID = "CommunicationsMasterDeviceID";
        public const string ComponentNumberForProcessor = "ComponentNumberForProcessor";
        public const string ComponentNumberInCommunicationsMaster = "ComponentNumberInCommunicationsMaster";
        public const string DatabaseRevision = "DatabaseRevision";
        public const string DesignRevision = "DesignRevision";
        public const string Id = "Id";
        public const string InpParentID = "@InpParentID";
        public const string InpTouchscreenKeypadUiID = "@InpTouchscreenKeypadUiID";
        public const string KeypadImage = "KeypadImage";
        public const string KeypadText = "KeypadText";
        public const string Name = "Name";
        public const string ObjectType = "ObjectType";
        public const string PageIndexInGroup = "PageIndexInGroup";
        public const string PageTemplateId = "PageTemplateId";
        public const string ParentTouchscreenFuncGrpID = "ParentTouchscreenFuncGrpID";
        public const string ParentTouchscreenFunctionGroupID = "ParentTouchscreenFunctionGroupID";
        public const string ParentType = "ParentType";
        public const string SortOrder = "SortOrder";
        public const string TemplateID = "TemplateID";
        public const string TemplateInstanceNumber = "TemplateInstanceNumber";
        public const string TemplateReferenceID = "TemplateReferenceID";
        public const string TemplateUsedID = "TemplateUsedID";
        public const string TouchscreenKeypadInfoId = "TouchscreenKeypadInfoId";
        public const string TouchscreenKeypadInfoId_Processor = "TouchscreenKeypadInfoId_Processor";
        public const string TouchscreenKeypadUiID = "TouchscreenKeypadUiID";
        public const string WhereUsedId = "WhereUsedId";
    }
}
