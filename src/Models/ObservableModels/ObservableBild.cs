/*
 * Wraps a Bild for binding. OCRErgebnis and Senden read and write straight through to the wrapped
 * object, while the selection, the image source and whether OCR text exists are kept in this
 * object's own fields.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GALTEBEX.CheckInApp.Models.ObservableModels;

public class ObservableBild : ObservableObject
{
    private readonly Bild _bild;

    public Bild ErhalteBild()
    {
        return this._bild;
    }

    private bool _inUISelected;

    public ObservableBild(Bild bild)
    {
        this._bild = bild;
        // The file is looked up under the app data directory inside the images folder; Source and
        // the selection taken from Senden are set only when the file exists.
        var path = Path.Combine(FileSystem.AppDataDirectory, Konstanten.BilderOrdnerName, bild.Pfad);
        if (File.Exists(path))
        {
            this.Source = ImageSource.FromFile(path);
            this.InUISelected = bild.Senden;
        }

        this.HatOCRErgebnis = bild.OCRErgebnis.Length > 0;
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

    private bool _hatOCRErgebnis;

    public string OCRErgebnis
    {
        get => _bild.OCRErgebnis;
        set
        {
            // HatOCRErgebnis is updated before the text is stored, and value must not be null
            // because its Length is read; the same holds for the Bild's text in the constructor.
            HatOCRErgebnis = value.Length > 0;
            SetProperty(_bild.OCRErgebnis, value, _bild, (u,n)=> u.OCRErgebnis = n);
            OnPropertyChanged(nameof(OCRErgebnis));
    }
    }

    public bool HatOCRErgebnis
    {
        get => _hatOCRErgebnis;
        set
        {
            _hatOCRErgebnis = value;
            OnPropertyChanged(nameof(HatOCRErgebnis));
        }
    }
    public bool Senden
    {
        get => _bild.Senden;
        set => SetProperty(_bild.Senden, value, _bild, (u, n) => u.Senden = n);
    }

    public ImageSource Source
    {
        get; set;
    }
}
