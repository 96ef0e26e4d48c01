using System.Collections.Generic;

namespace App.Inventory
{
    /// <summary>
    /// The entries that the store lists, as Json.NET reads them from the store's reply.
    /// </summary>
    public class AdmixtureStoreRoot
    {
        public List<Sample> Entries { get; set; }
    }

    /// <summary>
    /// The service settings; LicenseCheckUrl is where CheckLicense posts.
    /// </summary>
    public class AdmixtureServiceSetting
    {
        public string LicenseCheckUrl { get; set; }
    }

    /// <summary>
    /// The version the app-version service reports, as JavaScriptSerializer fills it.
    /// </summary>
    public class AppVersion
    {
        public string Version { get; set; }
    }
}
