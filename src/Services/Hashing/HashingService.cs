using System.Security.Cryptography;
using System.Text;

namespace GALTEBEX.CheckInApp.Services.Hashing
{
    /// <summary>
    /// Creates a salted PBKDF2 (SHA256) hash from a string and verifies
    /// that a string corresponds to a passed in hash string.
    /// </summary>
    public class HashingService : IHashingService
    {
        /// <summary>
        /// 16 random bytes, stored as 32 hex characters in front of the ':'.
        /// </summary>
        private const int SalzLaenge = 16;
        /// <summary>
        /// The iteration count is not stored with the hash. Changing it makes every stored salted
        /// hash fail verification.
        /// </summary>
        private const int Iterationen = 600000;

        /// <summary>
        /// Creates and verifies the hash value of a password.
        /// </summary>
        public string ErhaltePasswortHash(string passwort)
        {
            string source = passwort;
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // Produces "salt:key" in uppercase hex: 32 + 1 + 64 = 97 characters, because the
                // derived key is 32 bytes.
                string hash = GetHash(source, RandomNumberGenerator.GetBytes(SalzLaenge));

                // This check runs PBKDF2 a second time and only writes to the console. The hash is
                // returned either way.
                Console.WriteLine("Verifying the hash...");

                if (VerifyHash(sha256Hash, source, hash))
                {
                    Console.WriteLine("The hashes are the same.");
                }
                else
                {
                    Console.WriteLine("The hashes are not same.");
                }

                return hash;
            }
        }


        /// <summary>
        /// Verifies a string against a hash value.
        /// </summary>
        public bool VerifiziereHash(string hash, string original)
        {
            // Parameter order is stored hash first, then the plain text.
            string source = original;
            using (SHA256 sha256Hash = SHA256.Create())
            {
                return VerifyHash(sha256Hash, source, hash);
            }  
        }

        /// <summary>
        /// Compute the hash of a string as a hexadecimal string.
        /// </summary>
        private static string GetHash(HashAlgorithm hashAlgorithm, string input)
        {
            // Compute the hash of the given string
            byte[] data = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" yields lowercase hex, while Convert.ToHexString yields uppercase. The
                // case-insensitive comparison below accepts both.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Compute the salted PBKDF2 hash of a string as "salt:hash" in hexadecimal.
        /// </summary>
        private static string GetHash(string input, byte[] salz)
        {
            return Convert.ToHexString(salz) + ":" + Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(input, salz, Iterationen, HashAlgorithmName.SHA256, 32));
        }

        /// <summary>
        /// Verify a hash against a string.
        /// </summary>
        private static bool VerifyHash(HashAlgorithm hashAlgorithm, string input, string hash)
        {
            // Hash the input with the stored salt; a hash without one was stored unsalted by an
            // earlier version.
            var teile = hash.Split(':');
            // A value with exactly one ':' is treated as salted PBKDF2; anything else as plain
            // SHA-256 hex (64 characters). A salt part that is not valid hex throws
            // FormatException.
            var hashOfInput = teile.Length == 2 ? GetHash(input, Convert.FromHexString(teile[0])) : GetHash(hashAlgorithm, input);

            // Create a StringComparer an compare the hashes.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            if (comparer.Compare(hashOfInput, hash) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
