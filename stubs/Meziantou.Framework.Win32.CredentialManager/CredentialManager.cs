// STAND-IN: not the real Meziantou.Framework.Win32.CredentialManager. The served package targets
// only net10.0 and net11.0, and the Windows Credential Manager does not exist off Windows. This
// keeps credentials by name in memory for the life of the process, with only the members that
// Utilities.Credentials.CredentialsHelper calls.
using System.Collections.Concurrent;
using System.ComponentModel;

namespace Meziantou.Framework.Win32
{
    public enum CredentialPersistence
    {
        Session,
        LocalMachine
    }

    public sealed class Credential
    {
        internal Credential(string userName, string password, string comment)
        {
            UserName = userName;
            Password = password;
            Comment = comment;
        }

        public string UserName { get; }
        public string Password { get; }
        public string Comment { get; }
    }

    public static class CredentialManager
    {
        private const int ErrorNotFound = 1168;

        // Credential target names are not case-sensitive in the Windows store.
        private static readonly ConcurrentDictionary<string, Credential> s_Credentials = new ConcurrentDictionary<string, Credential>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>Returns null when nothing is stored under applicationName.</summary>
        public static Credential ReadCredential(string applicationName)
        {
            Credential credential;
            return s_Credentials.TryGetValue(applicationName, out credential) ? credential : null;
        }

        /// <summary>Stores or replaces the credential; in memory both persistences last as long as the process.</summary>
        public static void WriteCredential(string applicationName, string userName, string secret, CredentialPersistence persistence)
        {
            s_Credentials[applicationName] = new Credential(userName, secret, null);
        }

        /// <summary>Throws, as the Windows store does, when nothing is stored under applicationName.</summary>
        public static void DeleteCredential(string applicationName)
        {
            Credential removed;
            if (!s_Credentials.TryRemove(applicationName, out removed))
            {
                throw new Win32Exception(ErrorNotFound, $"No credential is stored under '{applicationName}'.");
            }
        }
    }
}
