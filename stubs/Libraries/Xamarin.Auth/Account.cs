// Stand-in for Xamarin.Auth.Account (a saved sign-in and its properties).
using System.Collections.Generic;

namespace Xamarin.Auth
{
    /// <summary>
    /// A saved sign-in.
    /// </summary>
    public class Account
    {
        /// <summary>The user name.</summary>
        public string Username { get; set; }

        /// <summary>The values saved with the account.</summary>
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
