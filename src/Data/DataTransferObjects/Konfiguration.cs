/*
 * Key-value setting row keyed by schluessel; the userSpezifisch flag marks the rows that
 * LoescheAlleUserspezifischenKonfigurationen removes.
 */
using SQLite;

namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("Konfigurationen")]
    public class Konfiguration
    {
        [PrimaryKey]
        [Unique]
        public string schluessel { get; set; }
        public string wert { get; set; }
        /// <summary>
        /// The parameterless constructor keeps this default of true, while the other constructor
        /// defaults to false.
        /// </summary>
        public bool userSpezifisch { get; set; } = true;

        public Konfiguration()
        { }
        public Konfiguration(string schluessel, string wert, bool userSpezifisch = false)
        {
            this.schluessel = schluessel;
            this.wert = wert;
            this.userSpezifisch = userSpezifisch;
        }

    }
}
