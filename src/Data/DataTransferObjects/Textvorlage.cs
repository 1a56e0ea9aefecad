/*
 * Text snippet row grouped by SpaltenName; TextvorlagenDatabase uses that column to pick the
 * snippets for one field.
 */
using SQLite;

namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("Textvorlagen")]
    public class Textvorlage
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string SpaltenName { get; set; }
        public string Text { get; set; }
    }
}
