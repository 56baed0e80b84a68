/*
 * Written from its callers (declared nowhere in the first commit): 047's menu, project wizard, shell and
 * ApplicableProjectTypeAttribute ask whether the product runs from a template, which is so for every
 * template kind but None.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public static class MyRoomXCProductTemplateTypeExtensionMethods
    {
        public static bool IsTemplatedProduct(this MyRoomXCProductTemplateType templateType)
        {
            return templateType != MyRoomXCProductTemplateType.None;
        }
    }
}
