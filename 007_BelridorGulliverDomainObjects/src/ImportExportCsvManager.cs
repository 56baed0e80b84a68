/*
 * Writes CSV exports and reads them back as a tree of imported-data nodes. An import file holds
 * one section per object type, in the order of the list passed in. Each section has a header row
 * of exportable property names, then data rows, then a footer marker. ImportCsvFile scans the
 * whole file once with ValidateHeaderAndFooter and then reads it again in
 * CreateImportedDataObjects. It hands the flat list to a root node chosen from the parent's type,
 * validates the tree, prunes invalid nodes and imports.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
  public static class ImportExportCsvManager
  {
    /// <summary>
    /// Upper bounds on the rows scanned for a section's footer. Any other object type gets 0, which
    /// makes ValidateFooter report that no footer was found.
    /// </summary>
    private const int MaxReadCommandSetLimit = 500;
    private const int MaxReadCommandLimit = 750000;

    /// <summary>Export CSV file to the given file name
    /// 
    /// </summary>
    public static void ExportCSVFile(string filename, String[] csvData, bool useEncoding = false)
    {
      // Creating new file to ensure no previous data present.
      using (FileStream fs = new FileStream(filename, FileMode.Create))
      {
        fs.Close();
      }

      // Each string is appended exactly as given, with no separator added, so every element must
      // carry its own line endings. The file is reopened for each element.
      foreach (String csvString in csvData)
      {
          if(useEncoding)
          {
          File.AppendAllText( filename, csvString, Encoding.UTF8);
          }
          else
          {
              File.AppendAllText(filename, csvString);
          }
      }
    }

    /// <summary>
    ///   Imports all  LpObjects From File
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="objectTypeList"></param>
    /// <param name="parent"></param>
    public static ImportErrorCodeType ImportCsvFile(string filePath, List<ObjectType> objectTypeList, ProjectDomainObjectBase parent)
    {
      ImportErrorCodeType result = ImportErrorCodeType.Successful;

      // A file with a bad layout throws before any node is built, so nothing is imported from it.
      if (!ValidateHeaderAndFooter(filePath, objectTypeList))
      {
        throw new BelridorException(I18NStringKey._24837__YOUR_DATABASE_MIGHT_BE_BROKEN__PLEASE_RESTORE_THE_PROJECT_FROM_YOUR_GULLIVER_BACKUP__AND_TRY_AGAIN___SETSAFEMODEOPERATION, ExceptionSeverity.ERRORLOG_CONSOLE);
      }

      ImportedData topLevelData = ImportedDataObjectFactory.CreateImportedDataObject(parent.ObjectType);
      List<ImportedData> allImportedData = CreateImportedDataObjects(filePath, objectTypeList);
      // Rows that no node in the tree claims come back here and make the result
      // PartiallySuccessful.
      List<ImportedData> unconsumedImportedDataList = topLevelData.AddChildren(allImportedData);

      topLevelData.Validate();

      //All invalid data are Removed and Skipped in Import process
      List<ImportedData> invalidData = topLevelData.RemoveInvalidData();
      // If the root import fails, the result is Failed. If it succeeds but any set was dropped as
      // invalid, any row was unclaimed, or any descendant did not reach the domain, the result is
      // PartiallySuccessful. Otherwise it is Successful.
      if (!topLevelData.ImportTo(parent))
      {
        result = ImportErrorCodeType.Failed;
      }
      else if ((invalidData.Count != 0)
               || (unconsumedImportedDataList.Count != 0)
               || !CheckIfAllChildrenImported(topLevelData))
      {
        result = ImportErrorCodeType.PartiallySuccessful;
      }

      return result;
    }

    private static bool CheckIfAllChildrenImported(ImportedData importedData)
    {
      var result = true;
      // Walks the tree depth-first and stops at the first node that was not imported.
      foreach (var child in importedData.GetAllChildren())
      {
        result = child.IsImportedToDO;
        if (result)
        {
          result = CheckIfAllChildrenImported(child);
        }

        if (!result)
        {
          break;
        }
      }

      return result;
    }

    /// <summary>
    ///   Reads the Data File created by LP and Creates Imported Data Objects
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="objectTypeList"></param>
    private static List<ImportedData> CreateImportedDataObjects(string filePath,
      List<ObjectType> objectTypeList)
    {
      List<ImportedData> importedDataList = new List<ImportedData>();
      using (StreamReader fileStreamReader =
          new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read)))
      {
        TextFieldParser csvReader = new TextFieldParser(fileStreamReader);
        csvReader.SetDelimiters(new String[] { DomainObjectImporter.ImportExportDelimiter.ToString() });
        csvReader.HasFieldsEnclosedInQuotes = true;
        foreach (ObjectType objectType in objectTypeList)
        {
          string objectTypeDataFooter = ImportExportCsvUtility.GetFooter(objectType);
          // Skips the header row, which ValidateHeaderAndFooter has already checked.
          csvReader.ReadFields();

          string[] importedDataValues = csvReader.ReadFields();

          //  Header information
          var exportablePropertiesNames = ImportExportCsvUtility.GetExportablePropertiesName(objectType);
          // A row whose first field is the footer ends the section, and so does the end of the
          // file. If the footer was run onto the end of the last field of a data row, it is cut
          // from that field and the row is still kept. For example, a last field made of "42"
          // followed by the footer becomes "42", and then the section ends.
          while (importedDataValues != null && !importedDataValues[0].Equals(objectTypeDataFooter))
          {
            var lastIndex = importedDataValues.Count() - 1;
            var consumedFooter = importedDataValues[lastIndex].Contains(objectTypeDataFooter);
            if (consumedFooter)
            {
              importedDataValues[lastIndex] = importedDataValues[lastIndex].Replace(objectTypeDataFooter, string.Empty);
            }
            ImportedData importedData = ImportedDataObjectFactory.CreateImportedDataObject(objectType);
            importedData.InitializeFromCsvFile(GetPropertyValueMap(exportablePropertiesNames, importedDataValues));
            importedDataList.Add(importedData);
            if (consumedFooter)
            {
              break;
            }

            importedDataValues = csvReader.ReadFields();
          }
        }
      }

      return importedDataList;
    }

    private static bool ValidateHeaderAndFooter(string filePath, List<ObjectType> objectTypeList)
    {
      bool validHeaderAndFooter = true;
      try
      {
        using (StreamReader fileStreamReader =
            new StreamReader(
                new FileStream(filePath, FileMode.Open, FileAccess.Read)))
        {
          TextFieldParser csvReader = new TextFieldParser(fileStreamReader);
          csvReader.SetDelimiters(new String[] { DomainObjectImporter.ImportExportDelimiter.ToString() });
          csvReader.HasFieldsEnclosedInQuotes = true;

          foreach (ObjectType objectType in objectTypeList)
          {
            string[] objectTypeDataHeader = csvReader.ReadFields();
            // The end of the file fails here. Otherwise the header needs at least as many fields
            // as there are exportable names, and its first fields must match those names in order.
            // Extra trailing columns are allowed.
            validHeaderAndFooter = objectTypeDataHeader != null;
            var exportablePropertiesNames = ImportExportCsvUtility.GetExportablePropertiesName(objectType);
            if (validHeaderAndFooter)
            {
              validHeaderAndFooter = objectTypeDataHeader.Count() >= exportablePropertiesNames.Count;
            }

            if (validHeaderAndFooter)
            {
              validHeaderAndFooter = Enumerable.SequenceEqual(objectTypeDataHeader.Take(exportablePropertiesNames.Count), exportablePropertiesNames);
              if (validHeaderAndFooter)
              {
                // ValidateFooter moves the same reader past this section, so the next loop pass
                // reads the next section's header.
                validHeaderAndFooter = ValidateFooter(csvReader, objectType);
              }
            }

            if (!validHeaderAndFooter)
              break;
          }
        }
      }
      catch (System.Exception)
      {
        // Any exception while opening or parsing the file counts as an invalid layout.
        validHeaderAndFooter = false;
      }

      return validHeaderAndFooter;
    }

    private static bool ValidateFooter(TextFieldParser csvReader, ObjectType objectType)
    {
      int maxReadLimit = GetMaxReadLineLimit(objectType);
      bool validFooter = false;
      string objectTypeDataFooter = ImportExportCsvUtility.GetFooter(objectType);
      // The post-decrement allows exactly maxReadLimit reads. For example, with 500 at most 500
      // rows are read, and with 0 no row is read.
      while ((maxReadLimit--) != 0)
      {
        string[] objectTypeDataHeader = csvReader.ReadFields();
        if (objectTypeDataHeader == null)
        {
          break;
        }

        // The footer is accepted either as the first field of its own row or inside the last field
        // of a data row. This matches the two endings that CreateImportedDataObjects handles.
        if ((objectTypeDataHeader[0].Equals(objectTypeDataFooter))
            || Enumerable.Last(objectTypeDataHeader).Contains(objectTypeDataFooter))
        {
          validFooter = true;
          break;
        }
      }

      return validFooter;
    }

    private static int GetMaxReadLineLimit(ObjectType objectType)
    {
      int maxReadLimit = 0;
      switch (objectType)
      {
        case ObjectType.IntegrationCommandSet:
          maxReadLimit = MaxReadCommandSetLimit;
          break;
        case ObjectType.IntegrationCommand:
          maxReadLimit = MaxReadCommandLimit;
          break;
      }

      return maxReadLimit;
    }

    private static Dictionary<string, string> GetPropertyValueMap(List<string> propertyNames,
      string[] values)
    {
      Dictionary<string, string> propertyValueMap = new Dictionary<string, string>();
      int index = 0;
      foreach (string property in propertyNames)
      {
        // Values are paired with names by position. Extra trailing fields are ignored, and a row
        // with fewer fields than names makes the indexing throw.
        propertyValueMap.Add(property, values[index]);
        index++;
      }

      return propertyValueMap;
    }
  }
}
