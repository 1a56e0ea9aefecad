/*
 * Provides shared view-model plumbing: an IsBusy flag, an IstOnline flag mirrored from the network
 * connection service, overridable navigation commands, and helpers that run work under the busy
 * flag or open a URL in the external browser. A change to either flag calls
 * ChangeCanExecuteCommands, which subclasses can override to refresh command availability.
 */
using System.Diagnostics.CodeAnalysis;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Proben;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace GALTEBEX.CheckInApp.ViewModels;

public abstract partial class ViewModelBase : ObservableObject
{
    public INetzwerkVerbindungService NetzwerkVerbindungService { get; }

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private bool _istOnline;

    protected ViewModelBase(INetzwerkVerbindungService netzwerkVerbindungService)
    {
        // IstOnline is copied once here and then refreshed on each IstOnlineGeaendert event,
        // reading the service's current value rather than anything in the event arguments.
        NetzwerkVerbindungService = netzwerkVerbindungService;

        // Initial setzen
        IstOnline = NetzwerkVerbindungService.IstOnline;

        // Events
        NetzwerkVerbindungService.IstOnlineGeaendert += (sender, e) =>
        {
            IstOnline = NetzwerkVerbindungService.IstOnline;
        };
    }

    #region Commands

    /// <summary>
    /// These navigation hooks do nothing here; subclasses override the ones they need.
    /// </summary>
    [RelayCommand]
    public virtual async Task NavigatingFromAsync(NavigatingFromEventArgs e)
    {
        await Task.CompletedTask;
    }

    [RelayCommand]
    public virtual async Task NavigatedFromAsync(NavigatedFromEventArgs e)
    {
        await Task.CompletedTask;
    }

    [RelayCommand]
    public virtual async Task NavigatedToAsync(NavigatedToEventArgs e)
    {
        await Task.CompletedTask;
    }

    #endregion

    #region geteilte Methoden

    protected async Task AusfuehrenMitBusyFlagAsync(Func<Task> action)
    {
        // Only the call that switched IsBusy on switches it off, so a nested call such as
        // ZurSeiteAsync inside another busy action leaves the outer flag set; the finally block
        // resets it even when the action throws.
        bool isBusyZurruecksetzen = false;

        try
        {
            if(!IsBusy)
            {
                IsBusy = true;
                isBusyZurruecksetzen = true;
            }

            await action();
        }
        finally
        {
            if(isBusyZurruecksetzen)
            {
                IsBusy = false;
            }
        }
    }

    protected bool CanExecute()
    {
        return !IsBusy;
    }

    protected bool CanExecuteIstOnlineNotwendig()
    {
        // Requires a connection as well as not being busy.
        if(!IstOnline) return false;

        return CanExecute();
    }

    protected virtual void ChangeCanExecuteCommands(CanExecuteChangedArgs args)
    {
        // on changed methods
    }

    protected async Task ZurSeiteAsync(string url)
    {
        await AusfuehrenMitBusyFlagAsync(async () =>
        {
            try
            {
                await Browser.Default.OpenAsync(url, BrowserLaunchMode.External);
            }
            catch
            {
                // Any failure to open the URL is reduced to this toast.
                await Toast.Make("Es gab ein Problem.").Show();
            }
        });
    }

    #endregion

    #region on changes generated events

    /// <summary>
    /// Called by the generated IsBusy setter after the value changes.
    /// </summary>
    partial void OnIsBusyChanged(bool value)
    {
        ChangeCanExecuteCommands(nameof(IsBusy));
    }

    partial void OnIstOnlineChanged(bool value)
    {
        ChangeCanExecuteCommands(nameof(IstOnline));
    }

    #endregion
}
