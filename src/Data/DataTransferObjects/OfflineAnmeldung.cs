/*
 * Login row keyed by user name; OfflineAnmeldungDatabase replaces the stored row on each save.
 */
using SQLite;

namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("OfflineAnmeldung")]
    public class OfflineAnmeldung
    {
        [PrimaryKey]
        public string Benutzername { get; set; }
        public string Passwort { get; set; }

    }
}
