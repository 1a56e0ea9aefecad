/*
 * Sample number handed out in advance; ProbenDatabase counts a reserved number as free while no
 * Proben row carries it.
 */
using SQLite;

namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("ReservierteProbenNummern")]
    public class ReservierteProbenNummer
    {
        [PrimaryKey]
        public int ProbenNr { get; set; }

        public ReservierteProbenNummer()
        {

        }

        public ReservierteProbenNummer(int nummer)
        {
            ProbenNr = nummer;
        }
    }
}
