using System;
using Utilities.Credentials;
using Utilities.Encryption;
using Utilities.Formatting;
using Utilities.Http;
using Utilities.Volumes;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("File size:      " + 1500000L.FormatAsExplorerFileSize());
            Console.WriteLine("Duration:       " + new TimeSpan(0, 1, 2, 3).ToFormattedString());
            Console.WriteLine("Version:        " + new Version(4, 8, 1).ToFriendlyString());

            string encrypted = EncryptionHelper.Encrypt("hello", "password", "salt");
            Console.WriteLine("Encrypted:      " + encrypted);
            Console.WriteLine("Decrypted:      " + EncryptionHelper.Decrypt(encrypted, "password", "salt"));

            Console.WriteLine("GET request:    " + HttpHelper.BuildGetRequest("http://example.org:8080/search", true, true, "q", "usb eject"));

            CredentialsHelper.SetCredentials("example", "user", "secret");
            CredentialsHelper.GetCredentials("example", out string userName, out string password);
            Console.WriteLine("Credentials:    " + userName + " / " + password);

            bool ejected = VolumeHelper.EjectDrive("Q:", "FAT32", out string errorMessage);
            Console.WriteLine("Eject Q:        " + ejected + " (" + errorMessage + ")");
        }
    }
}
