#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Net.Http;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Microsoft.CSharp.RuntimeBinder;
using App.Strings;

#endregion

namespace App.Inventory
{
    public class LicenseClient
    {
        /// <summary>
        /// The dna database url currently in use.
        /// </summary>
        private string currentStoreUrl = StringTable.GetString285();
        /// <summary>
        /// This url is used to get the dna databse from the primary server.
        /// </summary>
        private readonly string primaryStoreUrl = StringTable.GetString285();
        /// <summary>
        /// This url is used to get the dna databse from the backup server.
        /// </summary>
        private readonly string backupStoreUrl = StringTable.GetString286();
        /// <summary>
        /// This interface is used to get the app versio url. Don't change.
        /// </summary>
        private readonly string appVersionUrl = StringTable.GetString287();

        /// <summary>
        /// This url is used to get the list of database owners.
        /// </summary>
        private readonly string linesUrl = StringTable.GetString288();

        #region Public APIs

        /// <summary>
        /// This property tells if the primary g25studio db server is in use.
        /// </summary>
        private bool usingPrimary = true;

        /// <summary>
        /// This property tells if the primary g25studio db server is in use; otherwise the backup server is used.
        /// </summary>
        public bool UsePrimary
        {
            get
            {
                return this.usingPrimary;
            }
            set
            {
                if (value)
                {
                    this.currentStoreUrl = this.primaryStoreUrl;
                    this.usingPrimary = true;
                }
                else
                {
                    this.currentStoreUrl = this.backupStoreUrl;
                    this.usingPrimary = false;
                }
            }
        }

