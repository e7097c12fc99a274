/*
 * These tests check small helpers. AsArray wraps a value in a one-element array, converting it
 * when a converter is given. ToGuid needs sixteen bytes unless asked to give Guid.Empty instead.
 * XOR combines two Guids. PairHelper.Make infers a pair's types. GetHardwareHash is the MD5 of the
 * encoded, joined strings.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    /// <summary>
    /// ArrayExtension, GuidExtension, PairHelper and HWHelper.GetHardwareHash.
    /// </summary>
    public class ValueHelperTests
    {
        [Fact]
        public void AsArrayWrapsTheValueAndConvertsIt()
        {
            Assert.Equal(new int[] { 7 }, 7.AsArray());
            Assert.Equal(new string[] { "7" }, 7.AsArray<int, string>((value) => { return value.ToString(); }));
            // A null converter must throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => { 7.AsArray<int, string>(null); });
        }

        [Fact]
        public void ToGuidTakesSixteenBytesOrGivesEmptyOnRequest()
        {
            Guid guid = Guid.NewGuid();

            Assert.Equal(guid, guid.ToByteArray().ToGuid());
            Assert.Throws<ArgumentException>(() => { new byte[15].ToGuid(); });
            // With false, a wrong length gives Guid.Empty instead of throwing.
            Assert.Equal(Guid.Empty, new byte[15].ToGuid(false));
        }

        [Fact]
        public void XORWithItselfIsEmptyAndTwiceGivesTheFirstBack()
        {
            Guid first = Guid.NewGuid();
            Guid second = Guid.NewGuid();

            Assert.Equal(Guid.Empty, first.XOR(first));
            // XOR undoes itself: (a ^ b) ^ b = a, bit by bit.
            Assert.Equal(first, first.XOR(second).XOR(second));
        }

        [Fact]
        public void MakeInfersTheTypesOfThePair()
        {
            KeyValuePair<string, int> pair = PairHelper.Make("port", 8080);

            Assert.Equal("port", pair.Key);
            Assert.Equal(8080, pair.Value);
        }

        [Fact]
        public void GetHardwareHashIsTheMD5OfTheJoinedStrings()
        {
            // "ab" and "c" are joined with nothing between them, so the hash equals that of "abc".
            Assert.Equal(MD5.HashData(Encoding.UTF8.GetBytes("abc")), HWHelper.GetHardwareHash(Encoding.UTF8, "ab", "c"));
            // A null array is hashed as empty input.
            Assert.Equal(MD5.HashData(new byte[0]), HWHelper.GetHardwareHash(Encoding.UTF8, (string[])null));
        }
    }
}
