/*
 * Stores samples together with a pool of sample numbers reserved in advance. A reserved number
 * counts as free while no sample carries it, and saving a new sample (ProbenNr 0) takes a free
 * number before inserting. The free-number methods all run the same NOT EXISTS query over both
 * tables. The status queries split samples by their gesendet flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using SQLite;

namespace GALTEBEX.CheckInApp.Data
{
    /// <summary>
    /// Contains a method for writing and reading probes out of the local user database.
    /// </summary>
    public class ProbenDatabase : BaseDatabase
    {
        private SQLiteAsyncConnection database;

        public ProbenDatabase()
        {
            database = HoleDatenbankVerbindung();
            database.CreateTableAsync<Probe>().Wait();
            // Both tables are created here because the free-number queries join them.
            database.CreateTableAsync<ReservierteProbenNummer>().Wait();
        }


        /// <summary>
        /// Retrieves the list of all currently stored Proben. 
        /// <br/> Pictures are not included in this list. 
        /// </summary>
        public async Task<List<Probe>> HoleProbenAsync()
        {
            return await database.Table<Probe>().ToListAsync();
        }

        public async Task<int> ErhalteUngesendeteProbenCountAsync()
        {
            return await database.Table<Probe>().Where(p => p.gesendet == false).CountAsync();
        }

        public async Task<List<Probe>> HoleUngesendeteProbenAsync()
        {
            return await database.Table<Probe>().Where(p => p.gesendet == false).ToListAsync();
        }

        public async Task<List<Probe>> HoleGesendeteProbenAsync()
        {
            return await database.Table<Probe>().Where(p => p.gesendet == true).ToListAsync();
        }

        public async Task<int> HoleFreieReservierteProbenNummernAsync()
        {
            // NOT EXISTS keeps the reserved numbers that no Proben row uses; for example, reserved
            // numbers 5, 6 and 7 with sample 5 stored give 6 and 7, a count of 2.
            var query = await database.QueryAsync<ReservierteProbenNummer>("SELECT * FROM ReservierteProbenNummern as nummer where not exists (SELECT * FROM Proben AS probe WHERE probe.ProbenNr = nummer.ProbenNr);");
            return query.Count;
        }

        public async Task<ReservierteProbenNummer> HoleAktuellsteReservierteProbenNummerAsync()
        {
            // First throws an InvalidOperationException when no free number is left. The query has
            // no ORDER BY, so it takes whichever free row SQLite returns first.
            return (await database.QueryAsync<ReservierteProbenNummer>("SELECT * FROM ReservierteProbenNummern as nummer where not exists (SELECT * FROM Proben AS probe WHERE probe.ProbenNr = nummer.ProbenNr);")).First();
        }

        public async Task<int> HoleAlleUnverwendetenReservierteProbenNummernAsync()
        {
            var unverwendeteProbenNummern = await database.QueryAsync<ReservierteProbenNummer>("SELECT * FROM ReservierteProbenNummern as nummer where not exists (SELECT * FROM Proben AS probe WHERE probe.ProbenNr = nummer.ProbenNr);");

            return unverwendeteProbenNummern.Count;
        }

        public async Task<Probe> SpeichereProbeAsync(Probe probe)
        {
            // A nonzero number means the sample is already stored and is updated in place.
            if (probe.ProbenNr != 0)
            {
                await database.UpdateAsync(probe);
            }
            else
            {
                // A new sample takes a free reserved number; if the pool is empty, the call throws
                // before anything is inserted.
                var reservierteNummer = await HoleAktuellsteReservierteProbenNummerAsync();
                probe.ProbenNr = reservierteNummer.ProbenNr;

                await database.InsertAsync(probe);
            }

            // Reloads the stored row, so the caller gets what the database holds rather than the
            // instance passed in.
            return await database.FindAsync<Probe>(probe.ProbenNr);
        }

        public async Task<int> SpeichereReservierteProbenNummernAsync(List<ReservierteProbenNummer> nummern)
        {
            // Replaces the whole pool; samples already stored keep their numbers even if those
            // numbers are no longer reserved.
            await LoescheAlleReservierteProbenNummern();
            return await database.InsertAllAsync(nummern);
        }

        public Task<int> LoescheAlleReservierteProbenNummern()
        {
            return database.DeleteAllAsync<ReservierteProbenNummer>();
        }

        public Task<int> LoescheAlleProben()
        {
            return database.DeleteAllAsync<Probe>();
        }

        public async Task<bool> LoescheProbeAsync(Probe probe)
        {
            var result = await database.DeleteAsync(probe);
            // Returns true only when exactly one row was deleted, and false when no row had this
            // ProbenNr.
            return result == 1;

        }
        /// <summary>
        /// Returns the same count as HoleFreieReservierteProbenNummernAsync.
        /// </summary>
        public async Task<int> ErhalteVerbleibendeProbenNummernAsync()
        {
            return await HoleAlleUnverwendetenReservierteProbenNummernAsync();
        }

        public async Task LoescheAlleProbenUndProbennummernAsync()
        {
            // Samples are deleted first, then the reserved numbers.
            await LoescheAlleProben();
            await LoescheAlleReservierteProbenNummern();
        }
    }
}
