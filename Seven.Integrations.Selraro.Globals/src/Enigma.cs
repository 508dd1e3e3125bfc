/*
 * Encrypts text with AES under a key that is the SHA-256 hash of the EnigmaKey app setting, and
 * decrypts it back. Encriptar produces a random IV followed by the ciphertext, encoded with
 * UrlTokenEncode, and Desencriptar expects exactly that layout and the same setting.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Seven.Integrations.Selraro.Globals
{
    /// <summary>
    /// Encrypts the session cookies' values (AES, key from the EnigmaKey setting) as URL-safe text.
    /// </summary>
    public class Enigma
    {
        private static byte[] Clave()
        {
            // The 32-byte hash gives an AES-256 key. It is recomputed on every call, and a missing
            // setting makes GetBytes throw.
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["EnigmaKey"]));
            }
        }

        public static string Encriptar(string Texto)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Clave();
                // A new IV per call means the same text encrypts differently each time.
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    // The IV is stored in clear at the front so Desencriptar can read it back.
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        // A null text is encrypted as an empty one.
                        byte[] datos = Encoding.UTF8.GetBytes(Texto ?? "");
                        cs.Write(datos, 0, datos.Length);
                    }
                    // ToArray runs after the CryptoStream has been disposed, which writes the
                    // final padded block. Read earlier, the output would lack that block.
                    return HttpServerUtility.UrlTokenEncode(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws when the text was not made by Encriptar with the same key.
        /// </summary>
        public static string Desencriptar(string Texto)
        {
            byte[] datos = HttpServerUtility.UrlTokenDecode(Texto);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Clave();
                // BlockSize is 128 bits, so the first 16 bytes are taken as the IV. Shorter input
                // makes Array.Copy throw.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(datos, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform t = aes.CreateDecryptor())
                {
                    // Decrypts only the bytes after the IV.
                    return Encoding.UTF8.GetString(t.TransformFinalBlock(datos, iv.Length, datos.Length - iv.Length));
                }
            }
        }
    }
}
