/*
 * Applies user input to an emitter's high end. Text that parses as a ushort is assigned, and
 * anything else shows a localized format error and leaves the value unchanged.
 */
namespace Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

public static class EmitterModelViewExtensionMethods
{
    public static void EditHighEnd(this EmitterModelView emitterModelView, object newValue)
    {
        // Parses the input's ToString(); negatives and values above 65535 fail.
        if (ushort.TryParse(newValue.ToString(), out var highEnd))
        {
            emitterModelView.HighEnd = highEnd;
        }
        else
        {
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HighEndFormatError, null),
                false,
                null);
        }
    }
}
