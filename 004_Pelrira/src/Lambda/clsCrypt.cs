using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Trads.Lambda
{
    /// <summary>
    /// Encryption of the values the client stores or sends (machine key in the licence file, user ID,
    /// password, function ID): AES with a key derived from the framework's key text, a fresh IV in
    /// front of each cipher text, Base64 text out.
    /// </summary>
    internal static class clsCrypt
    {
        private const string myKeyText_ = "Trads.Lambda.clsCrypt";

        /// <summary>The key text that xEncrypt takes and that xDecrypt uses.</summary>
        internal static string xGetPublicKey()
        {
            return myKeyText_;
        }

        internal static string xEncrypt(string PlainText, string Key)
        {
            using (Aes aes = _CreateAes(Key))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(PlainText ?? "");
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] all = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(all);
                }
            }
        }

        /// <summary>
        /// Decrypts text written by xEncrypt. Empty, malformed or foreign input gives "".
        /// </summary>
        internal static string xDecrypt(string CipherText)
        {
            try
            {
                if (string.IsNullOrEmpty(CipherText)) return "";
                byte[] all = Convert.FromBase64String(CipherText);
                using (Aes aes = _CreateAes(xGetPublicKey()))
                {
                    int ivLength = aes.BlockSize / 8;
                    if (all.Length <= ivLength) return "";
                    byte[] iv = new byte[ivLength];
                    Buffer.BlockCopy(all, 0, iv, 0, ivLength);
                    aes.IV = iv;
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                    {
                        byte[] plain = dec.TransformFinalBlock(all, ivLength, all.Length - ivLength);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch
            {
                return "";
            }
        }

        private static Aes _CreateAes(string Key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(Key ?? ""));
            }
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
