using System;

namespace CommonLibrary.Helpers
{
    /// <summary>
    /// Addresses of the vendor's web site and service. The base address is read from the
    /// environment variable DATARECOVERY_SITE, else the vendor's own address.
    /// </summary>
    public static class UrlHelper
    {
        public enum UrlType
        {
            DataRecovery,
            Buy,
            Activation
        }

        public static string GetUrl(UrlType type)
        {
            var site = Environment.GetEnvironmentVariable("DATARECOVERY_SITE");
            if (String.IsNullOrEmpty(site))
            {
                site = "http://www.vendor-site.example";
            }
            site = site.TrimEnd('/');
            switch (type)
            {
                case UrlType.Buy:
                    return site + "/buy";
                case UrlType.Activation:
                    return site + "/system/Activate";
                default:
                    return site;
            }
        }
    }
}
