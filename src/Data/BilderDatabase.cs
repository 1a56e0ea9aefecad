/*
 * Stores and queries image records in the Bilder table over the one connection shared through the
 * base class, filtering them by sample number and by send flag. The constructor blocks until the
 * table exists, so every later query can rely on it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using SQLite;

namespace GALTEBEX.CheckInApp.Data
{
    public class BilderDatabase : BaseDatabase
    {
        private SQLiteAsyncConnection database;

        public BilderDatabase()
        {
            database = HoleDatenbankVerbindung();
            // Wait blocks the calling thread until the table has been created; an existing table
            // is kept.
            database.CreateTableAsync<Bild>().Wait();
        }


        public Task<List<Bild>> HoleBilderZurProbe(int probenNr)
        {
            return database.Table<Bild>().Where(t => t.ProbenNr == probenNr).ToListAsync();
        }

        public Task<List<Bild>> HoleZuSendendeBilderZurProbe(int probenNr)
        {
            // Returns only the images of the given sample whose Senden flag is set.
            return database.Table<Bild>().Where(t => t.ProbenNr == probenNr && t.Senden == true).ToListAsync();
        }

        public Task<List<Bild>> GetItemsAsync()
        {
            return database.Table<Bild>().ToListAsync();
        }



        public Task<int> SaveItemAsync(Bild item)
        {

            // An ID of 0 means the row was never inserted, because the auto-increment key is
            // assigned by the database on insert; any other ID is updated in place.
            if (item.ID != 0)
            {
                return database.UpdateAsync(item);
            }
            else
            {
                return database.InsertAsync(item);
            }

        }


        public Task<int> DeleteItemAsync(Bild item)
        {
            return database.DeleteAsync(item);
        }

        public Task<int> LoescheAlleBilder()
        {
            return database.DeleteAllAsync<Bild>();
        }
    }
}
