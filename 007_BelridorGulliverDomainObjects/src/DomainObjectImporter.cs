/*
 * Provides the shared CSV delimiter and two helpers for moving domain object properties to and
 * from CSV text. DomainObjectInitializer fills properties by reflection from a map of property
 * name to text. MakeValueCsvFriendly quotes a value so that it can be written as a single CSV
 * field.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Reflection;
using System;
using Microsoft.VisualBasic.FileIO;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
  public class DomainObjectImporter
  {
    public const char ImportExportDelimiter = ',';

    internal static void DomainObjectInitializer(Dictionary<string, string> propertiesMap,
      DomainObjectBase domainObject)
    {
      foreach (PropertyInfo property in domainObject.GetType().GetProperties())
      {
        // A property is set only if it is marked Exportable, its name is in the map with non-empty
        // text, and it has a public setter. An empty cell leaves the current value unchanged.
        if (property.IsDefined(typeof(Exportable), false) &&
            propertiesMap.ContainsKey(property.Name) &&
            !string.IsNullOrEmpty(propertiesMap[property.Name]))
        {
          if (property.GetSetMethod() != null)
          {
            // Non-enum text goes through Convert.ChangeType and enum text through Enum.Parse,
            // which matches names case-sensitively. Text that cannot be converted throws to the
            // caller.
            if (!property.PropertyType.IsEnum)
            {
              var value = Convert.ChangeType(propertiesMap[property.Name], property.PropertyType);
              property.SetValue(domainObject, value, null);
            }
            else
            {
              var value = Enum.Parse(property.PropertyType, propertiesMap[property.Name]);
              property.SetValue(domainObject, value, null);
            }
          }
        }
      }
    }
        #region Public Methods

    /// <summary>Repalces double quotes " by "" and then encloses the value by double quotes "" if value contains comma or quote or new line char</summary>
    /// <param name="value">Value to be made Csv friendly</param>
    /// <returns>Csv friendly value</returns>
    public static string MakeValueCsvFriendly(object value)
    {
      // Null becomes an empty field.
      string csvFriendlyValue = string.Empty;

      if (value != null)
      {
        csvFriendlyValue = value.ToString();
        // For example, He said "hi", ok becomes "He said ""hi"", ok". A value with none of these
        // characters is written unchanged.
        if (csvFriendlyValue.Contains(",") || csvFriendlyValue.Contains("\"") || csvFriendlyValue.Contains("\n") || csvFriendlyValue.Contains("\r"))
        {
          // double values quotes - as value contains double quote
          csvFriendlyValue = "\"" + csvFriendlyValue.Replace("\"", "\"\"") + "\"";
        }
      }

      return csvFriendlyValue;
    }

        #endregion
  }
}
