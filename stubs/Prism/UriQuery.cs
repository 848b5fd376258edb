// Stand-in for Prism's UriQuery (Microsoft.Practices.Prism): only what the program calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism
{
    /// <summary>Name/value pairs of a navigation query ("?ID=x&amp;Type=y").</summary>
    public class UriQuery
    {
        readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public UriQuery() { }

        /// <summary>Parses a query, with or without its leading '?'.</summary>
        public UriQuery(string query)
        {
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                Add(Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq)), eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1)));
            }
        }

        /// <summary>The value of the first entry with this name, or null.</summary>
        public string this[string key] => entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, string value) => entries.Add(new KeyValuePair<string, string>(key, value));

        /// <summary>"?name=value&amp;..." with names and values escaped; empty when there are no entries.</summary>
        public override string ToString() => entries.Count == 0 ? "" :
            "?" + string.Join("&", entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value ?? "")));
    }
}
