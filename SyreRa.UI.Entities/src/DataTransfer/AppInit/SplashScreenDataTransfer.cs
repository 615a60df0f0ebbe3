using System.Collections.Generic;

namespace SyreRa.UI.Entities.DataTransfer.AppInit
{
    /// <summary>
    /// Data transfer object used to navigate on HomePage.
    /// </summary>
    public class SplashScreenDataTransfer
    {
        /// <summary>
        /// Gets/sets a dictionary of objects containing optional parameters. For instance, isValidClientVersion etc.
        /// </summary>
        public Dictionary<string, object> Options{ set; get; }

        /// <summary>
        /// used to verify whether user is navigate from refresh button or not.
        /// </summary>
        public bool IsFromRefresh { set; get; }
    }
}
