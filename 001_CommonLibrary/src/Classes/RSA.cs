using System;

namespace CommonLibrary.Classes
{
    /// <summary>
    /// The licence: a stored licence counts only when its signature verifies against PublicKey.
    /// </summary>
    public static class RSA
    {
        public static event EventHandler RegistrationStatusChange;

        public static string PublicKey { get; set; }

        public static bool isRegistered
        {
            get { throw new NotImplementedException(); }
        }
    }
}
