/*
 * Reads a single-action programming model row. After the base class fills its columns, only the
 * extended object ID is read, by a literal column name with GetString.
 */
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DBDataProviders
{
    public class SingleActionProgrammingModelDBData : ProcessorDBDataBase
    {
        public SingleActionProgrammingModelDBData(IBelridorDataReader reader) : base(reader)
        { }
        
        public string ExtendedObjectID { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.ExtendedObjectID = reader.GetString("ExtendedObjectID");
        }  
    }
    
}
