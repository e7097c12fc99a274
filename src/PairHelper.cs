/*
 * Builds a KeyValuePair with both type arguments inferred from the key and value passed.
 */
using System.Collections.Generic;

namespace IXRARIO.Platform.Common
{
    public static class PairHelper
    {
        public static KeyValuePair<TKey, TValue> Make<TKey, TValue>(TKey key, TValue value)
        {
            return new KeyValuePair<TKey, TValue>(key, value);
        }
    }
}
