using System.Text.Json;
using Xunit;

namespace Zendedex.SecretServer.Client.Tests
{
    public sealed class SecretTests : IClassFixture<StandIn>, IDisposable
    {
        private readonly Tss _tss = new Tss();

        public SecretTests(StandIn standIn)
        {
            _tss.Run("init", "-u", standIn.Url, "-r", "open-rule");
        }

        public void Dispose()
        {
            _tss.Dispose();
        }

        [Fact]
        public void Secret_PrintsAFieldOrTheItems()
        {
            var field = _tss.Run("secret", "-s", "1", "-f", "PASSWORD");
            Assert.Equal(0, field.ExitCode);
            Assert.Equal("W3b-p@ss", field.Output.Trim());

            var items = JsonDocument.Parse(_tss.Run("secret", "-s", "2", "-ad").Output).RootElement;
            Assert.Equal("db01", items.GetProperty("server").GetString());
        }

        [Fact]
        public void MultiSecret_WritesOneArrayInTheIdsOrder()
        {
            var file = Path.GetTempFileName();

            Assert.Equal(0, _tss.Run("multisecret", "-s", "2,1", "-f", "password", "-o", file).ExitCode);

            var values = JsonSerializer.Deserialize<string[]>(File.ReadAllText(file));
            File.Delete(file);
            Assert.Equal(new[] { "Db-s3cret", "W3b-p@ss" }, values);
        }

        [Fact]
        public void MissingFieldOrId_Fails()
        {
            var field = _tss.Run("secret", "-s", "1", "-f", "nope");
            Assert.Equal(2, field.ExitCode);
            Assert.Contains("Missing secret field", field.Output);

            Assert.Contains("Secret id is required", _tss.Run("secret").Output);
            Assert.Contains("Secret ids are required", _tss.Run("multisecret").Output);
        }

        [Fact]
        public void SecretRequiringAComment_NeedsOne()
        {
            var refused = _tss.Run("secret", "-s", "3", "-f", "private-key");
            Assert.Equal(2, refused.ExitCode);
            Assert.Contains("requires a comment", refused.Output);
            Assert.Contains("Failed to fetch the specified secret", refused.Output);

            Assert.Equal("r00t-k3y", _tss.Run("secret", "-s", "3", "-f", "private-key", "-c", "audit").Output.Trim());
        }

        [Fact]
        public void CacheStrategy_DecidesWhatIsReturnedWhenTheServerIsGone()
        {
            using (var tss = new Tss())
            {
                var standIn = new StandIn();
                tss.Run("init", "-u", standIn.Url, "-r", "open-rule");

                tss.Run("cache", "-s", "0");
                Assert.Equal(0, tss.Run("secret", "-s", "2").ExitCode);
                tss.Run("cache", "-s", "2", "-a", "5");
                Assert.Equal(0, tss.Run("secret", "-s", "1").ExitCode);

                standIn.Dispose();

                Assert.Equal("webadmin", tss.Run("secret", "-s", "1", "-f", "username").Output.Trim());
                Assert.Equal(2, tss.Run("secret", "-s", "2").ExitCode);

                tss.Run("cache", "-s", "1");
                Assert.Equal(0, tss.Run("secret", "-s", "1").ExitCode);

                tss.Run("cache", "-b");
                Assert.Equal(2, tss.Run("secret", "-s", "1").ExitCode);
            }
        }
    }
}
