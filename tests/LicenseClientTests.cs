/*
 * Checks LicenseClient against StandIn serving local files over HTTP. One StandInFixture is shared
 * by every test in the class and serves the data folder. ServeFolder swaps in a temporary folder
 * for the tests that need missing or different files, then restores the data folder. Each test
 * compares the client's results with the served files, with the expected reply words, or with the
 * null, false and exception results that missing paths give.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using App.Inventory.Stubs;
using Xunit;

namespace App.Inventory.Tests
{
    /// <summary>
    /// Runs the stand-in of stubs/ on the port that App.config names, serving its data folder or,
    /// for one test, another.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        /// <summary>
        /// This address and the port passed at construction must agree, and both must match the
        /// server addresses in the application's settings, or the client calls a port with no
        /// listener.
        /// </summary>
        public const string Address = "http://127.0.0.1:18765/";
        private StandIn standIn;

        public StandInFixture()
        {
            Serve(StandIn.DataFolder);
        }

        public void Serve(string folder)
        {
            // The old listener is closed first so the same prefix is free when the new one starts;
            // on the first call standIn is null and nothing is closed.
            standIn?.Dispose();
            standIn = new StandIn(18765, folder);
            standIn.Start();
        }

        public void Dispose()
        {
            standIn.Dispose();
        }
    }

    public class LicenseClientTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture fixture;

        public LicenseClientTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string Data(string path) => Path.Combine(StandIn.DataFolder, path);

        [Fact]
        public async Task ServiceSettingsComeFromTheServer()
        {
            // The served settings point the licence check at the fixture's own licence path,
            // through both the blocking call and the awaited call.
            Assert.Equal(StandInFixture.Address + "licence", LicenseClient.GetServiceSetting().LicenseCheckUrl);
            Assert.Equal(StandInFixture.Address + "licence", (await LicenseClient.GetServiceSettingAsync()).LicenseCheckUrl);
        }

        [Fact]
        public void LicenceCheckIsRefused()
        {
            // The data folder's licence file holds a refusal, so the check gives false.
            Assert.False(LicenseClient.CheckLicense("user", "secret"));
        }

        [Fact]
        public void StoreRootListsPrimaryThenBackupEntries()
        {
            var client = new LicenseClient();
            // The primary and backup addresses serve different files, so the names show which
            // server UsePrimary picked.
            Assert.Equal(new[] { "Baltic", "Iberian", "Anatolian" }, client.GetStoreRoot().Entries.Select(e => e.Name));
            client.UsePrimary = false;
            Assert.Equal(new[] { "Nordic", "Sardinian" }, client.GetStoreRoot().Entries.Select(e => e.Name));
        }

        [Fact]
        public void LinesDropEmptyOnes()
        {
            Assert.Equal(new[] { "Store keeper", "Panel editor", "Data reviewer" }, new LicenseClient().GetLines());
        }

        [Fact]
        public void AppVersionComesFromTheServer()
        {
            Assert.Equal("2.4.1", new LicenseClient().GetAppVersion().Version);
        }

        [Fact]
        public void DownloadWritesTheFileAndReportsPercentages()
        {
            var percents = new List<float>();
            string file = Path.GetTempFileName();
            // Percentages are running byte totals over the Content-Length that StandIn sets, so a
            // total equal to the length reports 100. The reports arrive in order before
            // DownloadFile returns, which the two checks below rely on.
            Assert.True(new LicenseClient().DownloadFile(StandInFixture.Address + "files/panel.txt", file, percent => percents.Add(percent)));
            Assert.Equal(File.ReadAllBytes(Data("files/panel.txt")), File.ReadAllBytes(file));
            Assert.Equal(percents.OrderBy(p => p), percents);
            Assert.Equal(100f, percents.Last());
            File.Delete(file);
        }

        [Fact]
        public void ContentIsTheBodyText()
        {
            Assert.Equal(File.ReadAllText(Data("lines.txt")), new LicenseClient().GetContent(StandInFixture.Address + "lines.txt"));
        }

        [Fact]
        public void CopyStreamCopiesEveryByte()
        {
            // The cast wraps i * 7 into a byte, giving a varied pattern, so a dropped or repeated
            // chunk changes the result.
            byte[] data = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
            var destination = new MemoryStream();
            new LicenseClient().CopyStream(new MemoryStream(data), destination);
            Assert.Equal(data, destination.ToArray());
        }

        /// <summary>
        /// The data folder is restored in finally, so later tests still work even when this one
        /// fails. xUnit runs a class's tests one at a time, so the swap never overlaps another
        /// test. The temporary folder is deleted only after serving has moved off it.
        /// </summary>
        private void ServeFolder(Action<string> fill, Action test)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            fill(folder);
            try
            {
                fixture.Serve(folder);
                test();
            }
            finally
            {
                fixture.Serve(StandIn.DataFolder);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MissingPathsGiveNullFalseOrThrow()
        {
            // An empty folder makes every path answer 404: the readers give null, DownloadFile
            // gives false, and the service-settings read throws.
            ServeFolder(folder => { }, () =>
            {
                var client = new LicenseClient();
                Assert.Null(client.GetStoreRoot());
                Assert.Null(client.GetLines());
                Assert.Null(client.GetAppVersion());
                Assert.Null(client.GetContent(StandInFixture.Address + "lines.txt"));
                string file = Path.GetTempFileName();
                Assert.False(client.DownloadFile(StandInFixture.Address + "files/panel.txt", file, null));
                File.Delete(file);
                Assert.Throws<AggregateException>(() => LicenseClient.GetServiceSetting());
            });
        }

        [Fact]
        public void Base64LinesAreDecodedAndUnknownLicenceRepliesThrow()
        {
            ServeFolder(folder =>
            {
                // The Base64 lines file is served under the normal lines path, and settings.json
                // is copied so CheckLicense can still find the licence address.
                File.Copy(Data("lines64.txt"), Path.Combine(folder, "lines.txt"));
                File.Copy(Data("settings.json"), Path.Combine(folder, "settings.json"));
                // Once its quotes are stripped, the reply is neither "valid" nor "invalid", so
                // CheckLicense throws; Assert.Throws demands exactly Exception, not a subclass.
                File.WriteAllText(Path.Combine(folder, "licence"), "\"maybe\"");
            }, () =>
            {
                Assert.Equal(new[] { "north", "south", "west", "east" }, new LicenseClient().GetLines());
                Assert.Throws<Exception>(() => LicenseClient.CheckLicense("user", "secret"));
            });
        }
    }
}
