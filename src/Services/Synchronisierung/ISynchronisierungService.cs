/*
 * Synchronisation contract; the last-sync timestamp is a nullable DateTime.
 */
namespace GALTEBEX.CheckInApp.Services.Synchronisierung;

public interface ISynchronisierungService
{
	Task SynchronisierenAsync();

	Task<DateTime?> GetLetzteSynchronisierungAsync();
}
