using GALTEBEX.CheckInApp.Pages.Konfiguration;
using GALTEBEX.CheckInApp.Pages.ProbenDetail;
using GALTEBEX.CheckInApp.Services.Konfigurationen;
using GALTEBEX.CheckInApp.ViewModels.Konfiguration;

namespace GALTEBEX.CheckInApp.Tests;

public class EtikettenDruckerTests
{
    [Fact]
    public async Task Barcode_Etikett_mit_der_Probennummer_oder_die_Seite_fuer_die_Druckeradresse()
    {
        await Geraet.Anmelden(frisch: true);
        var vm = await Geraet.OeffneNeueProbe("Etikett");
        // The second space-separated word of the title is the sample number, e.g. "Probe 17" gives
        // "17".
        var nummer = vm.Titel.Split(' ')[1];

        // No address, or no printer under the stored one: the address page opens instead.
        foreach (var adresse in new[] { "", "00A0C6112233" })
        {
            await Geraet.Dienst<IKonfigurationenService>().SetEtikettenDruckerBluetoothMacAdresseAsync(adresse);
            await Geraet.AufMain(() => vm.BarcodeDruckenCommand.ExecuteAsync(null));
            await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView/EtikettenDruckerBluetoothMacAdressePage");
            // Back to the detail page, so each round and the final print start from there.
            await Geraet.AufMain(() => Geraet.Shell.GoToAsync(".."));
            await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView");
        }

        Directory.CreateDirectory(Path.Combine(Geraet.DruckerOrdner, "00A0C6112233"));
        await Geraet.AufMain(() => vm.BarcodeDruckenCommand.ExecuteAsync(null));
        var etikett = File.ReadAllText(Path.Combine(Geraet.DruckerOrdner, "00A0C6112233", "etiketten.txt"));
        // The label is CRLF-separated text: the BARCODE line carries the number behind "N", and
        // the last line written is PRINT.
        Assert.Contains($"BARCODE 128 1 2 125 100 -40 N{nummer}\r\n", etikett);
        Assert.EndsWith("PRINT\r\n", etikett);
    }

    [Fact]
    public async Task Druckeradresse_wird_geprueft_ohne_Trennzeichen_gespeichert_und_die_Seite_geht_zurueck()
    {
        await Geraet.Anmelden(frisch: true);
        await Geraet.OeffneNeueProbe("Adresse");
        await Geraet.AufMain(() => Geraet.Shell.GoToAsync("EtikettenDruckerBluetoothMacAdressePage"));
        await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView/EtikettenDruckerBluetoothMacAdressePage");
        var adresse = (EtikettenDruckerBluetoothMacAdresseViewModel)Assert.IsType<EtikettenDruckerBluetoothMacAdressePage>(Geraet.Shell.CurrentPage).BindingContext;

        // Rejected: only five groups, dots as separators, and a non-hex "G" in the last group.
        foreach (var falsch in new[] { "00:A0:C6:11:22", "00.A0.C6.11.22.33", "00:A0:C6:11:22:3G" })
        {
            await Geraet.AufMain(() => adresse.MacAdresse = falsch);
            Assert.NotNull(adresse.MacAdresseValidierungsfehler);
            Assert.False(adresse.SpeichernCommand.CanExecute(null));
        }

        // Colons and hyphens may be mixed and letters keep their case; saving drops the
        // separators, so "00:a0-C6:11:22:33" is stored as "00a0C6112233".
        await Geraet.AufMain(() => adresse.MacAdresse = "00:a0-C6:11:22:33");
        Assert.Null(adresse.MacAdresseValidierungsfehler);
        await Geraet.AufMain(() => adresse.SpeichernCommand.ExecuteAsync(null));
        Assert.Equal("00a0C6112233", await Geraet.Dienst<IKonfigurationenService>().GetEtikettenDruckerBluetoothMacAdresseAsync());
        await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView");
    }
}
