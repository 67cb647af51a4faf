/*
 * Keeps a 32-byte key and a 16-byte IV per user in two files under the application data folder,
 * each stored as Base64 text encrypted with Windows DPAPI. InitializeKeys creates the files; both
 * getters decode them back to raw bytes.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace AlneNo
{
    public class KeyManager
    {
        private static readonly string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Braritia");
        private static readonly string KeyPath = Path.Combine(AppDataPath, "key.bin");
        private static readonly string IVPath = Path.Combine(AppDataPath, "iv.bin");
        
        public static void InitializeKeys()
        {
            Directory.CreateDirectory(AppDataPath);
            
            // If either file is missing, both are regenerated, so the key and IV always come from
            // the same run.
            if (!File.Exists(KeyPath) || !File.Exists(IVPath))
            {
                var key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                var iv = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
                
                // CurrentUser scope means only the same Windows user account can unprotect these
                // bytes.
                byte[] keyBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(key), null, DataProtectionScope.CurrentUser);
                byte[] ivBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(iv), null, DataProtectionScope.CurrentUser);
                
                File.WriteAllBytes(KeyPath, keyBytes);
                File.WriteAllBytes(IVPath, ivBytes);
            }
        }
        
        public static byte[] GetDecryptedKey()
        {
            byte[] keyBytes = ProtectedData.Unprotect(File.ReadAllBytes(KeyPath), null, DataProtectionScope.CurrentUser);
            // Unprotected bytes are UTF-8 Base64 text, which decodes back to the 32 key bytes.
            return Convert.FromBase64String(Encoding.UTF8.GetString(keyBytes));
        }

        public static byte[] GetDecryptedIV()
        {
            // Same steps as the key, giving 16 bytes; reading fails if InitializeKeys never
            // created the file.
            byte[] ivBytes = ProtectedData.Unprotect(File.ReadAllBytes(IVPath), null, DataProtectionScope.CurrentUser);
            return Convert.FromBase64String(Encoding.UTF8.GetString(ivBytes));
        }
    }
}
