/*
 * Extension helpers that wrap one value in a single-element array, either as is or through a
 * converter, and build a Guid from bytes, optionally giving Guid.Empty instead of throwing.
 */
using Guid = System.Guid;
using Exception = System.Exception;
using ArgumentNullException = System.ArgumentNullException;
using Array = System.Array;
using Convert = System.Convert;

namespace IXRARIO.Platform.Common
{
    public static class ArrayExtension
    {
        public static TSource[] AsArray<TSource>(this TSource source, int size = 0)
        {
            return new TSource[] { source };
        }

        public static TResult[] AsArray<TSource, TResult>(
            this TSource source, System.Converter<TSource, TResult> converter, int size = 0)
        {
            if (ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            // Array.ConvertAll over a one-element array yields a one-element TResult array holding
            // converter(source).
            return Array.ConvertAll(new TSource[] { source }, converter);
        }

        public static Guid ToGuid(this byte[] source, bool throwOnError = true)
        {
            string strGuid = null;

            try
            {
                // new Guid(byte[]) needs exactly 16 bytes; a null or other-length array throws and
                // lands in the catch.
                strGuid = Convert.ToString(new Guid(source));
            }
            catch (Exception e)
            {
                strGuid = Convert.ToString(Guid.Empty);

                if (throwOnError)
                {
                    throw e;
                }
            }

            return Guid.Parse(strGuid);
        }
    }
}
