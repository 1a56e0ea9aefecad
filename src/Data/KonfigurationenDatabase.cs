/*
 * Reads and writes key-value settings by key. Saving checks for an existing row and then either
 * updates it or inserts a new one. Bulk deletion removes only the rows flagged as user-specific.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using SQLite;

namespace GALTEBEX.CheckInApp.Data
{
    /// <summary>
    /// Contains a method for writing and reading configuration files out of the local user database.
    /// </summary>
    public class KonfigurationenDatabase : BaseDatabase
    {
        private SQLiteAsyncConnection database;

        public KonfigurationenDatabase()
        {
            database = HoleDatenbankVerbindung();
            database.CreateTableAsync<Konfiguration>().Wait();
        }
        /// <summary>
        /// Returns the first row with this key, or null when there is none; since the key is the
        /// primary key, at most one row can match.
        /// </summary>
        public async Task<Konfiguration> ErhalteKonfigurationAsync(string schluessel)
        {
            var eigenschaft = await database.Table<Konfiguration>().Where(i => i.schluessel == schluessel).ToListAsync();

            if (eigenschaft.Count > 0)
                return eigenschaft[0];

            return null;
        }
        public async Task<Konfiguration> SetzeKonfigurationAsync(string schluessel, string wert, bool userSpezifisch = false)
        {

            // A new object is built from the arguments, so saving overwrites both wert and
            // userSpezifisch of an existing row; a call without the flag sets it to false.
            Konfiguration konfiguration = new Konfiguration(schluessel, wert, userSpezifisch);

            Konfiguration eigenschaft = await ErhalteKonfigurationAsync(schluessel);

            // The key is not generated by the database, so a lookup is needed to choose between
            // update and insert.
            if (eigenschaft != null)
            {
                await database.UpdateAsync(konfiguration);
            }
            else
            {

                await database.InsertAsync(konfiguration);
            }

            return konfiguration;
        }

        public Task<int> LoescheAlleUserspezifischenKonfigurationen()
        {
            // Deletes only rows with userSpezifisch set; rows saved through
            // SetzeKonfigurationAsync without the flag are kept.
            return database.Table<Konfiguration>().Where(p => p.userSpezifisch == true).DeleteAsync();
        }
    }
}
