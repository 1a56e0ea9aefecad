/*
 * Sample row for the Proben table, keyed by ProbenNr, which ProbenDatabase fills from a reserved
 * number on the first save. A sample can be created empty, from a template (Vorlage) or as a copy
 * of another sample. ErhalteJson projects the data into an anonymous object and leaves out
 * VorlagenNr and both status flags.
 */
using System;
using System.Text.Json;
using SQLite;

namespace GALTEBEX.CheckInApp.Data.DataTransferObjects
{
    [Table("Proben")]
    public class Probe
    {
        /// <summary>
        /// ProbenNr is not auto-increment: 0 marks an unsaved sample, and SpeichereProbeAsync
        /// assigns a free reserved number in that case.
        /// </summary>
        [PrimaryKey]
        public int ProbenNr { get; set; }
        /// <summary>
        /// The NotNull columns start as empty strings, so an unfilled sample still meets the
        /// constraint.
        /// </summary>
        [NotNull]
        public string Bezeichnung { get; set; } = "";
        [NotNull]
        public string Eigenschaften1 { get; set; } = "";
        [NotNull]
        public string Eigenschaften2 { get; set; } = "";
        [NotNull]
        public string Eigenschaften3 { get; set; } = "";
        [NotNull]
        public string Eigenschaften4 { get; set; } = "";
        [NotNull]
        public string Eigenschaften5 { get; set; } = "";
        public DateTime? Herstellungsdatum { get; set; }
        public string MHD { get; set; }
        public string Lieferant { get; set; }
        public DateTime? Lieferdatum { get; set; }
        public DateTime? DatumProbenziehung { get; set; }
        public string ZeitpunktProbenziehung { get; set; }
        public string Temperatur { get; set; }
        public string AlternativerOrtDerProbenziehung { get; set; }
        public string Stelle { get; set; }
        public string ProbenHinweisExtern { get; set; }
        public string ProbenpreisBemerkung { get; set; }
        public int? Mischprobe { get; set; }
        public int? MischprobeMusterAnzahl { get; set; }

        public int? VorlagenNr { get; set; }
        /// <summary>
        /// Set to the local time at construction; UebernehmeWerte overwrites it with the source's
        /// value when copying.
        /// </summary>
        public DateTime angelegtAm { get; set; } = DateTime.Now;
        /// <summary>
        /// Both flags start false; ProbenDatabase splits samples into sent and unsent by gesendet.
        /// </summary>
        public bool gesendet { get; set; } = false;
        public bool freigegeben { get; set; } = false;

        public Probe() { }
        /// <summary>
        /// Copies the template's values into a new sample. ProbenNr stays 0, so saving will take a
        /// reserved number, and the status flags and angelegtAm keep their defaults.
        /// </summary>
        public Probe(Vorlage vorlage)
        {
            // Appending string.Empty turns a null template string into "", because C#
            // concatenation treats null as empty, so the NotNull columns stay filled; for example,
            // null + "" yields "".
            Bezeichnung = vorlage.Bezeichnung + string.Empty;
            Eigenschaften1 = vorlage.Eigenschaften1 + string.Empty;
            Eigenschaften2 = vorlage.Eigenschaften2 + string.Empty;
            Eigenschaften3 = vorlage.Eigenschaften3 + string.Empty;
            Eigenschaften4 = vorlage.Eigenschaften4 + string.Empty;
            Eigenschaften5 = vorlage.Eigenschaften5 + string.Empty;
            Herstellungsdatum = vorlage.Herstellungsdatum;
            MHD = vorlage.MHD;
            Lieferant = vorlage.Lieferant;
            Lieferdatum = vorlage.Lieferdatum;
            DatumProbenziehung = vorlage.DatumProbenziehung;
            ZeitpunktProbenziehung = vorlage.ZeitpunktProbenziehung;
            Temperatur = vorlage.Temperatur;
            AlternativerOrtDerProbenziehung = vorlage.AlternativerOrtDerProbenziehung;
            Stelle = vorlage.Stelle;
            ProbenHinweisExtern = vorlage.ProbenHinweisExtern;
            ProbenpreisBemerkung = vorlage.ProbenpreisBemerkung;
            Mischprobe = vorlage.Mischprobe;
            MischprobeMusterAnzahl = vorlage.MischprobeMusterAnzahl;
            // Keeping the template number lets VorlagenDatabase.HoleVorlageAusProbeAsync find the
            // template again later.
            VorlagenNr = vorlage.VorlagenNr;

        }
        /// <summary>
        /// The copy constructor routes all copying through UebernehmeWerte, so both copy the same
        /// set of fields.
        /// </summary>
        public Probe(Probe probe)
        {
            UebernehmeWerte(probe);
        }

        /// <summary>
        /// The anonymous object takes its property names from the members, so JSON output uses the
        /// same names; VorlagenNr, gesendet and freigegeben are left out.
        /// </summary>
        public object ErhalteJson()
        {
            return new
            {
                ProbenNr,
                Bezeichnung,
                Mischprobe,

                Eigenschaften1,
                Eigenschaften2,
                Eigenschaften3,
                Eigenschaften4,
                Eigenschaften5,
                Herstellungsdatum,
                MHD,
                Lieferant,
                Lieferdatum,
                DatumProbenziehung,
                ZeitpunktProbenziehung,
                Temperatur,
                AlternativerOrtDerProbenziehung,
                Stelle,
                ProbenHinweisExtern,
                ProbenpreisBemerkung,
                MischprobeMusterAnzahl,
                angelegtAm
            };
        }

        /// <summary>
        /// Copies every stored field, including the key, the template number, the creation time and
        /// both status flags, so the target becomes a full copy. Strings are taken as they are, so
        /// unlike the template constructor a null Bezeichnung stays null here.
        /// </summary>
        public void UebernehmeWerte(Probe probe)
        {
            Bezeichnung = probe.Bezeichnung;            
            Eigenschaften1 = probe.Eigenschaften1;
            Eigenschaften2 = probe.Eigenschaften2;
            Eigenschaften3 = probe.Eigenschaften3;
            Eigenschaften4 = probe.Eigenschaften4;
            Eigenschaften5 = probe.Eigenschaften5;
            Herstellungsdatum = probe.Herstellungsdatum;
            MHD = probe.MHD;
            Lieferant = probe.Lieferant;
            Lieferdatum = probe.Lieferdatum;
            DatumProbenziehung = probe.DatumProbenziehung;
            ZeitpunktProbenziehung = probe.ZeitpunktProbenziehung;
            Temperatur = probe.Temperatur;
            AlternativerOrtDerProbenziehung = probe.AlternativerOrtDerProbenziehung;
            Stelle = probe.Stelle;
            ProbenHinweisExtern = probe.ProbenHinweisExtern;
            ProbenpreisBemerkung = probe.ProbenpreisBemerkung;
            Mischprobe = probe.Mischprobe;
            MischprobeMusterAnzahl = probe.MischprobeMusterAnzahl;
            ProbenNr = probe.ProbenNr;
            VorlagenNr = probe.VorlagenNr;
            angelegtAm = probe.angelegtAm;
            freigegeben = probe.freigegeben;
            gesendet = probe.gesendet;
        }
    }
}
