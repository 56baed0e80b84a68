/*
 * Extends the base grid so that an axis marked unbounded by its GridType grows on demand when an
 * item is inserted past its end. Construction reads the axis sizes from the GridType, gives an
 * unbounded axis a starting size of 24, and allocates the cells along with empty group and
 * connection lists. Each insert first reallocates the array in fixed steps if needed, copying the
 * existing cells across.
 */
using System;
using Belridor.Gulliver.DomainObjects.OneLine;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
	public class Grid : GridBase, IGrid
	{
		protected const int InitialNumberOfRows = 24;
		protected const int InitialNumberOfColumns = 24;

		protected const int IncrementNumberOfRows = 16;
		protected const int IncrementNumberOfColumns = 12;

		/// <summary>
		/// Keeps the GridType's raw sizes, where -1 marks an unbounded axis. Growth decisions read
		/// these values, not the current counts.
		/// </summary>
		private int[] dimensions;

		public Grid(GridType gridType)
		{
			this.GridType = gridType;
			this.Initialize();
		}

		#region Properties
		public GridType GridType { get; private set;}
		public override System.Collections.ObjectModel.ReadOnlyCollection<ICellContent> AllGridContents
		{
			get
			{
				List<ICellContent> allContents = new List<ICellContent>();
				for (int i = 0; i < this.NumberOfRows; i++)
				{
					for (int j = 0; j < this.NumberOfColums; j++)
					{
						allContents.Add(this.gridData[i, j]);
					}
				}
				return allContents.AsReadOnly();
			}
		}

		public IList<IGroup> RowGroups { get; set; }
		public IList<IGroup> ColumnGroups { get; set; }
		public IList<IConnectionLine> Connections { get; set; }
		#endregion

		#region Private/Protected
		protected void Initialize()
		{
			this.DetermineDimensions();
			this.gridData = new ICellContent[NumberOfRows, NumberOfColums];
			this.RowGroups = new List<IGroup>();
			this.ColumnGroups = new List<IGroup>();
			this.Connections = new List<IConnectionLine>();
		}

		/// <summary>
		/// For Fixed8RowInfiniteColumn this yields 8 rows and 24 columns.
		/// </summary>
		protected void DetermineDimensions()
		{
			this.dimensions = GridType.GetDimensionsFromGridType();
			this.NumberOfRows = this.dimensions[0];
			this.NumberOfColums = this.dimensions[1];
			if (this.NumberOfRows == -1)
			{
				NumberOfRows = InitialNumberOfRows;
			}
			if (this.NumberOfColums == -1)
			{
				NumberOfColums = InitialNumberOfColumns;
			}
		}
		#endregion

		#region Public
		public override void AddItemInCellContent(IOneLineItem cellContent, int rowNumber, int columnNumber)
		{
			// Must run before the base insert, which indexes the array directly.
			this.ExtendfRequired(rowNumber, columnNumber);
			base.AddItemInCellContent(cellContent, rowNumber, columnNumber);		
		}
		#endregion

		#region Extendion Private/Protected
		public void ExtendfRequired(int rowNumber, int columnNumber)
		{
			if (this.CheckIfNeedsExtension(rowNumber, columnNumber))
			{
				this.ExtendArray(rowNumber, columnNumber);
			}
		}

		void ExtendArray(int rowNumber, int columnNumber)
		{
			int oldNumberOfRows = this.NumberOfRows;
			int oldNumberOfColumns = this.NumberOfColums;
			this.DetermineExtendedDimensions(rowNumber, columnNumber);
			// New cells start as null; CopyArray then fills only the old top-left block.
			ICellContent[,] newArray = (ICellContent[,])Array.CreateInstance(typeof(ICellContent), new int[2] { this.NumberOfRows, this.NumberOfColums });
			CopyArray(this.gridData, newArray, oldNumberOfRows, oldNumberOfColumns);
			this.gridData = newArray;
		}

		void CopyArray(ICellContent[,] data , ICellContent[,] newArray, int oldNumberOfRows, int oldNumberOfColumns)
		{
			for (int i = 0; i < oldNumberOfRows; i++)
			{
				for (int j = 0; j < oldNumberOfColumns; j++)
				{
					newArray[i, j] = data[i, j];
				}
			}
		}

		void DetermineExtendedDimensions(int rowNumber, int columnNumber)
		{
			if (dimensions[0] == -1)
			{
				NumberOfRows += ((rowNumber + 1 - NumberOfRows) / IncrementNumberOfRows + 1) * IncrementNumberOfRows;
			}
			if (dimensions[1] == -1)
			{
				// Grows by whole increments until the index fits. With 24 columns and columnNumber
				// 30, (31 - 24) / 12 + 1 = 1 step, giving 36 columns; with columnNumber 40, (41 -
				// 24) / 12 + 1 = 2 steps, giving 48.
				NumberOfColums += ((columnNumber + 1 - NumberOfColums) / IncrementNumberOfColumns + 1) * IncrementNumberOfColumns;
			}
		}

		bool CheckIfNeedsExtension(int rowNumber, int columnNumber)
		{
			bool isExtensionNeeded = false;
			if (!this.IsCellValid(rowNumber, columnNumber))
			{
				// A fixed axis is never grown, so an index past it is passed on unchanged to the
				// base insert.
				if ((this.dimensions[0] == -1 && rowNumber + 1 > this.NumberOfRows) || (this.dimensions[1] == -1 && columnNumber + 1 > this.NumberOfColums))
				{
					isExtensionNeeded = true;
				}
				else
				{
					isExtensionNeeded = false;
				}
			}
			return isExtensionNeeded;
		}
		#endregion
	}
}
