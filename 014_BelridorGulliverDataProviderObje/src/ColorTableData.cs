/*
 * Holds two adapters for a CMYK colour table: one for the table as a whole and one for each row.
 * The table adapter reports a fixed table number and the row count. Each row adapter reports its
 * name, component numbers, row number and its red, green, blue and key values. Both keep the cast
 * domain object in a field and clear it on explicit dispose.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ColorTableKeyData : DataObjectBase {
    CyanMagentaYellowKeyColorTable cyanMagentaYellowKeyColorTable;
    public ColorTableKeyData(IDomainObject domainObject)
        : base(domainObject) {
      cyanMagentaYellowKeyColorTable = domainObject as CyanMagentaYellowKeyColorTable;
    }

    public long TableNumber {
      // Always 0, so every table written through this adapter carries the same number.
      get { return 0; }
    }

    public long RowNumber {
      // This RowNumber is the table's count of rows, while ColorTableRowData.RowNumber is one
      // row's own number.
      get { return cyanMagentaYellowKeyColorTable.NumberOfRows; }
    }

    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          cyanMagentaYellowKeyColorTable = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }
  }

  public class ColorTableRowData : DataObjectBase {
    CyanMagentaYellowKeyColorTableRow colorTableRow;
    public ColorTableRowData(IDomainObject domainObject)
        : base(domainObject) {
      colorTableRow = domainObject as CyanMagentaYellowKeyColorTableRow;
    }


    /// <summary>
    /// Replaces the base Name with the row's colour name, passed through GetDefaultValue.
    /// </summary>
    public override string Name {
      get {
        return GetDefaultValue(colorTableRow.ColorName);
      }
    }

    public long DeviceComponentNumber {
      get { return colorTableRow.GetComponentNumber(); }
    }

    public long CommMasterComponentNumber {
      get { return colorTableRow.CalculateComponentNumberInCommunicationsMaster(); }
    }

    public long CommMasterDeviceID {
      get { return GetDefaultID(colorTableRow.CommunicationsMasterDevice); }
    }

    public long RowNumber {
      get { return colorTableRow.RowNumber; }
    }

    public long Red {
      get { return colorTableRow.RedValue; }
    }

    public long Green {
      get { return colorTableRow.GreenValue; }
    }

    public long Blue {
      get { return colorTableRow.BlueValue; }
    }

    public long CmykKeyValue {
      get { return colorTableRow.KeyValue; }
    }

    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          colorTableRow = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }
  }
}