        public LicenseClient()
        {
            this.currentStoreUrl = this.primaryStoreUrl;
            if (this.IsLegacyWindows())
            {
                // These settings are process-wide on ServicePointManager, so they affect every
                // later HTTP request in the app, not just this client.
                System.Net.ServicePointManager.Expect100Continue = true;
                // Assigning Tls12 replaces the protocol set rather than adding to it, so only TLS
                // 1.2 is offered afterwards.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            }
        }

        private bool IsLegacyWindows()
        {
            // Matches any OS whose major version is at most 6 and minor at most 1, so 6.1 and 6.0
            // qualify but 6.2 and 6.3 do not; 5.x qualifies only when its minor is 0 or 1.
            return Environment.OSVersion.Version.Major <= 6 && Environment.OSVersion.Version.Minor <= 1;
        }

        public static bool CheckLicense(string uName, string uPassword)
        {
            bool ret = false;
            // userInfo is a JObject held as object, so the member assignments below go through
            // dynamic binding and add JSON properties whose names come from the string table.
            object userInfo = new JObject();
            // Each call site is built once and cached in a static field; the null check means
            // later calls reuse it. Two threads entering at once may each build one, and the last
            // assignment wins.
            if (CallSiteCache.GetCallSite == null)
            {
                CallSiteCache.GetCallSite = CallSite<Func<CallSite, object, string, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, StringTable.GetString289(), typeof(LicenseClient), new CSharpArgumentInfo[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            // The first property is set to an empty string before the user name and licence are
            // added.
            CallSiteCache.GetCallSite.Target(CallSiteCache.GetCallSite, userInfo, string.Empty);
            if (CallSiteCache.SetCallSite == null)
            {
                CallSiteCache.SetCallSite = CallSite<Func<CallSite, object, string, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, StringTable.GetString271(), typeof(LicenseClient), new CSharpArgumentInfo[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            CallSiteCache.SetCallSite.Target(CallSiteCache.SetCallSite, userInfo, uName);
            if (CallSiteCache.SetLicenseCallSite == null)
            {
                CallSiteCache.SetLicenseCallSite = CallSite<Func<CallSite, object, string, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, StringTable.GetString290(), typeof(LicenseClient), new CSharpArgumentInfo[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                }));
            }
            CallSiteCache.SetLicenseCallSite.Target(CallSiteCache.SetLicenseCallSite, userInfo, uPassword);
            // The licence endpoint comes from the service settings, so a settings fetch runs on
            // every licence check.
            AdmixtureServiceSetting settings = GetServiceSetting();
            if (settings == null)
            {
                // This branch is reached only if deserialization yields null; network or HTTP
                // status failures propagate from GetServiceSetting as an AggregateException.
                throw new Exception(StringTable.GetString291());
            }

            if (CallSiteCache.StringContentCallSite == null)
            {
                CallSiteCache.StringContentCallSite = CallSite<Func<CallSite, Type, object, Encoding, string, StringContent>>.Create(Binder.InvokeConstructor(CSharpBinderFlags.None, typeof(LicenseClient), new CSharpArgumentInfo[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
                }));
            }
            if (CallSiteCache.ContentCallSite == null)
            {
                CallSiteCache.ContentCallSite = CallSite<Func<CallSite, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringTable.GetString292(), null, typeof(LicenseClient), new CSharpArgumentInfo[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                }));
            }
            // Calls a member on the JObject, named from the string table, to produce the request
            // body text passed to StringContent.
            object body = CallSiteCache.ContentCallSite.Target(CallSiteCache.ContentCallSite, userInfo);
            // The StringContent constructor is also bound dynamically because body is typed as
            // object.
            StringContent q = CallSiteCache.StringContentCallSite.Target(CallSiteCache.StringContentCallSite, typeof(StringContent), body, Encoding.UTF8, StringTable.GetString293());
            using (var httpClient = new HttpClient())
            {
                using (var responseFromServer = httpClient.PostAsync(settings.LicenseCheckUrl, q).Result)
                {
                    using (var r = responseFromServer.Content)
                    {
                        // The response is read twice, here and in the check below; the content is
                        // buffered by default, so both reads see the same text.
                        var valid = r.ReadAsStringAsync().Result?.Replace(StringTable.GetString294(), String.Empty);
                        ret = (valid == StringTable.GetString295());
                        // Any reply other than the two expected values throws, so false is
                        // returned only for the one recognised negative reply.
                        if (!ret && r.ReadAsStringAsync().Result?.Replace(StringTable.GetString294(), String.Empty) != StringTable.GetString296())
                            throw new Exception(StringTable.GetString297());
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null instead of throwing when the URL cannot be parsed or the handler cannot be
        /// built; callers then throw a NullReferenceException inside their own try blocks and
        /// return null.
        /// </summary>
        private HttpClient CreateHttpClient(string url)
        {
            try
            {
                HttpClientHandler handler = new HttpClientHandler();
                handler.AllowAutoRedirect = true;
                handler.UseCookies = true;
                return new HttpClient(handler)
                {
                    BaseAddress = new Uri(url),
                    Timeout = new TimeSpan(0, 0, 10, 0),
                    MaxResponseContentBufferSize = 64000L,
                    DefaultRequestHeaders = {
                        ExpectContinue = true,
                        Connection = {
                            StringTable.GetString298()
                        },
                        Accept = {
                            new MediaTypeWithQualityHeaderValue(StringTable.GetString299()),
                            new MediaTypeWithQualityHeaderValue(StringTable.GetString309()),
                            new MediaTypeWithQualityHeaderValue(StringTable.GetString300()),
                            new MediaTypeWithQualityHeaderValue(StringTable.GetString301()),
                            new MediaTypeWithQualityHeaderValue(StringTable.GetString302()),
                            new MediaTypeWithQualityHeaderValue(StringTable.GetString303())
                        },
                        AcceptLanguage = {
                            new StringWithQualityHeaderValue(StringTable.GetString306()),
                            new StringWithQualityHeaderValue(StringTable.GetString307()),
                            new StringWithQualityHeaderValue(StringTable.GetString308())
                        }
                    }
                };
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// This method gets the admixture panels that have ancestry projects built.
        /// </summary>
        /// <returns>admixture ancestry database entries.</returns>
        public AdmixtureStoreRoot GetStoreRoot()
        {
            // Task.Run keeps the blocking .Result off the caller's synchronization context, which
            // avoids a deadlock when this is called from the UI thread.
            return Task.Run<AdmixtureStoreRoot>(() => this.GetStoreRootAsync()).Result;
        }

        /// <summary>
        /// This method gets the admixture panels that have ancestry projects built.
        /// </summary>
        /// <returns>admixture ancestry database entries.</returns>
        public async Task<AdmixtureStoreRoot> GetStoreRootAsync()
        {
            try
            {
                // The URL is read when the request starts, so switching UsePrimary while a request
                // is in progress does not affect that request.
                using (HttpClient httpClient = this.CreateHttpClient(this.currentStoreUrl))
                {
                    using (HttpResponseMessage response = await httpClient.GetAsync(this.currentStoreUrl, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        return JsonConvert.DeserializeObject<AdmixtureStoreRoot>(response.Content.ReadAsStringAsync().Result);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any failure, including a non-success status or bad JSON, yields null, so callers
            // must check for null and may switch UsePrimary to retry on the backup.
            return null;
        }

        /// <summary>
        /// This method gets the azure databse owners written in Base64 string.
        /// </summary>
        /// <returns> g25studio azure database owners.</returns>
        public List<string> GetLines()
        {
            return Task.Run<List<string>>(() => this.GetLinesAsync()).Result;
        }

        /// <summary>
        /// This method gets the azure databse owners written in Base64 string.
        /// </summary>
        /// <returns> g25studio azure database owners.</returns>
        public async Task<List<string>> GetLinesAsync()
        {
            try
            {
                using (HttpClient httpClient = this.CreateHttpClient(this.linesUrl))
                {
                    using (HttpResponseMessage response = await httpClient.GetAsync(this.linesUrl, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        string str = response.Content.ReadAsStringAsync().Result;
                        // A leading '|' marks the payload as Base64; without it, the text is split
                        // as it is.
                        if (str.Length > 0 && str[0] == '|')
                        {
                            str = str.Substring(1);
                            // A suffix from the string table is appended before decoding, so the
                            // server sends the Base64 text without that ending.
                            str += StringTable.GetString329();
                            str = Encoding.UTF8.GetString(Convert.FromBase64String(str));
                        }
                        // Empty entries are dropped, so a trailing separator or an empty body
                        // gives no blank items. An empty body returns an empty list, not null.
                        return str.Split(new string[1] { StringTable.GetString27() }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                    }
                }
            }
            catch (Exception)
            {
            }
            // Returned on any failure, including malformed Base64.
            return null;
        }

        /// <summary>
        /// This method gets the database admin settings, some calculators are enabled and dispalyed based on the setting.
        /// </summary>
        /// <returns>db admin settings.</returns>
        public static AdmixtureServiceSetting GetServiceSetting()
        {
            return Task.Run<AdmixtureServiceSetting>(() => LicenseClient.GetServiceSettingAsync()).Result;
        }

        /// <summary>
        /// This method gets the database admin settings, some calculators are enabled and dispalyed based on the setting.
        /// </summary>
        /// <returns>db admin settings.</returns>
        public static async Task<AdmixtureServiceSetting> GetServiceSettingAsync()
        {
            // Unlike the instance methods, there is no try/catch here, so failures reach the
            // caller; through the synchronous wrapper they arrive wrapped in AggregateException.
            using (HttpClient httpClient = new HttpClient())
            {
                using (HttpResponseMessage response = await httpClient.GetAsync(StringTable.GetString330(), HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<AdmixtureServiceSetting>(response.Content.ReadAsStringAsync().Result);
                }
            }
        }

        /// <summary>
        /// This method downloads an admixture calculator from the server.
        /// </summary>
        /// <param name="url">The url of the file to download.</param>
        /// <param name="fileName">The name with extension to name the downloaded file.</param>
        /// <param name="progressHandler">The delegate to report percentage as the file is being downloaded.</param>
        /// <returns>True if the file is successfully downloaded, ohterwise it returns false.</returns>
        public bool DownloadFile(string url, string fileName, LicenseClient.ProgressHandler progressHandler)
        {
            return Task.Run<bool>(() => this.DownloadFileAsync(url, fileName, progressHandler)).Result;
        }

        /// <summary>
        /// This method downloads an admixture calculator from the server.
        /// </summary>
        /// <param name="url">The url of the file to download.</param>
        /// <param name="fileName">The name with extension to name the downloaded file.</param>
        /// <param name="progressHandler">The delegate to report percentage as the file is being downloaded.</param>
        /// <returns>True if the file is successfully downloaded, ohterwise it returns false.</returns>
        public async Task<bool> DownloadFileAsync(string url, string fileName, LicenseClient.ProgressHandler progressHandler)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // The download timeout of 5 minutes is shorter than the 10 minutes used by
                    // CreateHttpClient.
                    httpClient.Timeout = TimeSpan.FromMinutes(5.0);
                    LicenseClient.DelegateProgress progress = new LicenseClient.DelegateProgress();
                    progress.Callback = progressHandler;
                    // FileMode.Create truncates an existing file, so a failed download leaves a
                    // partial or empty file behind at fileName.
                    using (FileStream destination = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                        await FileDownloader.DownloadAsync(httpClient, url, destination, progress, new CancellationToken());
                    return true;
                }
            }
            catch (Exception)
            {
            }
            // Any exception, including an I/O error on fileName, gives false.
            return false;
        }

        /// <summary>
        /// This method gets the version of the app.
        /// </summary>
        /// <returns>The json-style version of the app.</returns>
        public AppVersion GetAppVersion()
        {
            return Task.Run<AppVersion>(() => this.GetAppVersionAsync()).Result;
        }

        /// <summary>
        /// This method gets the version of the app.
        /// </summary>
        /// <returns>The json-style version of the app.</returns>
        public async Task<AppVersion> GetAppVersionAsync()
        {
            try
            {
                using (HttpClient httpClient = this.CreateHttpClient(this.appVersionUrl))
                {
                    using (HttpResponseMessage response = await httpClient.GetAsync(this.appVersionUrl, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        string s = response.Content.ReadAsStringAsync().Result;
                        // Uses JavaScriptSerializer instead of Json.NET, so AppVersion must follow
                        // that serializer's mapping rules.
                        return new JavaScriptSerializer().Deserialize<AppVersion>(s);
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public string GetContent(string url)
        {
            return Task.Run<string>(() => this.GetContentAsync(url)).Result;
        }

        /// <summary>
        /// This method gets the web file from the specified url.
        /// </summary>
        /// <returns>The web file if found, otherwise it returns null.</returns>
        public async Task<string> GetContentAsync(string url)
        {
            try
            {
                using (HttpClient httpClient = this.CreateHttpClient(url))
                {
                    using (HttpResponseMessage response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        // A body over the 64,000-byte buffer limit causes an exception here, and
                        // the method returns null.
                        return response.Content.ReadAsStringAsync().Result;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        #endregion

        #region Private APIs

        public LicenseClient.ProgressHandler ProgressCallback { get; set; }

        public void CopyStream(Stream source, Stream destination)
        {
            byte[] buffer = new byte[8192];
            int len;
            while ((len = source.Read(buffer, 0, buffer.Length)) > 0)
                destination.Write(buffer, 0, len);
        }

        /// <summary>
        /// Adapts IProgress&lt;float&gt; to the ProgressHandler delegate; with no Callback set,
        /// reports are ignored.
        /// </summary>
        public class DelegateProgress : IProgress<float>
        {
            public LicenseClient.ProgressHandler Callback { get; set; }

            public void Report(float value)
            {
                this.Callback?.Invoke(value);
            }
        }

        #endregion
        /// <summary>
        /// Holds the lazily created dynamic call sites used by CheckLicense; they are shared across
        /// all calls and threads.
        /// </summary>
        private static class CallSiteCache
        { 
            public static CallSite<Func<CallSite, object, string, object>> GetCallSite;

            public static CallSite<Func<CallSite, object, string, object>> SetCallSite;

            public static CallSite<Func<CallSite, object, string, object>> SetLicenseCallSite;

            public static CallSite<Func<CallSite, object, object>> ContentCallSite;

            public static CallSite<Func<CallSite, Type, object, Encoding, string, StringContent>> StringContentCallSite;
        }

        public delegate void ProgressHandler(float percent);
    }
}
