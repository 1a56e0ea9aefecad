/*
 * Sample contract covering loading, saving, deleting and submitting samples, along with templates,
 * text templates and property labels, and a count of remaining sample numbers.
 */
using System.Collections.ObjectModel;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.ObservableModels;

namespace GALTEBEX.CheckInApp.Services.Proben;

public interface IProbenService
{


	Task<List<Probe>> HoleProbenAsync();
	/// <summary>
	/// The ungesendete and gesendete variants return separate observable collections for UI
	/// binding.
	/// </summary>
	Task<ObservableCollection<ObservableProbe>> HoleObservableUngesendeteProbenAsync();
	Task<ObservableCollection<ObservableProbe>> HoleObservableGesendeteProbenAsync();
	Task<ObservableCollection<ObservableProbe>> HoleObservableProbenAsync();
	Task<Probe> SpeichereProbeAsync(Probe probe);
	Task<List<Textvorlage>> HoleTextvorlagenAsync(string label);
	Task<List<Vorlage>> HoleVorlagenAsync();
	Task<Dictionary<string, string>> HoleEigenschaftsbezeichnungenAsync();
	Task<Vorlage> HoleVorlageAusProbeAsync(Probe probe);
	Task<bool> LoescheProbeAsync(Probe probe);
	/// <summary>
	/// Two submission paths, as saved (Gespeichert) or as released (Freigegeben); each returns a
	/// Probe.
	/// </summary>
	Task<Probe> ProbeAbsendenAlsGespeichertAsync(Probe probe);
	Task<Probe> ProbeAbsendenAlsFreigegebenAsync(Probe probe);
	Task<int> GetAnzahlVerbleibendeProbennummernAsync();
	Task<bool> HatVorlagenAsync();
}
