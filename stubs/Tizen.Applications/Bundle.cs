// Stand-in for the platform's Bundle: a string map that survives an Encode / Decode round trip.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Tizen.Applications
{
    public class Bundle
    {
        private readonly Dictionary<string, string> items;

        public Bundle() : this(new Dictionary<string, string>())
        {
        }

        private Bundle(Dictionary<string, string> items)
        {
            this.items = items;
        }

        internal IReadOnlyDictionary<string, string> Items => items;

        public void AddItem(string key, string value)
        {
            items.Add(key, value);
        }

        /// <summary>
        /// Base64 of JSON rather than the platform's encoding, so Decode here reads only strings
        /// that this stub encoded.
        /// </summary>
        public string Encode()
        {
            return Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(items));
        }

        public static Bundle Decode(string bundleRaw)
        {
            return new Bundle(JsonSerializer.Deserialize<Dictionary<string, string>>(Convert.FromBase64String(bundleRaw)));
        }
    }
}
