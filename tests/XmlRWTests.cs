/*
 * Checks XmlRW's file contract on a temporary path. CreateUSBVPFile writes the given list only
 * when the file is missing and returns false after writing. When the file already exists, it
 * returns true and leaves the file untouched. WriteUSBVP replaces the whole list, keeping the
 * order given.
 */
using System.Collections;
using System.IO;
using Xunit;

namespace VidPid.Tests
{
    public class XmlRWTests
    {
        [Fact]
        public void CreateWritesOnlyAMissingFileAndWriteReplacesTheListInOrder()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            XmlRW xml = new XmlRW();

            Assert.False(xml.CreateUSBVPFile(file, new ArrayList { "046a:c090", "1a81:1004" }));
            Assert.Equal(new ArrayList { "046a:c090", "1a81:1004" }, xml.GetUSBVP(file));
            byte[] before = File.ReadAllBytes(file);
            Assert.True(xml.CreateUSBVPFile(file, new ArrayList { "ffff:ffff" }));
            Assert.Equal(before, File.ReadAllBytes(file));

            xml.WriteUSBVP(file, new ArrayList { "ffff:ffff", "0000:0001" });

            Assert.Equal(new ArrayList { "ffff:ffff", "0000:0001" }, xml.GetUSBVP(file));
            File.Delete(file);
        }
    }
}
