/*
 * Single-method camera contract whose photo capture returns a string.
 */
namespace GALTEBEX.CheckInApp.Services.Kamera;

public interface IKameraService
{
	Task<string> FotoAufnehmenAsync();
}
