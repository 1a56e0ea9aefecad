using System.Security.Cryptography;
using System.Text;

namespace GALTEBEX.CheckInApp.Services.Hashing
{
    /// <summary>
    /// Creates an SHA256 hash from a string and verifies
    /// that a string corresponds to a passed in SHA256 hash string.
    /// </summary>
    public class HashingService : IHashingService
    {
        /// <summary>
        /// Creates and verifies the hash value of a password.
        /// </summary>
        public string ErhaltePasswortHash(string passwort)
        {
            string source = passwort;
            using (SHA256 sha256Hash = SHA256.Create())
            {
                string hash = GetHash(sha256Hash, source);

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
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Verify a hash against a string.
        /// </summary>
        private static bool VerifyHash(HashAlgorithm hashAlgorithm, string input, string hash)
        {
            // Hash the input.
            var hashOfInput = GetHash(hashAlgorithm, input);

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
