using System.Net;
using System.Net.Http.Headers;
using System.Reflection;
using Xunit;

namespace Zendedex.SecretServer.Client.Tests
{
    public sealed class ClientTests : IClassFixture<StandIn>, IDisposable
    {
        private readonly StandIn _standIn;

        private readonly Tss _tss = new Tss();

        public ClientTests(StandIn standIn)
        {
            _standIn = standIn;
        }

        public void Dispose()
        {
            _tss.Dispose();
        }

        private (int ExitCode, string Output, string Error) Init(params string[] args)
        {
            return _tss.Run(new[] { "init", "-u", _standIn.Url, "-r", "tss-rule", "-k", "onboard-7f3c" }.Concat(args).ToArray());
        }

        [Fact]
        public void Help_ShowsUsageWithDescriptions()
        {
            Assert.Contains("Dynamically Initializes the application", _tss.Run().Output);
            Assert.Contains("Usage: tss [options] [command]", _tss.Run("-h").Output);
            Assert.Contains("Removes all cached entries prior to issuing the command", _tss.Run("cache", "-h").Output);

            var unknown = _tss.Run("status", "-x");
            Assert.Equal(2, unknown.ExitCode);
            Assert.Contains("Unrecognized option '-x'", unknown.Output);
        }

        [Fact]
        public void Interactive_RunsTypedCommandsUntilExit()
        {
            var result = _tss.RunWith("cache -s 1 -a 1\ncache -c\nexit\n", "-i", "-q");

            Assert.Contains("|___/\\___|\\__||_|", result.Output);
            Assert.Equal(0, result.ExitCode);
            Assert.Contains("tss>", result.Output);
            Assert.Equal(2, result.Output.Split("Strategy : ServerThenCache, Max Age : 1 minute\n").Length - 1);
            Assert.Contains("|_|  \\___| |_|  |_|_|_|", result.Output);

            var ended = _tss.RunWith("cache -c\n", "-i", "-q");
            Assert.Contains("Strategy : ServerThenCache", ended.Output);
            Assert.Contains("|_|  \\___| |_|  |_|_|_|", ended.Output);
        }

        [Fact]
        public void Init_SucceedsOnceThenRefusesOrSkips()
        {
            var first = Init();
            Assert.Equal(0, first.ExitCode);
            Assert.Contains("Application successfully initialized", first.Output);

            var second = Init();
            Assert.Equal(2, second.ExitCode);
            Assert.Contains("Application has already been initialized", second.Output);

            var skipped = Init("-e");
            Assert.Equal(0, skipped.ExitCode);
            Assert.Contains("already initialized. Skipping.", skipped.Output);
        }

        [Fact]
        public void Init_RefusedOrIncomplete_LeavesNoConfiguration()
        {
            var refused = _tss.Run("init", "-u", _standIn.Url, "-r", "tss-rule", "-k", "wrong-key");
            Assert.Equal(2, refused.ExitCode);
            Assert.Contains("400 - Bad Request", refused.Output);
            Assert.Contains("The onboarding key is not valid", refused.Output);

            Assert.Contains("Secret policy name is required", _tss.Run("init", "-u", _standIn.Url).Output);
            Assert.Contains("URL endpoint is required", _tss.Run("init", "-u", "127.0.0.1", "-r", "tss-rule").Output);

            Assert.Contains("No configuration present", _tss.Run("status").Output);
            Assert.Equal(0, _tss.Run("init", "-u", _standIn.Url, "-r", "open-rule").ExitCode);
        }

        [Fact]
        public async Task Token_IsAcceptedByTheServer_AndNeedsInit()
        {
            Assert.Contains("You do not have configuration present", _tss.Run("token").Output);

            Init();
            var token = _tss.Run("token");
            Assert.Equal(0, token.ExitCode);

            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Get, _standIn.Url + "/api/v1/secrets/1");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.Output.Trim());
                Assert.Equal(HttpStatusCode.OK, (await http.SendAsync(request)).StatusCode);
            }
        }

        [Fact]
        public void Cache_SavesStrategyAndAge()
        {
            Assert.Contains("Strategy : CacheThenServer, Max Age : 5 minutes", _tss.Run("cache", "-s", "2", "-a", "5").Output);
            Assert.Contains("Strategy : CacheThenServer, Max Age : 5 minutes", _tss.Run("cache", "-c").Output);
        }

        [Fact]
        public void DataProtectionWarnings_ShowUnlessQuiet()
        {
            var loud = _tss.RunWith(null, "init", "-u", _standIn.Url, "-r", "open-rule");
            Assert.Contains("No XML encryptor configured", loud.Error);

            using (var quietTss = new Tss())
            {
                var quiet = quietTss.Run("init", "-u", _standIn.Url, "-r", "open-rule");
                Assert.Equal(0, quiet.ExitCode);
                Assert.DoesNotContain("warn", quiet.Error);
            }
        }

        [Fact]
        public void Status_ShowsTheSavedEndpoint()
        {
            Assert.Contains("No configuration present", _tss.Run("status").Output);

            Init();
            Assert.Contains("API URL Endpoint: " + _standIn.Url, _tss.Run("status").Output);
        }

        [Fact]
        public void Version_PrintsTheAssemblyVersion()
        {
            Assert.Equal(AssemblyName.GetAssemblyName(Tss.Dll).Version.ToString(), _tss.Run("version").Output.Trim());
        }

        [Fact]
        public void Remove_NeedsConfirmation_ThenRemovesEverything()
        {
            Init();

            Assert.Equal(2, _tss.Run("remove").ExitCode);
            Assert.Contains("API URL Endpoint", _tss.Run("status").Output);

            Assert.Equal(0, _tss.Run("remove", "-c").ExitCode);
            Assert.Contains("No configuration present", _tss.Run("status").Output);
            Assert.Contains("You do not have configuration present", _tss.Run("token").Output);
        }
    }
}
