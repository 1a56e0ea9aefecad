/*
 * Keeps the stored login as a single row: each save first deletes the row that the lookup finds
 * and then inserts the new login. The lookup returns the first row or null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using SQLite;

namespace GALTEBEX.CheckInApp.Data
{
    /// <summary>
    /// Contains methods for writing and reading the stored offline login out of the local user database.
    /// </summary>
    public class OfflineAnmeldungDatabase : BaseDatabase
    {
        private SQLiteAsyncConnection database;

        public OfflineAnmeldungDatabase()
        {
            database = HoleDatenbankVerbindung();
            database.CreateTableAsync<OfflineAnmeldung>().Wait();
        }

        /// <summary>
        /// Returns null when the table is empty.
        /// </summary>
        public async Task<OfflineAnmeldung> HoleOfflineAnmeldungAsync()
        {
            var anmeldeliste = await database.Table<OfflineAnmeldung>().ToListAsync();

            if (anmeldeliste.Count > 0)
            {
                return anmeldeliste[0];
            }

            return null;
        }

        public async Task<int> SpeichereOfflineAnmeldungAsync(OfflineAnmeldung item)
        {
            // Deleting first means a new login with a different user name replaces the old one
            // instead of adding a second row.
            await LoescheOfflineAnmeldungAsync();
            return await database.InsertAsync(item);
        }

        /// <summary>
        /// Deletes the row that HoleOfflineAnmeldungAsync returns and passes on the count of
        /// deleted rows; it returns 0 when no login is stored.
        /// </summary>
        public async Task<int> LoescheOfflineAnmeldungAsync()
        {
            var anmeldungenListe = await HoleOfflineAnmeldungAsync();
            if(anmeldungenListe != null)
            {
                return await database.DeleteAsync(anmeldungenListe);
            }
            return 0;
        }
    }
}
