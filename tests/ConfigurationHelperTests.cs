/*
 * These tests check ConfigurationHelper's reads and writes of appSettings and connectionStrings in
 * the .config beside an executable. Keys and names must match whatever their case. Values must
 * convert both ways through supplied delegates. The Try forms must return false and hand back the
 * default when nothing is found. Protected sections must store only cipher text on disk yet read
 * back as plain values. xUnit builds a new instance for each test, so the constructor gives each
 * test its own folder and empty app.exe, and Dispose removes them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    /// <summary>
    /// Each test works on an empty app.exe in a folder of its own; its app.exe.config is what the
    /// helper reads and writes.
    /// </summary>
    public class ConfigurationHelperTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps each test's .config apart from every other test's.
        /// </summary>
        private readonly string folder_ = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private readonly string location_;

        public ConfigurationHelperTests()
        {
            Directory.CreateDirectory(folder_);
            location_ = Path.Combine(folder_, "app.exe");
            // The executable has to exist; its empty content is never read.
            File.WriteAllBytes(location_, new byte[0]);
        }

        public void Dispose()
        {
            // The recursive delete also removes app.exe.config, which the helper created beside
            // the executable.
            Directory.Delete(folder_, true);
        }

        [Fact]
        public void AppSettingsAreWrittenAndReadWhateverTheKeysCase()
        {
            string value;

            ConfigurationHelper.WriteAppSettingsValue(location_, "Server", "alpha");
            ConfigurationHelper.WriteAppSettingsValue(location_, "SERVER", "beta");

            Assert.Equal("beta", ConfigurationHelper.ReadAppSettingsValue(location_, "server", "none"));
            Assert.Single(ConfigurationHelper.ReadAppSettings(location_));
            // A missing key makes the Try form return false and still set the out value to the
            // given default.
            Assert.False(ConfigurationHelper.TryReadAppSettingsValue(location_, "missing", "none", out value));
            Assert.Equal("none", value);
        }

        [Fact]
        public void AppSettingsAreConvertedBothWays()
        {
            ConfigurationHelper.WriteAppSettingsValue<int>(location_, "Port", 8080, Convert.ToString);

            // The lowercase "port" finds "Port", and int.Parse turns the stored "8080" back into
            // 8080.
            Assert.Equal(8080, ConfigurationHelper.ReadAppSettingsValue<int>(location_, "port", int.Parse, 0));
        }

        [Fact]
        public void ProtectedSectionsHoldOnlyCipherTextAndReadBackUnprotected()
        {
            // The registration that machine.config holds on Windows, pointed at the DPAPI stand-in.
            File.WriteAllText(location_ + ".config",
                "<configuration><configProtectedData><providers>"
                + "<remove name=\"DataProtectionConfigurationProvider\" />"
                + "<add name=\"DataProtectionConfigurationProvider\" type=\"Stubs.DataProtectionConfigurationProvider, Stubs\" />"
                + "</providers></configProtectedData></configuration>");

            // Passing true encrypts the appSettings section through the provider registered above.
            ConfigurationHelper.WriteAppSettingsValue(location_, "Password", "s3cret-setting", true);
            ConfigurationHelper.WriteConnectionStringsValue(location_, "Main", "Password=s3cret-connection", true);
            // A later write without protect keeps an already protected section encrypted.
            ConfigurationHelper.WriteAppSettingsValue(location_, "User", "plain-user");
            ConfigurationHelper.WriteConnectionStringsValue(location_, "Backup", "Data Source=plain-backup");

            string text = File.ReadAllText(location_ + ".config");
            Assert.Contains("<EncryptedData>", text);
            Assert.DoesNotContain("s3cret", text);
            // The plain values written afterwards must not appear either, since both whole
            // sections stay encrypted.
            Assert.DoesNotContain("plain-", text);
            Assert.Equal("s3cret-setting", ConfigurationHelper.ReadAppSettingsValue(location_, "password", "none", true));
            Assert.Equal("Password=s3cret-connection", ConfigurationHelper.ReadConnectionStringsValue(location_, "main", "none", true));
            // Reading with true also returns the entries that were written without protection.
            Assert.Equal("plain-user", ConfigurationHelper.ReadAppSettingsValue(location_, "user", "none", true));
            Assert.Equal("Data Source=plain-backup", ConfigurationHelper.ReadConnectionStringsValue(location_, "backup", "none", true));
        }

        [Fact]
        public void ConnectionStringsAreWrittenAndReadWhateverTheNamesCase()
        {
            string value;

            ConfigurationHelper.WriteConnectionStringsValue(location_, "Main", "Data Source=a");
            ConfigurationHelper.WriteConnectionStringsValue(location_, "MAIN", "Data Source=b");

            Assert.Equal("Data Source=b", ConfigurationHelper.ReadConnectionStringsValue(location_, "main", "none"));
            // Exactly one pair keyed "Main" means the second write replaced the value while the
            // entry kept the name from the first write.
            Assert.Equal(1, ConfigurationHelper.ReadConnectionStrings(location_).Count((pair) => { return pair.Key == "Main"; }));
            Assert.False(ConfigurationHelper.TryReadConnectionStringsValue(location_, "missing", "none", out value));
            Assert.Equal("none", value);
        }
    }
}
