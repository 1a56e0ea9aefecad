/*
 * Stores text snippets, returns the snippets for one column name, and replaces the whole set on
 * each save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using SQLite;

namespace GALTEBEX.CheckInApp.Data
{
    public class TextvorlagenDatabase : BaseDatabase
    {
        private SQLiteAsyncConnection database;

        public TextvorlagenDatabase()
        {
            database = HoleDatenbankVerbindung();
            database.CreateTableAsync<Textvorlage>().Wait();
        }

        public async Task<List<Textvorlage>> HoleTextvorlagenAsync(string label)
        {
            // Matches SpaltenName exactly; an unknown label gives an empty list.
            return await database.Table<Textvorlage>().Where(i => i.SpaltenName == label).ToListAsync();
        }

        public async Task<int> SpeichereTextvorlagenAsync(List<Textvorlage> textvorlagen)
        {
            // Clearing first makes the saved list the complete new set rather than an addition to
            // the old one.
            await LoescheAlleTextvorlagen();
            return await database.InsertAllAsync(textvorlagen);
        }

        public Task<int> LoescheAlleTextvorlagen()
        {
            return database.DeleteAllAsync<Textvorlage>();
        }
    }
}
