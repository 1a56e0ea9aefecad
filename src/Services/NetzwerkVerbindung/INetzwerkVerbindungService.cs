/*
 * Connectivity contract: an IstOnline state plus an IstOnlineGeaendert event.
 */
namespace GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;

public interface INetzwerkVerbindungService
{
	event EventHandler IstOnlineGeaendert;
	bool IstOnline { get; }
}
