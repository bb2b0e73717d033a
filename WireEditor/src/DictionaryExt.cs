/*
 * Adds a Get extension to IDictionary that returns the stored value, or the given default when the
 * key is missing.
 */
using System.Collections.Generic;

namespace WireEditor {
    public static class DictionaryExt {
        public static TValue Get<TKey, TValue>( this IDictionary<TKey, TValue> dic, TKey key, TValue defaultValue ) {
            TValue val;

            if ( !dic.TryGetValue( key, out val ) )
                return defaultValue;

            return val;
        }
    }
}
