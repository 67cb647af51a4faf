/*
 * Checks that KeyManager's key and IV files under the roaming app data folder survive repeated
 * initialisation, and that MainWindow.Decrypt reverses what ConnectionStringWriter.Encrypt
 * produces with the same files.
 */
using AlneNo;
using InstallerStub;
using Xunit;

namespace Brivevia.Tests;

public class KeyManagerTests
{
    private static readonly string Folder =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Braritia");

    [Fact]
    public void Key_and_IV_stay_the_same_and_are_both_made_anew_when_one_file_is_missing()
    {
        string keyFile = Path.Combine(Folder, "key.bin"), ivFile = Path.Combine(Folder, "iv.bin");
        // Run first so both files exist before they are read and saved for restoring.
        KeyManager.InitializeKeys();
        byte[] savedKey = File.ReadAllBytes(keyFile), savedIv = File.ReadAllBytes(ivFile);
        try
        {
            byte[] key = KeyManager.GetDecryptedKey(), iv = KeyManager.GetDecryptedIV();
            Assert.Equal(32, key.Length);
            Assert.Equal(16, iv.Length);

            KeyManager.InitializeKeys();
            Assert.Equal(key, KeyManager.GetDecryptedKey());
            Assert.Equal(iv, KeyManager.GetDecryptedIV());

            // Deleting only the IV file makes InitializeKeys make both anew, so the key changes
            // too.
            File.Delete(ivFile);
            KeyManager.InitializeKeys();
            Assert.NotEqual(key, KeyManager.GetDecryptedKey());
            Assert.NotEqual(iv, KeyManager.GetDecryptedIV());
        }
        finally
        {
            // This user's own key and IV: what was encrypted under them must still decrypt.
            File.WriteAllBytes(keyFile, savedKey);
            File.WriteAllBytes(ivFile, savedIv);
        }
    }

    [Fact]
    public void Decrypt_reverses_a_connection_string_encrypted_with_this_users_key()
    {
        // The non-ASCII characters make the round trip cover text encoding as well as the cipher.
        const string plain = "Server=127.0.0.1;Port=3307;Database=brivevia;Uid=brivevia;Pwd=pässwörd";
        KeyManager.InitializeKeys();
        string cipher = ConnectionStringWriter.Encrypt(plain);

        Assert.Equal(plain, MainWindow.Decrypt(cipher));
    }
}
