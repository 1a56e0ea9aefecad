/*
 * Template row whose values seed a new Probe; it is both a table row and a target for JSON
 * deserialization.
 */
using System;
using System.Text.Json.Serialization;
using SQLite;


namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("Vorlagen")]
    public class Vorlage
    {
        /// <summary>
        /// In JSON this key is read from a property named ProbenNr, while the table column and the
        /// C# property are called VorlagenNr.
        /// </summary>
        [PrimaryKey]
        [JsonPropertyName("ProbenNr")]
        public int VorlagenNr { get; set; }
        public string Bezeichnung { get; set; }
        public string Eigenschaften1 { get; set; }
        public string Eigenschaften2 { get; set; }
        public string Eigenschaften3 { get; set; }
        public string Eigenschaften4 { get; set; }
        public string Eigenschaften5 { get; set; }
        /// <summary>
        /// The three date fields are read through CustomDateTimeConverter rather than the default
        /// date parsing.
        /// </summary>
        [JsonConverter(typeof(GALTEBEX.CheckInApp.Extensions.JSONConverter.CustomDateTimeConverter))]
        public DateTime? Herstellungsdatum { get; set; }
        public string MHD { get; set; }
        public string Lieferant { get; set; }
        [JsonConverter(typeof(GALTEBEX.CheckInApp.Extensions.JSONConverter.CustomDateTimeConverter))]
        public DateTime? Lieferdatum { get; set; }
        [JsonConverter(typeof(GALTEBEX.CheckInApp.Extensions.JSONConverter.CustomDateTimeConverter))]
        public DateTime? DatumProbenziehung { get; set; }

        public string ZeitpunktProbenziehung { get; set; }
        public string Temperatur { get; set; }
        public string AlternativerOrtDerProbenziehung { get; set; }
        public string Stelle { get; set; }
        public string ProbenHinweisExtern { get; set; }
        public string ProbenpreisBemerkung { get; set; }
        public int? Mischprobe { get; set; }
        public int? MischprobeMusterAnzahl { get; set; }

        /// <summary>
        /// Looks up a property by its exact name through reflection and returns its boxed value;
        /// for example, "Lieferant" returns the Lieferant string. GetProperty returns null for an
        /// unknown name, so the following GetValue call then throws a NullReferenceException.
        /// </summary>
        public object ErhalteWertFuerFeld(string name)
        {
            var result = typeof(Vorlage).GetProperty(name);

            return result.GetValue(this);

        }
    }
}
