// Stand-in for CommunityToolkit.Maui (not served on NuGet here): the builder and service
// registration members the app calls.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}

public static class ServiceCollectionExtensions
{
    /// <summary>Registers the page and its view model and the page's Shell route.</summary>
    public static IServiceCollection AddTransientWithShellRoute<TPage, TViewModel>(this IServiceCollection services, string route)
        where TPage : NavigableElement
        where TViewModel : class
    {
        services.AddTransient<TPage>();
        services.AddTransient<TViewModel>();
        Routing.RegisterRoute(route, typeof(TPage));
        return services;
    }
}
