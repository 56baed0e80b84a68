/*
 * Gives one shared, localized group name to the three annotation types that IsKNetAnnotation
 * accepts. GetGroupDisplayName looks that name up through VisualIdManager only for those types and
 * returns null for every other type, so a null result means the annotation belongs to no group.
 */
using System;
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects
{
  public static class AnnotationTypeExtensionMethods
  {
    public static string GetGroupDisplayName(this AnnotationType annotationType)
    {
      string groupDisplayName = null;
      if (IsKNetAnnotation(annotationType))
      {
        groupDisplayName = VisualIdManager.GetManager().GetString(I18NStringKey._33756__7P_7PR2__MACROS, Array.Empty<object>());
      }

      return groupDisplayName;
    }

    public static bool IsKNetAnnotation(this AnnotationType annotationType)
    {
      bool isKNetAnnotation = false;
      switch (annotationType)
      {
        case AnnotationType.OblaniaNetMacro:
        case AnnotationType.OblaniaNetBlock:
        case AnnotationType.MachineTemplate:
          isKNetAnnotation = true;
          break;
        // Every annotation type not listed above falls through here and counts as not belonging to
        // the group.
        default:
          break;
      }

      return isKNetAnnotation;
    }
  }
}
