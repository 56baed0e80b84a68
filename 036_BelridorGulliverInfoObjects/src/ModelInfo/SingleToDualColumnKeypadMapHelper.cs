namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    #region using directives...

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    #endregion using directives

    /// <summary>
    /// SingleToDualColumnKeypadMap class.
    /// </summary>
    public class SingleToDualColumnKeypadMap
    {
        /// <summary>
        /// The column one model number
        /// </summary>
        private uint columnOneModelNumber;

        /// <summary>
        /// The column two model number
        /// </summary>
        private uint columnTwoModelNumber;

        /// <summary>
        /// The number of gangs
        /// </summary>
        private uint numberOfGangs;

        /// <summary>
        /// The dual column model number
        /// </summary>
        private uint dualColumnModelNumber;

        /// <summary>
        /// Prevents a default instance of the <see cref="SingleToDualColumnKeypadMap"/> class from being created.
        /// </summary>
        private SingleToDualColumnKeypadMap()
        {
        }

        /// <summary>
        /// Gets the model info of the column one keypad.
        /// </summary>
        /// <value>The model info of the column one keypad.</value>
        public ModelInfo ColumnOneModelInfo
        {
            get { return ModelInfoController.GetController().GetModelInfo(this.columnOneModelNumber); }
        }

        /// <summary>
        /// Gets the model info of the column two keypad.
        /// </summary>
        /// <value>The model info of the column two keypad.</value>
        public ModelInfo ColumnTwoModelInfo
        {
            get { return ModelInfoController.GetController().GetModelInfo(this.columnTwoModelNumber); }
        }

        /// <summary>
        /// Gets the model info of the dual column keypad.
        /// </summary>
        /// <value>The model info of the dual column keypad.</value>
        public ModelInfo DualColumnModelInfo
        {
            get { return ModelInfoController.GetController().GetModelInfo(this.dualColumnModelNumber); }
        }

        /// <summary>
        /// Gets the number of gangs.
        /// </summary>
        /// <value>The number of gangs.</value>
        public uint NumberOfGangs
        {
            get { return this.numberOfGangs; }
        }

        /// <summary>
        /// Creates the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>A new <see cref="SingleToDualColumnKeypadMap"/> that representing the dual column keypad map.</returns>
        internal static SingleToDualColumnKeypadMap Create(IBelridorDataReader reader)
        {
            var map = new SingleToDualColumnKeypadMap();
            map.InitializeFromDatabase(reader);
            return map;
        }

        /// <summary>
        /// Initializes the single to dual column keypad maps.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.columnOneModelNumber = reader.GetNotNullUInt32("ColumnOneModelNumber");
            this.columnTwoModelNumber = reader.GetNotNullUInt32("ColumnTwoModelNumber");
            this.dualColumnModelNumber = reader.GetNotNullUInt32("DualColumnModelNumber");
            this.numberOfGangs = reader.GetNotNullUInt32("NumberOfGangs");
        }
    }

    /// <summary>
    /// singletoDual column keypad map helper
    /// </summary>
    public class SingleToDualColumnKeypadMapHelper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleToDualColumnKeypadMapHelper"/> class.
        /// </summary>
        public SingleToDualColumnKeypadMapHelper()
        {
        }

        /// <summary>
        /// Calculates the control station for dual column keypads.
        /// </summary>
        /// <param name="gangOfKeypads">The gang of keypads.</param>
        /// <returns>model info's</returns>
        public IList<ModelInfo> CalculateControlStationForDualColumnKeypads(IList<ModelInfo> gangOfKeypads)
        {
            IList<SingleToDualColumnKeypadMap> keypadMaps = ModelInfoController.GetController().SingleToDualColumnKeypadMaps;

            IList<ModelInfo> processedKeypads = new List<ModelInfo>();
            for (int i = 0; i < gangOfKeypads.Count; i += 2)
            {
                ModelInfo keypadModelColumn1 = gangOfKeypads[i];
                ModelInfo keypadModelColumn2 = null;
                if (gangOfKeypads.Count > i + 1)
                {
                    keypadModelColumn2 = gangOfKeypads[i + 1];
                }

                var map = keypadMaps.FirstOrDefault(
                                                        map => map.ColumnOneModelInfo == keypadModelColumn1 &&
                                                        map.ColumnTwoModelInfo == keypadModelColumn2 &&
                                                        map.NumberOfGangs == gangOfKeypads.Count);
                if (map != null)
                {
                    processedKeypads.Add(map.DualColumnModelInfo);
                }
                else
                {
                    processedKeypads.Add(keypadModelColumn1);
                    if (keypadModelColumn2 != null)
                    {
                        processedKeypads.Add(keypadModelColumn2);
                    }
                }
            }

            return processedKeypads;
        }
    }
}
