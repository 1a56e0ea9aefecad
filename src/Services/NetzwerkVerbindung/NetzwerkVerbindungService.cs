/*
 * Tracks whether the device has full internet access and raises IstOnlineGeaendert when that state
 * changes. The constructor reads the initial value straight into the field, so no event fires for
 * it. Later platform connectivity changes go through the private IstOnline setter, which raises
 * the event only when the value actually changes.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using System;

namespace GALTEBEX.CheckInApp.Services.NetzwerkVerbindung
{
    public class NetzwerkVerbindungService : INetzwerkVerbindungService
    {
        private readonly IConnectivity _connectivity;
        public event EventHandler? IstOnlineGeaendert;
        private bool _istOnline;
        public bool IstOnline
        {
            get { return _istOnline; }
            private set 
            {
                if (_istOnline != value)
                {
                    _istOnline = value;
                    OnNetzwerkKonnektivitaetGeaendert(EventArgs.Empty);
                } 
            }
        }

        public NetzwerkVerbindungService(IConnectivity connectivity)
        {
            _connectivity = connectivity;
            _istOnline = IstOnlineInternal(_connectivity.NetworkAccess);
            _connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        protected virtual void OnNetzwerkKonnektivitaetGeaendert(EventArgs e)
        {
            IstOnlineGeaendert?.Invoke(this, e);
        }

        private void Connectivity_ConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
        {
            IstOnline = IstOnlineInternal(e.NetworkAccess);
        }

        /// <summary>
        /// Only NetworkAccess.Internet counts as online; constrained, local, none and unknown
        /// access all give false.
        /// </summary>
        private bool IstOnlineInternal(NetworkAccess networkAccess)
        {
            return   networkAccess != NetworkAccess.ConstrainedInternet
                  && networkAccess == NetworkAccess.Internet;

        }
    }
}
