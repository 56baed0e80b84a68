namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    using System;

    /// <summary>
    /// Engraving manager helper class having all library functions.
    /// </summary>
    public static class EngravingManagerLibraryFunctions
    {
        /// <summary>
        /// Gets string value from information type.
        /// </summary>
        /// <param name="infoType">Information type.</param>
        /// <returns>String value from information type.</returns>
        public static string GetStringFromInformationType(InformationType infoType)
        {
            string infoTypeStr = string.Empty;
            switch (infoType)
            {
                case InformationType.ExportFile:
                    infoTypeStr = "Export_File";
                    break;
                case InformationType.GeneralInformation:
                    infoTypeStr = "General_Information";
                    break;
                case InformationType.DatabaseId:
                    infoTypeStr = "Database_ID";
                    break;
                case InformationType.SchemaVersion:
                    infoTypeStr = "Schema_Version";
                    break;
                case InformationType.EngravingInformation:
                    infoTypeStr = "Engraving_Information";
                    break;
                case InformationType.Areas:
                    infoTypeStr = "Areas";
                    break;
                case InformationType.AreaId:
                    infoTypeStr = "Area_ID";
                    break;
                case InformationType.Area:
                    infoTypeStr = "Area";
                    break;
                case InformationType.AreaName:
                    infoTypeStr = "Name";
                    break;
                case InformationType.Rooms:
                    infoTypeStr = "Rooms";
                    break;
                case InformationType.Room:
                    infoTypeStr = "Room";
                    break;
                case InformationType.RoomName:
                    infoTypeStr = "Name";
                    break;
                case InformationType.ControlStations:
                    infoTypeStr = "Control_Stations";
                    break;
                case InformationType.ControlStation:
                    infoTypeStr = "Control_Station";
                    break;
                case InformationType.NonControlStation:
                    infoTypeStr = "Non_Control_Station";
                    break;
                case InformationType.ControlStationId:
                    infoTypeStr = "Control_Station_ID";
                    break;
                case InformationType.ControlStationName:
                    infoTypeStr = "Name";
                    break;
                case InformationType.BoxNumber:
                    infoTypeStr = "Box_Number";
                    break;
                case InformationType.BoxSize:
                    infoTypeStr = "Box_Size";
                    break;
                case InformationType.ControlStationDevices:
                    infoTypeStr = "Control_Station_Devices";
                    break;
                case InformationType.ControlStationDevice:
                    infoTypeStr = "Control_Station_Device";
                    break;
                case InformationType.ControlStationDeviceID:
                    infoTypeStr = "Control_Station_Device_ID";
                    break;
                case InformationType.Engravable:
                    infoTypeStr = "Engravable";
                    break;
                case InformationType.Order:
                    infoTypeStr = "Order";
                    break;
                case InformationType.Device:
                    infoTypeStr = "Device";
                    break;
                case InformationType.ControlStationDeviceName:
                    infoTypeStr = "Name";
                    break;
                case InformationType.DevicePartNo:
                    infoTypeStr = "Device_Part_Number";
                    break;
                case InformationType.ButtonKit:
                    infoTypeStr = "Button_Kit";
                    break;
                case InformationType.GangNumber:
                    infoTypeStr = "Gang_Number";
                    break;
                case InformationType.ModelNumber:
                    infoTypeStr = "Model_Number";
                    break;
                case InformationType.CreditRedeemed:
                    infoTypeStr = "Credit_Redeemed";
                    break;
                case InformationType.ControlFamily:
                    infoTypeStr = "Control_Family";
                    break;
                case InformationType.EngravingDetails:
                    infoTypeStr = "Engraving_Details";
                    break;
                case InformationType.Position:
                    infoTypeStr = "Position";
                    break;
                case InformationType.Number:
                    infoTypeStr = "Number";
                    break;
                case InformationType.HorizontalSpan:
                    infoTypeStr = "Horizontal_Span";
                    break;
                case InformationType.VerticalSpan:
                    infoTypeStr = "Vertical_Span";
                    break;
                case InformationType.Wallplate:
                    infoTypeStr = "Wallplate";
                    break;
                case InformationType.HorizontalAlignment:
                    infoTypeStr = "Horizontal_Alignment";
                    break;
                case InformationType.VerticalAlignment:
                    infoTypeStr = "Vertical_Alignment";
                    break;
                case InformationType.EngravingText:
                    infoTypeStr = "Engraving_Text";
                    break;
                case InformationType.FontName:
                    infoTypeStr = "Font";
                    break;
                case InformationType.FontSize:
                    infoTypeStr = "Size";
                    break;
                case InformationType.FontStyle:
                    infoTypeStr = "Font_Style";
                    break;
                case InformationType.FontUnit:
                    infoTypeStr = "Unit";
                    break;
                case InformationType.TextString:
                    infoTypeStr = "String";
                    break;
                case InformationType.ProjectName:
                    infoTypeStr = "Project_Name";
                    break;
                case InformationType.Location:
                    infoTypeStr = "Job_Location";
                    break;
                case InformationType.City:
                    infoTypeStr = "City";
                    break;
                case InformationType.State:
                    infoTypeStr = "State";
                    break;
                case InformationType.Zip:
                    infoTypeStr = "Zipcode";
                    break;
                case InformationType.Application:
                    infoTypeStr = "Application";
                    break;
                case InformationType.AppVersion:
                    infoTypeStr = "Application_Version";
                    break;
                case InformationType.DateGenerated:
                    infoTypeStr = "Date_File_Generated";
                    break;
                case InformationType.ReadOnly:
                    infoTypeStr = "ReadOnly";
                    break;
                case InformationType.DatePrinted:
                    infoTypeStr = "Date_Printed";
                    break;
                case InformationType.DateJobCreated:
                    infoTypeStr = "Date_Job_Created";
                    break;
                case InformationType.BelridorOrderNumber:
                    infoTypeStr = "Belridor_Order_Number";
                    break;
                case InformationType.GridData:
                    infoTypeStr = "GridData";
                    break;
                case InformationType.WorkOrderSeqNo:
                    infoTypeStr = "Work_Order_Seq_Number";
                    break;
                case InformationType.Key:
                    infoTypeStr = "Key";
                    break;
                case InformationType.Created:
                    infoTypeStr = "Created";
                    break;
                case InformationType.Printed:
                    infoTypeStr = "Printed";
                    break;
                case InformationType.Comment:
                    infoTypeStr = "This is a system generated file. DO NOT edit it by hand.";
                    break;
                case InformationType.Country:
                    infoTypeStr = "Country";
                    break;
                case InformationType.SystemDesignerContactInformation:
                    infoTypeStr = "System_Designer_Contact_Information";
                    break;
                case InformationType.CompanyName:
                    infoTypeStr = "Company_Name";
                    break;
                case InformationType.CompanyBranch:
                    infoTypeStr = "Company_Branch";
                    break;
                case InformationType.Name:
                    infoTypeStr = "Name";
                    break;
                case InformationType.Email:
                    infoTypeStr = "Email";
                    break;
                case InformationType.OfficePhone:
                    infoTypeStr = "Office_Phone";
                    break;
                case InformationType.OrderInformation:
                    infoTypeStr = "Order_Information";
                    break;
                case InformationType.AccountNo:
                    infoTypeStr = "Account_Number";
                    break;
                case InformationType.PoNumber:
                    infoTypeStr = "PO_Number";
                    break;
                case InformationType.DefaultShipTo:
                    infoTypeStr = "Default_Ship_To";
                    break;
                case InformationType.ShippingInformation:
                    infoTypeStr = "Shipping_Information";
                    break;
                case InformationType.Address1:
                    infoTypeStr = "Address1";
                    break;
                case InformationType.Address2:
                    infoTypeStr = "Address2";
                    break;
                case InformationType.ShippingMethod:
                    infoTypeStr = "Shipping_Method";
                    break;
                case InformationType.TotalCreditsRedeemed:
                    infoTypeStr = "Total_Credits_Redeemed";
                    break;
                case InformationType.Company:
                    infoTypeStr = "Company";
                    break;
                case InformationType.Cellular:
                    infoTypeStr = "Cellular";
                    break;
                case InformationType.Color:
                    infoTypeStr = "Color";
                    break;
                case InformationType.FontVariant:
                    infoTypeStr = "Font_Variant";
                    break;
                case InformationType.EngravingIcon:
                    infoTypeStr = "Engraving_Icon";
                    break;
                case InformationType.IconPosition:
                    infoTypeStr = "Icon_Position";
                    break;
                case InformationType.IconPadding:
                    infoTypeStr = "Icon_Padding";
                    break;
                case InformationType.Orientation:
                    infoTypeStr = "Orientation";
                    break;
                case InformationType.Rotation:
                    infoTypeStr = "Rotation";
                    break;
                case InformationType.Mirror:
                    infoTypeStr = "Mirror";
                    break;
                case InformationType.String:
                    infoTypeStr = "String";
                    break;
                case InformationType.ButtonKitId:
                    infoTypeStr = "Button_Kit_ID";
                    break;
                case InformationType.WallPlateId:
                    infoTypeStr = "Wallplate_ID";
                    break;
                case InformationType.DeviceId:
                    infoTypeStr = "Device_ID";
                    break;
                case InformationType.MultiplierCount:
                    infoTypeStr = "Quantity";
                    break;
                case InformationType.PersonalizationID:
                    infoTypeStr = "Personalization_ID";
                    break;
                case InformationType.Personalization:
                    infoTypeStr = "Personalization";
                    break;
            }

            return infoTypeStr;
        }

        /// <summary>
        /// Gets date time string.
        /// </summary>
        /// <param name="dt">Date time.</param>
        /// <returns>Date time string.</returns>
        public static string GetDateTimeString(DateTime dt)
        {
            string dtStr = string.Empty;
            if (dt != DateTime.MinValue && dt != DateTime.MaxValue)
            {
                dtStr = dt.ToString();
            }

            return dtStr;
        }
    }
}
