/*
 * Groups the columns that belong to one area on the drawing, together with the area's id, label,
 * multiplier and link types. The constructor records these values and adds the initial columns
 * through the same duplicate-skipping path that AddColumn uses. The columns are exposed only as a
 * read-only view, so callers must add through AddColumn or AddColumns. IsEditable starts as true
 * and is switched off for good by CompleteEdit.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class AreaLevelContainer : OnelineItemsGroupContainer
    {
        /// <summary>
        /// List of columns in area
        /// </summary>
        private List<Column> columns;

        /// <summary>
        /// Gets area id
        /// </summary>
        public uint AreaId { get; private set; }

        /// <summary>
        /// Gets or sets multiplier(equal number of identical areas behind contained in each container)
        /// </summary>
        public int AreaMultiplier { get; private set; }

        /// <summary>
        /// Gets or sets link type
        /// </summary>
        public IReadOnlyCollection<LinkType> LinkType { get; private set; }

        /// <summary>
        /// Gets columns in the area
        /// </summary>
        public ReadOnlyCollection<Column> Columns => this.columns.AsReadOnly();

        /// <summary>
        /// Gets or sets whether current area level container is editable or not.
        /// </summary>
        public bool IsEditable { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="AreaLevelContainer"/> class with specified area level container.
        /// </summary>
        /// <param name="areaId">Identity for area</param>
        /// <param name="areaLabel">Label for the area</param>
        /// <param name="areaMultiplier">Quantity of identical areas represented in this container</param>
        /// <param name="linkType">Line type between this and parent</param>
        /// <param name="columnsToBeAdded">Column collection to be added</param>
        public AreaLevelContainer(uint areaId, string areaLabel, int areaMultiplier, IReadOnlyCollection<LinkType> linkType, IEnumerable<Column> columnsToBeAdded)
        {
            this.AreaId = areaId;
            this.LinkType = linkType;
            this.ContainerLabel = areaLabel;
            this.AreaMultiplier = areaMultiplier;
            // The list must exist before AddColumns runs below; otherwise the Contains check would
            // fail on a null list.
            this.columns = new List<Column>();
            this.IsEditable = true;
            // A null columnsToBeAdded throws when the foreach below enumerates it; an empty
            // sequence leaves the area without columns.
            this.AddColumns(columnsToBeAdded);
        }

        /// <summary>
        /// Adds a new column to area level
        /// </summary>
        /// <param name="columnToBeAdded">Column to add</param>
        public void AddColumn(Column columnToBeAdded)
        {
            // A column already present is ignored silently rather than reported.
            if (!this.columns.Contains(columnToBeAdded))
            {
                this.columns.Add(columnToBeAdded);
            }
        }

        /// <summary>
        /// Adds a collection of columns
        /// </summary>
        /// <param name="columnsToBeAdded">Columns to be added</param>
        public void AddColumns(IEnumerable<Column> columnsToBeAdded)
        {
            foreach (Column column in columnsToBeAdded)
            {
                // Duplicates are checked both against earlier columns and against ones added
                // earlier in the same call, so a sequence with the same column twice adds it once.
                if (!this.columns.Contains(column))
                {
                    this.columns.Add(column);
                }
            }
        }

        /// <summary>
        /// One-way switch: nothing in this class sets IsEditable back to true, and the add methods
        /// do not check it.
        /// </summary>
        public void CompleteEdit()
        {
            IsEditable = false;
        }
    }
}
