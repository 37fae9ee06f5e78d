using System;
using System.Security.Cryptography;
using System.Text;

namespace BelmeMex.Repositories
{
    /// <summary>
    /// Encrypts the sign-in request for the portal gateway: AES-CBC with PKCS7 padding under the
    /// gateway's fixed key and IV, as Base64.
    /// </summary>
    public class AES
    {
        internal static readonly byte[] Key = Encoding.UTF8.GetBytes("BelmeMexGatewayKey-32-bytes-long");
        internal static readonly byte[] IV = Encoding.UTF8.GetBytes("BelmeMex-IV-16by");

        public string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
