/*
 * Supplies the IPreferenceInfoManager instance through a single resolve call.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface IPreferenceInfoManagerResolver
    {
        IPreferenceInfoManager ResolvePreferenceInfoManager();
    }
}
