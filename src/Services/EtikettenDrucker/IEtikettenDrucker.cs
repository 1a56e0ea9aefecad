/*
 * Label printer contract: connection state, connecting, and printing a sample-number barcode.
 */
namespace GALTEBEX.CheckInApp.Services.EtikettenDrucker;

public interface IEtikettenDrucker
{
	bool Verbunden { get; }

	Task VerbindenAsync();
	Task ProbennummerBarcodeEtikettDruckenAsync(int probennummer);
}
