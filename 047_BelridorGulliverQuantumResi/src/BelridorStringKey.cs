/*
 * String table BelridorStringKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the business-rule message keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class BelridorStringKey
    {
        public const string ERRMSG_TimeClockEventTime = "ERRMSG_TimeClockEventTime";
        public const string USCC_ProjectViewKey_AreYouSure_DeleteItem_Message = "USCC_ProjectViewKey_AreYouSure_DeleteItem_Message";
        public const string WSI_TimeClockViewKey_Calendar_Window_Title = "WSI_TimeClockViewKey_Calendar_Window_Title";
        public const string WSI_TimeClockViewKey_Recurring_Warning = "WSI_TimeClockViewKey_Recurring_Warning";
        public const string WSI_TimeClockViewKey_TimeClock_Delete_Check_MenuItem_Header = "WSI_TimeClockViewKey_TimeClock_Delete_Check_MenuItem_Header";
        public const string WSI_TimeClockViewKey_Timeclock_Event_Delete = "WSI_TimeClockViewKey_Timeclock_Event_Delete";
        public const string WSI_TimeClockViewKey_WSI_TimeClockEvent_View_At_least_One_WeekDay_Must_Be_Selected = "WSI_TimeClockViewKey_WSI_TimeClockEvent_View_At_least_One_WeekDay_Must_Be_Selected";
    }
}
