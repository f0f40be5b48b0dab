using Fenvalor.Application.RWAdmin.Common;
using Xunit;

namespace Fenvalor.Application.RWAdmin.Tests
{
    public class CommonHelperTests
    {
        [Fact]
        public void VersionsCompareByHexParts()
        {
            Assert.Equal(0x0004000800010000UL, Helper.VersionAsNumber("4.8.1"));
            // "a" is ten, so 4.a comes after 4.9; 4.10 is hex 0x10 and comes after 4.a.
            Assert.Equal(1, Helper.CompareVersions("4.a", "4.9"));
            Assert.Equal(-1, Helper.CompareVersions("4.a", "4.10"));
            Assert.Equal(0, Helper.CompareVersions("4.8.0.0", "4.8"));
            // More than four parts is not a version.
            Assert.Equal(0UL, Helper.VersionAsNumber("1.2.3.4.5"));
        }

        [Fact]
        public void CidrRangeGivesFirstAndLastAddress()
        {
            Assert.True(IPHelper.TryParseCIDRNotation("192.168.1.77/24"));
            Assert.Equal(new byte[] { 192, 168, 1, 0 }, IPHelper.beginIP);
            Assert.Equal(new byte[] { 192, 168, 1, 255 }, IPHelper.endIP);

            Assert.False(IPHelper.TryParseCIDRNotation("192.168.1.77"));
        }
    }
}
