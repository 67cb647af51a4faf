using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using AlneNo;
using Brivevia.Forms;

namespace Brivevia
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// The program's main window. It lists the servers that serverInfo loaded, in their order,
        /// or the last connection error when there are none, and opens the terms and the privacy
        /// notice.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            List<serverInfo>? servers = serverInfo._serverinfo;
            if (servers is { Count: > 0 })
            {
                serverList.DisplayMember = nameof(serverInfo.IPAddress_Country);
                serverList.DataSource = servers;
            }
            else
            {
                serverList.Items.Add(serverInfo.LastInitializationErrorMessage ?? string.Empty);
            }
        }

        /// <summary>
        /// Reverses the encryption of a connection string in the config: Base64 of AES-256-CBC
        /// (PKCS7) over the UTF-8 text, with this user's key and IV from KeyManager.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            using var aes = Aes.Create();
            aes.Key = KeyManager.GetDecryptedKey();
            aes.IV = KeyManager.GetDecryptedIV();
            using var decryptor = aes.CreateDecryptor();
            byte[] cipher = Convert.FromBase64String(cipherText);
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }

        private void Terms_btn_Click(object sender, EventArgs e)
        {
            using var terms = new TermsAndConditions();
            terms.ShowDialog(this);
        }

        private void Privacy_btn_Click(object sender, EventArgs e)
        {
            using var privacy = new PrivacyNotes();
            privacy.ShowDialog(this);
        }
    }
}
