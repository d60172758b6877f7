/*
 * A serializable string key–value pair, which Json.NET builds through its parameterless
 * constructor and settable properties.
 */
using System;
using Newtonsoft.Json;

namespace VolleyballFirebaseDBProvider
{
    [Serializable]
    public class Record
    {
        public string Key { get; set; }
        public string Value { get; set; }

        [JsonConstructor]
        public Record()
        {

        }
    }
}
