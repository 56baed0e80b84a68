/*
 * Builds the project toolbox from categorised device models and saves it either as text, which is
 * then opened in the program the shell picks, or as a DXF drawing. For DXF, sections are packed
 * greedily into lists of at most 90 rows, and each list is drawn as one column of section titles
 * and rows of icon, model number and description. Both paths ask for a file through the save-file
 * service and do nothing unless the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Drawing;

using System.IO;
using System.Linq;

using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary;
using Point = System.Windows.Point;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Reports;


namespace Belridor.Gulliver.QuantumResi.ExportDxfCatalog
{
    /// <summary>
    /// Generates the Project Toolbox in dxf format.
    /// </summary>
    public static class DxfCatalogExportManager
    {
        /// <summary>
        /// Exports all device models for the project as a .txt file.
        /// </summary>
        /// <param name="CategorizedDeviceList"></param>
        public static void ExportToText(ObservableDictionary<string, ObservableCollection<IDeviceModel>> CategorizedDeviceList)
        {
            // The text written below is the root's own string form, because Write(object) writes
            // the object's ToString().
            ToolboxRoot toolboxData = new(CategorizedDeviceList);

            
            #region Write toolboxData text to file
            ISaveFileService saveFileService = Singleton<ServiceLocator>.Instance.GetSaveFileService();
            Nullable<bool> result = saveFileService.ShowDialog();

            // A cancelled (false) or null result skips writing, since only true passes this
            // comparison.
            if (result == true)
            {
                // The using block flushes and closes the file before the shell opens it.
                using (StreamWriter sw = new(saveFileService.FileName))
                {
                    sw.Write(toolboxData);
                }

                Process.Start(new ProcessStartInfo { FileName = saveFileService.FileName, UseShellExecute = true });
            }
            #endregion
        }

        /// <summary>
        /// Exports all device models for the project as a .dxf file.
        /// </summary>
        /// <param name="CategorizedDeviceList"></param>
        public static void ExportToDxf(ObservableDictionary<string, ObservableCollection<IDeviceModel>> CategorizedDeviceList)
        {
            ToolboxRoot toolboxData = new(CategorizedDeviceList);

            // Fit table icons to a specific height
            List<List<ToolboxSection>> sectionLists = GetSectionLists(toolboxData, rowThreshold: 90);
            // Each inner list becomes one column of the drawing; the save dialog is shown only
            // from there.
            DrawFakeTables(sectionLists);
        }

        /// <summary>
        /// Takes the Project ToolboxData and breaks it up into lists of sections for writing to dxf table(s).
        /// </summary>
        /// <param name="toolboxData">The project toolbox.</param>
        /// <param name="rowThreshold">The max number of models/rows that can be fit on the table(s).</param>
        private static List<List<ToolboxSection>> GetSectionLists(ToolboxRoot toolboxData, int rowThreshold)
        {
            List<List<ToolboxSection>> sectionLists = new();
            int sectionCountInTable = 0;
            int rowCountInTable = 0;

            List<ToolboxSection> sectionList = new();
            foreach(ToolboxSection section in toolboxData.ToolboxSections)
            {
                // Sections are packed in input order: a section joins the current table while the
                // running row total stays at or below the threshold, otherwise it starts a new
                // one. With threshold 90 and sections of 50, 30, 20 and 100 rows, the result is
                // [50, 30], [20], [100].
                int updatedSectionCountInTable = sectionCountInTable + 1;
                int updatedRowCountInTable = rowCountInTable + section.GetRowCount();

                if (updatedRowCountInTable <= rowThreshold)
                {
                    // section fits on table, continue
                    sectionList.Add(section);
                    rowCountInTable = updatedRowCountInTable;
                    sectionCountInTable = updatedSectionCountInTable;
                }
                else
                {
                    // If sectionCountInTable = 1, then the section has to go on its own table whether it fits or not
                    if (updatedSectionCountInTable == 1)
                    {
                        // Reached only for the very first section, because every later table
                        // starts with a count of 1; an oversized first section is kept alone and
                        // the next section opens a new table.
                        sectionList.Add(section);
                        rowCountInTable = updatedRowCountInTable;
                        sectionCountInTable = updatedSectionCountInTable;
                    }
                    else
                    {
                        // Hit max number of rows for a table, start a new table
                        sectionLists.Add(sectionList);
                        // Restart count and add the new section
                        sectionCountInTable = 0;
                        rowCountInTable = 0;
                        sectionList = new List<ToolboxSection>();
                        // A section over the threshold still goes on the new table and stays alone
                        // there, since adding any further section keeps the total over the
                        // threshold.
                        sectionList.Add(section);
                        sectionCountInTable = 1;
                        rowCountInTable += section.GetRowCount();
                    }
                }
            }

            // Adds the last open table; with no sections the result stays empty.
            if (rowCountInTable != 0)
            {
                sectionLists.Add(sectionList);
            }

            return sectionLists;
        }

        /// <summary>
        /// Removes the characters that are not allowed in a block name.
        /// </summary>
        /// <param name="proposedBlockName">The name to clean up.</param>
        private static string GetValidBlockName(string proposedBlockName)
        {
            char[] InvalidChars = new char[] { '\\', '<', '>', '/', '?', '"', ':', ';', '*', '|', ',', '=', '`' };
            // Splitting on the forbidden characters and joining the pieces drops them, so "AB/C:D"
            // becomes "ABCD"; a null name throws on the Split call.
            return string.Concat(proposedBlockName.Split(InvalidChars, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Generate the dxf tables from the given list of section lists.
        /// </summary>
        /// <param name="sectionLists"></param>
        private static void DrawFakeTables(List<List<ToolboxSection>> sectionLists)
        {
            // Offsets are added one after another, so the icon sits 1.5, the model number 4.0 and
            // the description 9.0 right of the column's left edge.
            double iconOffsetX = 1.5;
            double modelNumberOffsetX = 2.5;
            int descriptionOffsetX = 5;

            // Each title and each row moves down 1.75, and every section ends with an extra 3.5
            // gap.
            double sectionMoveOffsetY = 1.75;
            double sectionBlockMoveOffsetY = 3.5;

            // Columns start 40 apart: 0, 40, 80 and so on.
            int sectionListWidthSpacing = 40;

            Font font = new Font("Arial", 12f);
            double scaleFactor = 0.04;

            ISaveFileService saveFileService = Singleton<ServiceLocator>.Instance.GetSaveFileService();
            saveFileService.Filter = @"DXF Files (*.dxf)|*.dxf";
            Nullable<bool> result = saveFileService.ShowDialog();

            if (result == true)
            {
                IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
                var pageModel = dxfDraw.CreatePageModel();

                double offsetX = 0;
                // The offset point is created inside this loop at (0, 0), so every column begins
                // at the top, while offsetX carries across columns.
                foreach (var sectionList in sectionLists)
                {
                    // Used to write StaticText and image blocks
                    Point offset = new();

                    foreach (ToolboxSection section in sectionList)
                    {
                        offset.X = offsetX;
                        
                        // Example Section Name
                        dxfDraw.DrawText(section.Name, pageModel, offset, font);
                        // For a section with two models, the title is at Y 0, the rows at -1.75
                        // and -3.5, and the extra gap puts the next title at -8.75.
                        offset.Y -= sectionMoveOffsetY;

                        foreach (var icon in section.ToolboxIcons)
                        {
                            foreach (var model in icon.ToolboxModels)
                            {
                                // X is rebuilt from the column edge for every row, because the
                                // steps below keep adding to it.
                                offset.X = offsetX;
                                offset.X += iconOffsetX;
                                string iconImageName = model.BlockName;

                                // The block reference is built from the model's block (image)
                                // name, with the model number cleaned of forbidden characters
                                // passed alongside, and is inserted at the current offset scaled
                                // by 0.04.
                                dxfDraw.InsertComponentInPageModel(dxfDraw.GetDxfBlockReference(pageModel, new ReportBlockInfo(iconImageName, "DxfCanvasSource"), GetValidBlockName(model.ModelNumber), true, null), pageModel, offset, "0", null, new ScaleFactor(scaleFactor));
                                offset.X += modelNumberOffsetX;


                                dxfDraw.DrawText(model.ModelNumber, pageModel, offset, font);

                                offset.X += descriptionOffsetX;
                                dxfDraw.DrawText(model.Description, pageModel, offset, font);

                                offset.Y -= sectionMoveOffsetY;
                            }
                        }

                        offset.Y -= sectionBlockMoveOffsetY; // extra space for next section block
                    }

                    offsetX = offsetX + sectionListWidthSpacing;
                }

                // Runs once, after all columns are drawn; with no sections nothing is drawn before
                // this call.
                dxfDraw.ExportDxf(pageModel, saveFileService.FileName);
            }
        }

    }
}
