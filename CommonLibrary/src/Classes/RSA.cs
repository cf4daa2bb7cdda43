using System;
using System.Security.Cryptography;
using System.Text;
using CommonLibrary.BaseClasses;
using LogLibrary;

namespace CommonLibrary.Classes
{
    public class LicenceSettings : BaseSettings<LicenceSettings>
    {
        public string Licence { get; set; }
    }

    /// <summary>
    /// The licence: its first line is the licensed data, its second the base64 RSA (SHA-1)
    /// signature of that line. A licence counts only when the signature verifies against
    /// PublicKey, which the program hands in.
    /// </summary>
    public static class RSA
    {
        public static event EventHandler RegistrationStatusChange;

        public static string PublicKey { get; set; }

        public static bool isRegistered
        {
            get { return Verify(LicenceSettings.GetSettings().Licence); }
        }

        /// <summary>
        /// Stores the licence and raises RegistrationStatusChange, only when it verifies.
        /// </summary>
        public static bool Register(string licence)
        {
            if (!Verify(licence))
            {
                return false;
            }
            LicenceSettings.GetSettings().Licence = licence;
            LicenceSettings.GetSettings().Save();
            if (RegistrationStatusChange != null)
            {
                RegistrationStatusChange(null, EventArgs.Empty);
            }
            return true;
        }

        private static bool Verify(string licence)
        {
            if (String.IsNullOrEmpty(licence) || String.IsNullOrEmpty(PublicKey))
            {
                return false;
            }
            var lines = licence.Replace("\r", "").Split('\n');
            if (lines.Length < 2)
            {
                return false;
            }
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKey);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(lines[0]), "SHA1", Convert.FromBase64String(lines[1].Trim()));
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc);
                return false;
            }
        }
    }
}
