/*
 * Wraps a Probe for binding and mirrors its main fields (number, creation time, release and sent
 * flags, name) in private fields; each setter writes its field locally and onto the wrapped Probe
 * through SetProperty. UebernehmeWerte copies another Probe into the same wrapped object, sending
 * the main fields through the setters so that change notices are raised and copying the rest
 * directly. IsEnabled follows whether Bezeichnung has text, and disabling clears the selection.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GALTEBEX.CheckInApp.Models.ObservableModels;

public class ObservableProbe : ObservableObject
{
    private Probe _probe;
    private bool _inUISelected;
    private bool _isEnabled = true;

    private int _probenNr;
    private DateTime _angelegtAm;
    private bool _freigegeben;
    private bool _gesendet;
    private string _bezeichnung;


    public Probe ErhalteProbe()
    {
        return this._probe;
    }

    /// <summary>
    /// The setters fill the mirror fields; the values they write back to probe are its own, so
    /// probe itself stays unchanged.
    /// </summary>
    public ObservableProbe(Probe probe)
    {
        this._probe = probe;
        this.ProbenNr = probe.ProbenNr;
        this.angelegtAm = probe.angelegtAm;
        this.freigegeben = probe.freigegeben;
        this.gesendet = probe.gesendet;
        this.Bezeichnung = probe.Bezeichnung;
        IsEnabled = !string.IsNullOrEmpty(probe.Bezeichnung);
    }


    public void UebernehmeWerte(Probe probe)
    {
        this.ProbenNr = probe.ProbenNr;
        this.angelegtAm = probe.angelegtAm;
        this.freigegeben = probe.freigegeben;
        this.gesendet = probe.gesendet;
        this.Bezeichnung = probe.Bezeichnung;
        IsEnabled = !string.IsNullOrEmpty(probe.Bezeichnung);

        // These fields have no property on this class, so they are copied straight onto the
        // wrapped Probe and raise no change notice.
        this._probe.Eigenschaften1 = probe.Eigenschaften1;
        this._probe.Eigenschaften2 = probe.Eigenschaften2;
        this._probe.Eigenschaften3 = probe.Eigenschaften3;
        this._probe.Eigenschaften4 = probe.Eigenschaften4;
        this._probe.Eigenschaften5 = probe.Eigenschaften5;

        this._probe.Herstellungsdatum = probe.Herstellungsdatum;
        this._probe.MHD = probe.MHD;
        this._probe.Lieferant = probe.Lieferant;
        this._probe.Lieferdatum = probe.Lieferdatum;
        this._probe.DatumProbenziehung = probe.DatumProbenziehung;
        this._probe.ZeitpunktProbenziehung = probe.ZeitpunktProbenziehung;
        this._probe.Temperatur = probe.Temperatur;
        this._probe.AlternativerOrtDerProbenziehung = probe.AlternativerOrtDerProbenziehung;
        this._probe.Stelle = probe.Stelle;
        this._probe.ProbenHinweisExtern = probe.ProbenHinweisExtern;
        this._probe.ProbenpreisBemerkung = probe.ProbenpreisBemerkung;
        this._probe.Mischprobe = probe.Mischprobe;
        this._probe.MischprobeMusterAnzahl = probe.MischprobeMusterAnzahl;
        this._probe.VorlagenNr = probe.VorlagenNr;
    }

    public bool InUISelected
    {
        get { return _inUISelected; }
        set
        {
            _inUISelected = value;

            OnPropertyChanged(nameof(InUISelected));
        }
    }
    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            // Disabling clears InUISelected first, so a disabled entry is never left selected;
            // enabling leaves the selection as it is.
            if (!value)
            {
                InUISelected = false;
            }

            _isEnabled = value;

            OnPropertyChanged(nameof(IsEnabled));
        }
    }

    public int ProbenNr
    {
        get => _probenNr;
        set
        {
            _probenNr = value;
            // SetProperty compares against the wrapped Probe's current value and raises the change
            // notice for ProbenNr only when that value differs; the local field is already set
            // either way.
            SetProperty(_probe.ProbenNr, value, _probe, (u, n) => u.ProbenNr = n);
        }
    }
    public DateTime angelegtAm
    {
        get => _angelegtAm;
        set
        {
            _angelegtAm = value;
            SetProperty(_probe.angelegtAm, value, _probe, (u, n) => u.angelegtAm = n);

        }
    }
    public bool freigegeben
    {
        get => _freigegeben;
        set
        {
            _freigegeben = value;
            SetProperty(_probe.freigegeben, value, _probe, (u, n) => u.freigegeben = n);

        }
    }
    public bool gesendet
    {
        get => _gesendet;
        set
        {
            _gesendet = value;
            SetProperty(_probe.gesendet, value, _probe, (u, n) => u.gesendet = n);
        }
    }
    public string Bezeichnung
    {
        get => _bezeichnung;
        set
        {
            // An empty or null name disables the entry and so deselects it; setting "" turns both
            // IsEnabled and InUISelected to false.
            IsEnabled = !string.IsNullOrEmpty(value);
            _bezeichnung = value;
            SetProperty(_probe.Bezeichnung, value, _probe, (u, n) => u.Bezeichnung = n);
        }
    }
}
