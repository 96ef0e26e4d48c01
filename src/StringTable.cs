using System.Configuration;

namespace App.Strings
{
    /// <summary>
    /// The library's strings, one method for each number its callers use. The five server
    /// addresses are read from the appSettings of the application's configuration file.
    /// </summary>
    internal static class StringTable
    {
        // Parameter names and messages of the argument checks.
        internal static string GetString0() => "source";
        internal static string GetString325() => "The source stream cannot be read.";
        internal static string GetString326() => "destination";
        internal static string GetString327() => "The destination stream cannot be written.";
        internal static string GetString328() => "bufferSize";

        // Composition label: share, name and separator, e.g. "33.33% A, ".
        internal static string GetString1() => "{0:0.##}% {1}{2}";
        internal static string GetString2() => ", ";

        // Cell separator of the ListView export.
        internal static string GetString22() => "\t";

        // Line separator of the lines service and the Base64 ending its payload is sent without.
        internal static string GetString27() => "\n";
        internal static string GetString329() => "==";

        // Column header Tag words that mark date and number columns.
        internal static string GetString283() => "date";
        internal static string GetString284() => "number";

        // Server addresses, from appSettings.
        internal static string GetString285() => ConfigurationManager.AppSettings["PrimaryStoreUrl"];
        internal static string GetString286() => ConfigurationManager.AppSettings["BackupStoreUrl"];
        internal static string GetString287() => ConfigurationManager.AppSettings["AppVersionUrl"];
        internal static string GetString288() => ConfigurationManager.AppSettings["LinesUrl"];
        internal static string GetString330() => ConfigurationManager.AppSettings["ServiceSettingUrl"];

        // Licence request: JSON member names, the JObject member that gives its text, the content
        // type, the character stripped from the reply, the two reply words and the messages.
        internal static string GetString289() => "client";
        internal static string GetString271() => "user";
        internal static string GetString290() => "password";
        internal static string GetString292() => "ToString";
        internal static string GetString293() => "application/json";
        internal static string GetString294() => "\"";
        internal static string GetString295() => "valid";
        internal static string GetString296() => "invalid";
        internal static string GetString291() => "The service settings could not be read.";
        internal static string GetString297() => "The licence server gave an unknown reply.";

        // Request headers of CreateHttpClient.
        internal static string GetString298() => "keep-alive";
        internal static string GetString299() => "application/json";
        internal static string GetString309() => "text/plain";
        internal static string GetString300() => "text/html";
        internal static string GetString301() => "application/xhtml+xml";
        internal static string GetString302() => "application/xml";
        internal static string GetString303() => "*/*";
        internal static string GetString306() => "en-US";
        internal static string GetString307() => "en";
        internal static string GetString308() => "*";
    }
}
