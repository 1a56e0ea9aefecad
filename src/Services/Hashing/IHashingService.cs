/*
 * Password hashing contract: produce a hash, and verify a hash against the original.
 */
namespace GALTEBEX.CheckInApp.Services.Hashing;

public interface IHashingService
{
	string ErhaltePasswortHash(string passwort);
	bool VerifiziereHash(string hash, string original);
}
