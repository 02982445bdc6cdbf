using System.Text;

namespace DorteTia.Mobile.Crypto
{
    public class SHA1
    {
        /// <summary>
        /// The lowercase hex SHA-1 of the text's UTF-8 bytes.
        /// </summary>
        public string CalculateHash(string text)
        {
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text));
                var hex = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    // "x2" keeps leading zeros, so the result is always 40 characters.
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
