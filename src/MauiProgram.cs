/*
 * Builds the MAUI app: it wires the App type, toolkit, gesture and tab libraries and fonts onto
 * one builder, then fills the dependency-injection container with databases, services, pages, view
 * models, shell routes and popups. Singleton registrations give every consumer one shared instance
 * for the app's lifetime, while transient ones create a fresh instance on each resolve. All
 * registrations must happen before Build, which produces the MauiApp from the collected services.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Pages.Anmeldung;
using GALTEBEX.CheckInApp.Pages.ProbenDetail;
using GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular;
using GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;
using GALTEBEX.CheckInApp.Pages.Proben;
using GALTEBEX.CheckInApp.Services.Anmeldung;
using GALTEBEX.CheckInApp.Services.AuthToken;
using GALTEBEX.CheckInApp.Services.EtikettenDrucker;
using GALTEBEX.CheckInApp.Services.Hashing;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Proben;
using GALTEBEX.CheckInApp.Services.Rest;
using GALTEBEX.CheckInApp.Services.SichereLokaleDaten;
using GALTEBEX.CheckInApp.ViewModels.Anmeldung;
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;
using GALTEBEX.CheckInApp.ViewModels.Proben;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Markup;
using Microsoft.Extensions.Logging;
using Sharpnado.Tabs;
using GALTEBEX.CheckInApp.Services.Synchronisierung;
using GALTEBEX.CheckInApp.Pages.Dialog;
using GALTEBEX.CheckInApp.ViewModels.Dialog;
using GALTEBEX.CheckInApp.Services.Konfigurationen;
using MR.Gestures;
using GALTEBEX.CheckInApp.Services.PopUp;
using GALTEBEX.CheckInApp.Pages.Konfiguration;
using GALTEBEX.CheckInApp.ViewModels;
using GALTEBEX.CheckInApp.ViewModels.Konfiguration;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.ViewModels.AppShell;
using GALTEBEX.CheckInApp.Extensions;
using GALTEBEX.CheckInApp.Services.Bilder;
using GALTEBEX.CheckInApp.Services.Kamera;

namespace GALTEBEX.CheckInApp;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();

        // Each Use/Configure call extends the same builder and returns it, so the chain configures
        // the app before the services below are added.
        builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .UseMauiCommunityToolkitMarkup()
                .ConfigureMRGestures("<MR_GESTURES_LICENSE_KEY>")
                .UseSharpnadoTabs(loggerEnable: false)
                .UseCheckInApp()
                .ConfigureFonts(fonts =>
                {
                    // https://github.com/google/material-design-icons/tree/master/font
                    fonts.AddFont("MaterialIcons-Regular.ttf", "Icons");
                    // The second argument is the alias that XAML uses as FontFamily; the first
                    // must match a font file bundled with the app.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                })
            ;

		// Registers the shared platform Connectivity instance under IConnectivity, so services get
		// it by injection instead of calling the static accessor.
		builder.Services.AddSingleton(Connectivity.Current);


		//DATABASE
		builder.Services.AddSingleton<ProbenDatabase>();
		// Database wrappers are singletons, so every service that resolves one of them receives
		// the same instance.
		builder.Services.AddSingleton<TextvorlagenDatabase>();
		builder.Services.AddSingleton<BilderDatabase>();
		builder.Services.AddSingleton<VorlagenDatabase>();
		builder.Services.AddSingleton<EigenschaftBezeichnungenDatabase>();
        builder.Services.AddSingleton<OfflineAnmeldungDatabase>();
        builder.Services.AddSingleton<KonfigurationenDatabase>();

        //SERVICES INTERN (Navigation)
        builder.Services.AddSingleton<INavigationService, ProbenAppNavigationService>();
        builder.Services.AddSingleton<IEtikettenDrucker, EtikettenDrucker>();

		//VIEWS
		builder.Services.AddSingleton<ProbenTabs>();
        // Tab pages are singletons: they are created once and reused, so their bound state
        // survives switching between tabs.
        builder.Services.AddSingleton<Proben>();
        builder.Services.AddSingleton<GesendeteProbenListe>();
        builder.Services.AddSingleton<ProbenListe>();
		//VIEWMODELS
		builder.Services.AddSingleton<ProbenViewModel>();
        builder.Services.AddSingleton<NeueProbeViewModel>();
        // The detail page is transient, so each navigation to a sample builds a new page instead
        // of reusing the previous one.
        builder.Services.AddTransient<ProbenDetailView>();
		//ROUTING
		builder.Services.AddTransientWithShellRoute<ProbenDetailView, ProbenDetailViewModel>("ProbenDetailView");

		//VIEWS
		builder.Services.AddSingleton<ProbenDetailFormular>();
        // Transient, so each detail page gets its own image list instance.
        builder.Services.AddTransient<ProbenDetailBilderListe>();
		//ROUTING
		builder.Services.AddTransientWithShellRoute<ProbenDetailVorlagenView, ProbenDetailVorlagenViewModel>("ProbenDetailVorlagenView");
        // AddTransientWithShellRoute registers page and view model as transient and maps the route
        // name for Shell navigation; the string must match the name used in GoToAsync calls.
        builder.Services.AddTransientWithShellRoute<ProbenDetailVorlagenOCR, ProbenDetailVorlagenOCRViewModel>("ProbenDetailVorlagenOCR");
        builder.Services.AddTransientWithShellRoute<EtikettenDruckerBluetoothMacAdressePage, EtikettenDruckerBluetoothMacAdresseViewModel>("EtikettenDruckerBluetoothMacAdressePage");

        //VIEWS
        builder.Services.AddTransient<ProbenDetailVorlagenBilder>();
        // Transient so each OCR view starts without state left from an earlier one.
        builder.Services.AddTransient<ProbenDetailVorlagenOCR>();
		//VIEWMODELS
		builder.Services.AddTransient<ProbenDetailVorlagenOCRViewModel>();

        //VIEWS
        builder.Services.AddTransient<ProbenDetailVorlagenUebersicht>();


        //POPUPS
        builder.Services.AddTransientPopup<NeueProbePopup, NeueProbeViewModel>();
        // Registered as a plain transient view, without a view model pairing through PopupService.
        builder.Services.AddTransient<ProbeSendenPopup>();

        //VIEWS
        builder.Services.AddSingleton<AnmeldungPage>();
        //VIEWMODELS
        builder.Services.AddSingleton<AnmeldungViewModel>();
        //VIEWS
        builder.Services.AddSingleton<KonfigurationView>();
        //VIEWMODELS
        builder.Services.AddSingleton<KonfigurationViewModel>();
        //VIEWS
        builder.Services.AddSingleton<KonfigurationKennwortView>();
        //VIEWMODELS
        builder.Services.AddSingleton<KonfigurationKennwortViewModel>();

        //VIEWS
        builder.Services.AddSingleton<AppShell>();
        //VIEWMODELS
        builder.Services.AddSingleton<AppShellViewModel>();

        //POPUPS
        builder.Services.AddSingleton<PopupService>();

        //SERVICES
        builder.Services.AddSingleton<IRestService, RestService>();
		// Each interface maps to one shared implementation; consumers depend on the interface, so
		// swapping an implementation only needs a change here.
		builder.Services.AddSingleton<IProbenService, ProbenService>();
        builder.Services.AddSingleton<IAnmeldungService, AnmeldungService>();
        builder.Services.AddSingleton<IHashingService, HashingService>();
        builder.Services.AddSingleton<IAuthTokenService, AuthTokenService>();
        builder.Services.AddSingleton<INetzwerkVerbindungService, NetzwerkVerbindungService>();
		builder.Services.AddSingleton<ISichereLokaleDatenService, SichereLokaleDatenService>();
		builder.Services.AddSingleton<IKonfigurationenService, KonfigurationenService>();
		builder.Services.AddSingleton<ISynchronisierungService, SynchronisierungService>();
		builder.Services.AddSingleton<IBilderService, BilderService>();
		builder.Services.AddSingleton<IKameraService, KameraService>();

        // Pairs the dialog popup with its view model through the project's AddTransientPopup
        // extension, which forwards the pair to PopupService.
        builder.Services.AddTransientPopup<DialogPopup, DialogViewModel>();

        // Build produces the MauiApp from everything registered above.
        return builder.Build();
	}
}
