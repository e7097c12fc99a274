/*
 * These tests check HWHelper.GetHardwareInfo against instances added to ManagementClass's static
 * table. Without a flag, it reads the property from the first instance that has it. With a flag,
 * it reads from the first instance whose flag property is true, and gives string.Empty when no
 * instance qualifies. The table is never cleared, so each test uses a class name of its own.
 */
using System.Collections.Generic;
using System.Management;
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    /// <summary>
    /// Each test adds instances under a WMI class name of its own, since the stand-in's table is
    /// shared.
    /// </summary>
    public class HWHelperTests
    {
        [Fact]
        public void GetHardwareInfoReadsTheFirstInstanceThatHasTheProperty()
        {
            ManagementClass.AddInstance("Test_Disk", new Dictionary<string, object>() { { "Model", "none" } });
            // The first instance has no SerialNumber and is skipped; S2 is never reached.
            ManagementClass.AddInstance("Test_Disk", new Dictionary<string, object>() { { "SerialNumber", "S1" } });
            ManagementClass.AddInstance("Test_Disk", new Dictionary<string, object>() { { "SerialNumber", "S2" } });

            Assert.Equal("S1", HWHelper.GetHardwareInfo("Test_Disk", "SerialNumber"));
        }

        [Fact]
        public void GetHardwareInfoWithAFlagReadsTheFirstInstanceFlaggedTrue()
        {
            ManagementClass.AddInstance("Test_Adapter", new Dictionary<string, object>() { { "MACAddress", "00:00:00:00:00:01" } });
            ManagementClass.AddInstance("Test_Adapter", new Dictionary<string, object>() { { "MACAddress", "00:00:00:00:00:02" }, { "IPEnabled", false } });
            // The first adapter lacks IPEnabled and the second has it false, so only the third
            // qualifies, giving ...:03.
            ManagementClass.AddInstance("Test_Adapter", new Dictionary<string, object>() { { "MACAddress", "00:00:00:00:00:03" }, { "IPEnabled", true } });

            Assert.Equal("00:00:00:00:00:03", HWHelper.GetHardwareInfo("Test_Adapter", "MACAddress", "IPEnabled"));
            // The indexer throws for a missing property, yet no instance having "Missing" must
            // give string.Empty, not an exception.
            Assert.Equal(string.Empty, HWHelper.GetHardwareInfo("Test_Adapter", "MACAddress", "Missing"));
        }
    }
}
