/*
 * String key table QuantumResiI18NString, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/AssignableObjectTreeViewModel.SceneEditing.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiI18NString
    {
        public const string MSG_NoSharedSceneAlertTitle = "MSG_NoSharedSceneAlertTitle";
        public const string MSG_UseSharedScene = "MSG_UseSharedScene";
        public const string SHARE_SCENE_POPUP_TITLE = "SHARE_SCENE_POPUP_TITLE";
    }
}
