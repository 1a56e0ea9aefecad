/*
 * Serves property labels from an in-memory dictionary that is filled from the table on first use,
 * and it replaces the whole table on save. Deleting resets the cache, so the next read reloads it.
 * Callers receive the cache dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using SQLite;

namespace GALTEBEX.CheckInApp.Data
{
    public class EigenschaftBezeichnungenDatabase : BaseDatabase
    {
        private SQLiteAsyncConnection database;

        Dictionary<string, string> cache;

        public EigenschaftBezeichnungenDatabase()
        {
            database = HoleDatenbankVerbindung();
            database.CreateTableAsync<EigenschaftBezeichnung>().Wait();
            cache = new Dictionary<string, string>();
        }

        public async Task<Dictionary<string, string>> HoleEigenschaftBezeichnungenAsync()
        {
            // The count decides whether to reload, so an empty table is queried again on every
            // call.
            if (cache.Count == 0)
            {
                var eigenschaftenBezeichnungen = await database.Table<EigenschaftBezeichnung>().ToListAsync();

                foreach (var item in eigenschaftenBezeichnungen)
                {
                    // Dictionary.Add throws an ArgumentException if two rows share the same
                    // Eigenschaft.
                    cache.Add(item.Eigenschaft, item.Bezeichnung);
                }
            }
            return cache;
        }

        public async Task<int> SpeichereEigenschaftBezeichnungenAsync(List<EigenschaftBezeichnung> eigenschaftBezeichnungen)
        {
            // Deleting first also resets the cache, so the next read picks up the newly inserted
            // rows.
            await LoescheAlleEigenschaftBezeichnungenAsync();
            return await database.InsertAllAsync(eigenschaftBezeichnungen);
        }

        public Task<int> LoescheAlleEigenschaftBezeichnungenAsync()
        {
            cache = new();
            return database.DeleteAllAsync<EigenschaftBezeichnung>();
        }
    }
}
