/*
 * These tests check XmlHelper's object round trips through a string and through a file. With the
 * throw-on-error argument false, every failure must give false and a null output. With the
 * default, the serializer's InvalidOperationException must surface. Point needs a public
 * parameterless constructor to round-trip; NoDefaultConstructor lacks one so that serializing it
 * fails.
 */
using System;
using System.IO;
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    public class XmlHelperTests
    {
        public class Point
        {
            public int X;
            public string Label;
        }

        public class NoDefaultConstructor
        {
            public NoDefaultConstructor(int value)
            {
            }
        }

        [Fact]
        public void AnObjectRoundTripsThroughAStringAndAFile()
        {
            string data;
            Point value;
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");

            // "a<b" must be escaped in the XML and come back unchanged.
            Assert.True(XmlHelper.SerializeToString(new Point() { X = 3, Label = "a<b" }, out data));
            Assert.True(XmlHelper.DeserializeFromString(data, out value));
            Assert.Equal(3, value.X);
            Assert.Equal("a<b", value.Label);

            try
            {
                Assert.True(XmlHelper.SerializeToFile(new Point() { X = 4, Label = "file" }, fileName));
                Assert.True(XmlHelper.DeserializeFromFile(fileName, out value));
                Assert.Equal(4, value.X);
                Assert.Equal("file", value.Label);
            }
            finally
            {
                // The finally block removes the temp file even when an assertion above fails.
                File.Delete(fileName);
            }
        }

        [Fact]
        public void WithoutThrowOnErrorAFailureGivesFalseAndADefault()
        {
            string data;
            Point value;

            // A file that does not exist gives false and a null value.
            Assert.False(XmlHelper.DeserializeFromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), out value, false));
            Assert.Null(value);
            // Truncated XML fails the same way.
            Assert.False(XmlHelper.DeserializeFromString("<Point><X>", out value, false));
            Assert.Null(value);
            Assert.False(XmlHelper.SerializeToString(new NoDefaultConstructor(1), out data, false));
            Assert.Null(data);
            // A null object also gives false and null data, not an exception.
            Assert.False(XmlHelper.SerializeToString(null, out data, false));
            Assert.Null(data);
            // Without the false argument, the failure is thrown.
            Assert.Throws<InvalidOperationException>(() => { XmlHelper.SerializeToString(new NoDefaultConstructor(1), out data); });
        }
    }
}
