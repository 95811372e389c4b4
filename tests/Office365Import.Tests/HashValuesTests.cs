/*
 * Checks that the SHA256 string of a HashValues survives a round trip through BinaryFormatter.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Office365Import.Tests
{
    public class HashValuesTests
    {
        [Fact]
        public void AHashValueComesBackThroughSerialization()
        {
            HashValues values = new HashValues();
            // Any 64-character hex string works here; the test compares the text only.
            values.SHA256 = "9F86D081884C7D659A2FEAA0C55AD015A3BF4F1B2B0B822CD15D6C15B0F00A08";
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, values);
                // The stream is rewound before reading, or Deserialize would start at its end.
                stream.Position = 0;

                Assert.Equal(values.SHA256, ((HashValues)formatter.Deserialize(stream)).SHA256);
            }
        }
    }
}
