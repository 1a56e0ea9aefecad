/*
 * Image row in the Bilder table, linked to a sample through ProbenNr and holding a file path, a
 * send flag and OCR text.
 */
using SQLite;

namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("Bilder")]
    public class Bild
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Pfad { get; set; } = "";
        public bool Senden { get; set; }
        public int ProbenNr { get; set; }
        public string OCRErgebnis { get; set; } = "";
    }
}
