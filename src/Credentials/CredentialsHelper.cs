/*
 * Wraps Windows Credential Manager reads, writes and deletes, each keyed by a target name. Each
 * method catches any exception from the manager, logs its message through the shared class logger
 * and reports failure as null or false rather than throwing. The readers return null or false both
 * when nothing is stored under the name and when the read fails, so a caller cannot tell the two
 * apart.
 */
using log4net;
using Meziantou.Framework.Win32;
using System;
using System.Reflection;

namespace Utilities.Credentials
{
    /// <summary>
    /// Represents the credential helper object that store credentials in the Windows Credential Manager (wincred)
    /// https://github.com/meziantou/Meziantou.Framework/tree/master/src/Meziantou.Framework.Win32.CredentialManager
    /// </summary>
    public static class CredentialsHelper
    {        
        /// <summary>
        /// Returns the user name, password and comment in that order as one tuple, or null when the
        /// read gives no credential or throws.
        /// </summary>
        public static Tuple<string, string, string> GetCredentialsWithComment(string name)
        {
            Credential cred;
            try
            {
                cred = CredentialManager.ReadCredential(name);

                if (cred == null)
                {
                    return null;
                }

                return new Tuple<string, string, string>(cred.UserName, cred.Password, cred.Comment);
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception occured in GetCredentialsWithComment. Message: {ex.Message}");
            }
            
            return null;
        }

        public static bool GetCredentials(string name, out string userName, out string password)
        {
            // The outs are cleared first, so both are null on every false return, including a
            // thrown read.
            userName = null;
            password = null;

            Credential cred;
            try
            {
                cred = CredentialManager.ReadCredential(name);

                if (cred == null)
                {
                    return false;
                }

                userName = cred.UserName;
                password = cred.Password;
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception occured in GetCredentials. Message: {ex.Message}");
                return false;
            }

            return true;
        }

        public static bool SetCredentials(string name, string userName, string password, bool sessionPersistent = false)
        {           
            try
            {
                // The default sessionPersistent of false stores the credential with LocalMachine
                // persistence, and true stores it with Session persistence.
                CredentialManager.WriteCredential(name, userName, password, sessionPersistent ? CredentialPersistence.Session : CredentialPersistence.LocalMachine);
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception occured in SetCredentials. Message: {ex.Message}");
                return false;
            }

            return true;
        }

        public static bool RemoveCredentials(string name)
        {
            try
            {
                // Any exception from the delete is logged and turned into a false result.
                CredentialManager.DeleteCredential(name);
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception occured in RemoveCredentials. Message: {ex.Message}");
                return false;
            }

            return true;
        }

        #region Private fields

        /// <summary>
        /// One logger, named after the declaring CredentialsHelper type, is shared by all four
        /// methods.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
