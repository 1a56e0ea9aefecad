using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using SQLite;

namespace GALTEBEX.CheckInApp.Data
{
    /// <summary>
    /// Contains a methode for writing and reading templates out of the local user database.
    /// </summary>
    public class VorlagenDatabase : BaseDatabase
    {
        private SQLiteAsyncConnection database;

        //Werden relativ Häufig geholt. Einfacher Chache Mechanismus, auch wenn er nicht so ganz Thread Safe ist. 
        List<Vorlage> cache;
        public VorlagenDatabase()
        {
            database = HoleDatenbankVerbindung();
            database.CreateTableAsync<Vorlage>().Wait();
        }


        /// <summary>
        /// Retrieves the list of all currently stored templates. 
        /// </summary>
        public async Task<List<Vorlage>> HoleVorlagenAsync()
        {
            // The first call loads all templates; later calls return the same list instance, so a
            // change by one caller is seen by all.
            if (cache == null)
            {
                cache = await database.Table<Vorlage>().ToListAsync();
            }
            return cache;
        }

        public async Task<bool> HatVorlagenAsync()
        {
            if (cache == null)
            {
                // Fills the cache so the count below never reads null.
                await HoleVorlagenAsync();
            }

            return cache.Count > 0;
        }

        public async Task<int> SpeichereVorlagenAsync(List<Vorlage> vorlagen)
        {
            // Clearing first also resets the cache, so the next read sees the newly inserted
            // templates.
            await LoescheAlleVorlagen();
            return await database.InsertAllAsync(vorlagen);
        }

        public  Task<int> LoescheAlleVorlagen()
        {
            cache = null;
            return database.DeleteAllAsync<Vorlage>();
        }

        public async Task<Vorlage> HoleVorlageAusProbeAsync(Probe probe)
        {
            if (!probe.VorlagenNr.HasValue)
            {
                return null;
            }

            // Reads the table, not the cache. FirstAsync throws when no template with this number
            // is stored.
            return await database.Table<Vorlage>().Where(i => i.VorlagenNr == probe.VorlagenNr).FirstAsync();
        }
    }
}
