// Stand-in for the installer's step that writes the program's connection strings. The installer
// itself is not in this repo. Like it, this makes this user's key and IV (KeyManager), encrypts
// each plain connection string the way MainWindow.Decrypt reverses, and writes both entries into
// the program's config file.
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using AlneNo;

namespace InstallerStub;

public static class ConnectionStringWriter
{
    // Usage: InstallerStub.exe <Brivevia.exe.config> <main connection string> <kid connection string>
    public static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: InstallerStub.exe CONFIG_FILE MAIN_CONNECTION_STRING KID_CONNECTION_STRING");
            return 2;
        }

        Write(args[0], args[1], args[2]);
        return 0;
    }

    public static void Write(string configFile, string main, string kid)
    {
        KeyManager.InitializeKeys();
        var plain = new Dictionary<string, string>
        {
            ["db_connection_strings"] = main,
            ["db_connection_strings_kid"] = kid
        };

        XDocument config = XDocument.Load(configFile);
        foreach (XElement add in config.Root!.Element("connectionStrings")!.Elements("add"))
            add.SetAttributeValue("connectionString", Encrypt(plain[(string)add.Attribute("name")!]));
        config.Save(configFile);
    }

    public static string Encrypt(string text)
    {
        using var aes = Aes.Create();
        aes.Key = KeyManager.GetDecryptedKey();
        aes.IV = KeyManager.GetDecryptedIV();
        using var encryptor = aes.CreateEncryptor();
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
    }
}
