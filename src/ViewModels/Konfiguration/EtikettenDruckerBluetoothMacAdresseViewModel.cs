using GALTEBEX.CheckInApp.Services.Konfigurationen;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GALTEBEX.CheckInApp.ViewModels.Konfiguration
{
    /// <summary>
    /// Das ViewModel vom EtikettenDruckerBluetoothMacAdresseView.
    /// </summary>
    public partial class EtikettenDruckerBluetoothMacAdresseViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IKonfigurationenService _konfigurationenService;

        #region Properties
        /// <summary>
        /// Die MAC-Adresse.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(MacAdresseValidierungsfehler))]
        [NotifyCanExecuteChangedFor(nameof(SpeichernCommand))]
        [NotNull]
        private string? macAdresse = null;

        /// <summary>
        /// Die Validierungs der MAC-Adresse.
        /// </summary>
        public string? MacAdresseValidierungsfehler
        {
            get
            {
                // An empty field counts as no error, so the message appears only once text has
                // been entered and is invalid. Clearing the field hides the message.
                if (string.IsNullOrEmpty(MacAdresse) || IstGueltigeMacAdresse(MacAdresse))
                {
                    return null;
                }

                return $"Ungültige MAC-Adresse. Die MAC-Adresse muss 12 Zeichen lang sein und darf nur aus Ziffern und Buschstaben von A bis F bestehen.";
            }
        }
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Der Konstruktor.
        /// </summary>
        /// <param name="navigationService">Der NavigationService.</param>
        /// <param name="konfigurationenService">Der KonfigurationenService.</param>
        /// <param name="netzwerkVerbindungService">Der NetzwerkVerbindungService.</param>
        public EtikettenDruckerBluetoothMacAdresseViewModel(INavigationService navigationService,
                                                            IKonfigurationenService konfigurationenService,
                                                            INetzwerkVerbindungService netzwerkVerbindungService) : base(netzwerkVerbindungService)
        {
            _navigationService = navigationService;
            _konfigurationenService = konfigurationenService;
        }
        #endregion

        #region Life-Cycle-Methoden

        /// <inheritdoc/>
        public override async Task NavigatedToAsync(Microsoft.Maui.Controls.NavigatedToEventArgs e)
        {
            // Assigning through the property also updates MacAdresseValidierungsfehler and the
            // CanExecute of SpeichernCommand for the loaded value. That value may be null.
            MacAdresse = await _konfigurationenService.GetEtikettenDruckerBluetoothMacAdresseAsync();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Die Funktion um die Benutzereinstellung zu speichern.
        /// </summary>
        /// <returns>Ein <see cref="Task"/> der den asynchronen Vorgang repräsentiert.</returns>
        [RelayCommand(CanExecute = nameof(CanExecuteSpeichern))]
        public async Task SpeichernAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // Die MacAdresse von den Trennzeichen bereinigen
                string? macAdresse = MacAdresse == null ? null : GetMacAdresseOhneSeperatoren(MacAdresse);
                await _konfigurationenService.SetEtikettenDruckerBluetoothMacAdresseAsync(macAdresse);
                // Going back happens only after the value was stored. If storing throws, the page
                // stays open.
                await _navigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// Die Funktion welche die <see cref="SpeichernAsync"/> Methode freigibt.
        /// </summary>
        /// <returns><see langword="true"/> wenn <see cref="SpeichernAsync"/> ausgeführt werden kann, andernfalls <see langword="false"/>.</returns>
        private bool CanExecuteSpeichern()
        {
            if (!CanExecute())
            {
                return false;
            }

            // MAC-Adresse ist ungültig
            if (!string.IsNullOrEmpty(MacAdresse) && !IstGueltigeMacAdresse(MacAdresse))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region private Methoden

        /// <summary>
        /// Die Funktion um die Gültigkeitsprüfung der MAC-Adresse.
        /// </summary>
        /// <param name="value">Der zu prüfende Wert.</param>
        /// <returns><see langword="true"/> wenn die MAC-Adresse gültig ist, andernfalls <see langword="false"/>.</returns>
        private bool IstGueltigeMacAdresse(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // MAC-Adresse muss 12 Zeichen haben.
            value = GetMacAdresseOhneSeperatoren(value);
            if (value.Length != 12)
            {
                return false;
            }

            // Zugelassene Zeichen 0123456789aAbBcCdDeEfF
            return value.All(char.IsAsciiHexDigit);
        }
        
        /// <summary>
        /// Die Funktion um Trennzeichen der MAC-Adresse zu entfernen.
        /// </summary>
        /// <param name="value">Der text mit MAC-Adresse.</param>
        /// <returns>Der text ohne Trennzeichen.</returns>
        private string GetMacAdresseOhneSeperatoren(string value)
        {
            // Only ':' and '-' are removed. Spaces or dots remain, so the length or hex check
            // fails.
            return value.Replace(":", string.Empty).Replace("-", string.Empty);
        }
        #endregion
    }
}
