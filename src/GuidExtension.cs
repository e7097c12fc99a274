/*
 * XORs two Guids byte by byte over their ToByteArray forms and builds a Guid from the 16 result
 * bytes.
 */
using Guid = System.Guid;
using List = System.Collections.Generic.List<byte>;

namespace IXRARIO.Platform.Common
{
    public static class GuidExtension
    {
        public static Guid XOR(this Guid source, Guid other)
        {
            List guidBytes = new List();

            var sourceGuidBytes = source.ToByteArray();
            var otherGuidBytes = other.ToByteArray();

            // Both arrays are always 16 bytes, so the index modulus is i itself; e.g. XOR of a
            // Guid with itself gives Guid.Empty.
            for (int i = 0; i < sourceGuidBytes.Length; ++i)
            {
                guidBytes.Add(
                    (byte)(sourceGuidBytes[i] ^ otherGuidBytes[i % System.Math.Min(
                        sourceGuidBytes.Length, otherGuidBytes.Length)]));
            }

            return new Guid(guidBytes.ToArray());
        }
    }
}
