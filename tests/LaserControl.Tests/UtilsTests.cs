/*
 * Checks that Utils.WriteStringToFile reports success and writes text in code page 1252, one byte
 * per character.
 */
using System.IO;
using TellaRio;
using Xunit;

namespace LaserControl.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void WriteStringToFileWritesCodePage1252()
        {
            string file = Path.GetTempFileName();
            Assert.True(Utils.WriteStringToFile(file, "Grüße"));
            // Five characters give five bytes. UTF-8 would need two bytes each for ü and ß.
            Assert.Equal(new byte[] { 0x47, 0x72, 0xFC, 0xDF, 0x65 }, File.ReadAllBytes(file));
            File.Delete(file);
        }
    }
}
