/*
 * String table GeneralLanguageResourceIdServices: the generated table is absent from the first commit, so it is written here in its
 * plainest working form. Its callers cast the members to int ids, so it is an enum numbered from 1
 * (id 0 means no key). Only the members that the part names are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public enum GeneralLanguageResourceIdServices
    {
        AssignVariableToEntityUnknownText = 1,
        Device_EightYearsLimitedWarranty_Text = 2,
        Device_OneYearPartsOnlyWarranty_Text = 3,
    }
}
