/*
 * Row that maps a property key to its display label; EigenschaftBezeichnungenDatabase loads these
 * rows into a dictionary.
 */
using SQLite;

namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("EigenschaftBezeichnungen")]
    public class EigenschaftBezeichnung
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Eigenschaft { get; set; }
        public string Bezeichnung { get; set; }
    }
}
