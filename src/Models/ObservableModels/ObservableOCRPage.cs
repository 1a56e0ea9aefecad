/*
 * Wraps an OCRPage for binding: lines reads and writes the page's own list and raises a change
 * notice, while Farbe is a separate display colour that starts as red.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.Anmeldung;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GALTEBEX.CheckInApp.Models.ObservableModels;

public class ObservableOCRPage : ObservableObject
{
    private readonly OCRPage _ocrPage;
    private Color _farbe = Colors.Red;

    public ObservableOCRPage(OCRPage ocrPage)
    {
        _ocrPage = ocrPage;
    }

    public List<OCRLine> lines
    {
        get => _ocrPage.lines;
        set => SetProperty(_ocrPage.lines, value, _ocrPage, (u, n) => u.lines = n);
    }

    public Color Farbe
    {
        get => this._farbe;
        set
        {
            this._farbe = value;
            OnPropertyChanged(nameof(Farbe));
        }
    }
}
