using Microsoft.Win32;
using System;
using System.IO;
using System.Net;
using t38modemConfig;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        [Fact]
        public void isDemoUnlessVerificationIsSetToAnotherValue()
        {
            // A registry folder of the test's own, so the machine's registry is left as it was.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Points Mono's registry at the new folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", folder);
            try
            {
                Assert.True(utility.isDemo());
                Registry.SetValue(utility.keyRegistry, utility.verification, "1");
                // A verification value of "1" still counts as demo, and "0" ends it.
                Assert.True(utility.isDemo());
                Registry.SetValue(utility.keyRegistry, utility.verification, "0");
                Assert.False(utility.isDemo());
            }
            finally
            {
                // keyRegistry is a full path under HKEY_LOCAL_MACHINE, but DeleteSubKeyTree on
                // LocalMachine takes only the part after that prefix.
                Registry.LocalMachine.DeleteSubKeyTree(utility.keyRegistry.Substring("HKEY_LOCAL_MACHINE\\".Length));
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ggDemoCountsFifteenDaysFromTheMarker()
        {
            string marker = utility.getTestFile();
            File.WriteAllText(marker, "");
            try
            {
                // Mono takes the creation time as the earlier of the change and modification times.
                File.SetLastWriteTime(marker, DateTime.Now.AddDays(-10));
                // Fifteen trial days minus the ten since the marker leaves 5.
                Assert.Equal(5, utility.ggDemo());
            }
            finally
            {
                File.Delete(marker);
            }
            // A missing marker reads as created in 1601: the trial is over.
            Assert.True(utility.ggDemo() < 0);
        }

        [Fact]
        public void getIDTiesKeysToThisMachine()
        {
            Assert.NotEqual("", utility.getID());
            // Adding chars gives ints, so this string is "185186" (65+120, then 66+120), and the
            // key for "AB" must differ from it.
            Assert.NotEqual("" + ('A' + 'x') + ('B' + 'x'), utility.getKey("AB"));
        }

        [Fact]
        public void verifyKeyAcceptsOnlyTheKeyOfItsSerial()
        {
            string key = utility.getKey("S123");
            // Keys are 12 characters long.
            Assert.Equal(12, key.Length);
            Assert.True(utility.verifyKey("S123", key));
            Assert.False(utility.verifyKey("S124", key));
            // The last character is swapped for a different digit, so the key is sure to change.
            Assert.False(utility.verifyKey("S123", key.Substring(0, 11) + (key[11] == '0' ? '1' : '0')));
            // A null serial or key gives false rather than throwing.
            Assert.False(utility.verifyKey(null, key));
            Assert.False(utility.verifyKey("S123", null));
        }

        [Fact]
        public void verifySerialOnlineLetsAnEmptySerialContinueTheTrial()
        {
            string response, description;
            // An empty serial passes, and the description says the trial continues.
            Assert.True(utility.verifySerialOnline("", out response, out description));
            Assert.Contains("continue to trial product", description);
        }

        [Fact]
        public void verifySerialOnlineIsRefusedByTheServiceOrFailsWithoutIt()
        {
            string saved = utility.urlCheckSerial;
            utility.urlCheckSerial = "http://127.0.0.1:18444/check_serial.php?serial_number=";
            string response, description;
            try
            {
                HttpListener service = Stubs.SerialService.Start("http://127.0.0.1:18444/");
                Assert.False(utility.verifySerialOnline("S123", out response, out description));
                // Stopped now, so the second call finds nothing listening.
                service.Stop();
                Assert.NotEqual("ok", response);
                Assert.NotEqual("error", response);
                Assert.Contains("S123", description);
                // Nothing listens there now.
                Assert.False(utility.verifySerialOnline("S123", out response, out description));
                // A failed connection is reported as "error".
                Assert.Equal("error", response);
            }
            finally
            {
                // The URL is static, so it is put back for the other tests.
                utility.urlCheckSerial = saved;
            }
        }
    }
}
