// Stand-in for the back-end server's database: an in-memory store loaded from the JSON data file
// given at start (--data FILE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SyreRa.Api
{
    /// <summary>
    /// Collections of JSON items keyed by collection name, plus top-level values such as the
    /// maintenance flag. Items are kept in the wire shape of the project's DTOs (their JsonProperty
    /// names) with a few link fields (ProjectId, ContractorId, …) that the DTOs lack. Callers lock
    /// the store while they use it.
    /// </summary>
    public class Store
    {
        #region Fields

        readonly JObject _data;
        readonly Dictionary<string, int> _sessions = new Dictionary<string, int>();

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the given data; a null value starts an empty store.
        /// </summary>
        public Store(JObject data)
        {
            _data = data ?? new JObject();
        }

        /// <summary>
        /// Loads the store from a JSON data file.
        /// </summary>
        public static Store Load(string path)
        {
            return new Store(JObject.Parse(File.ReadAllText(path)));
        }

        #endregion

        #region Values

        /// <summary>
        /// A top-level value such as "maintenance", or null.
        /// </summary>
        public JToken Value(string name) => _data[name];

        /// <summary>
        /// Sets a top-level value.
        /// </summary>
        public void SetValue(string name, JToken value) => _data[name] = value;

        #endregion

        #region Collections

        /// <summary>
        /// The items of a collection; an empty collection is created when the name is new.
        /// </summary>
        public JArray Items(string collection)
        {
            if (!(_data[collection] is JArray items))
            {
                items = new JArray();
                _data[collection] = items;
            }

            return items;
        }

        /// <summary>
        /// The items of a collection that match the predicate.
        /// </summary>
        public List<JObject> Where(string collection, Func<JObject, bool> predicate = null)
        {
            return Items(collection).OfType<JObject>().Where(i => predicate == null || predicate(i)).ToList();
        }

        /// <summary>
        /// The item whose integer key field equals the id, or null.
        /// </summary>
        public JObject Find(string collection, string key, int id)
        {
            return Items(collection).OfType<JObject>().FirstOrDefault(i => Int(i, key) == id);
        }

        /// <summary>
        /// Inserts or updates an item. Its fields (written as the DTO serializes) replace those of
        /// the stored item with the same key, so link fields stay; a key of zero or less gets the
        /// next free id. Extra link fields may be given in <paramref name="links"/>.
        /// </summary>
        public JObject Save(string collection, string key, object item, object links = null)
        {
            JObject fields = item as JObject ?? JObject.FromObject(item);
            int id = Int(fields, key);
            JObject stored = id > 0 ? Find(collection, key, id) : null;
            if (id <= 0)
            {
                id = NextId(collection, key);
                fields[key] = id;
            }

            if (stored == null)
            {
                stored = new JObject();
                Items(collection).Add(stored);
            }

            foreach (JProperty property in fields.Properties())
                stored[property.Name] = property.Value;
            if (links != null)
                foreach (JProperty property in JObject.FromObject(links).Properties())
                    stored[property.Name] = property.Value;

            return stored;
        }

        /// <summary>
        /// Removes the item with the given id; false when there was none.
        /// </summary>
        public bool Remove(string collection, string key, int id)
        {
            JObject item = Find(collection, key, id);
            item?.Remove();
            return item != null;
        }

        /// <summary>
        /// One more than the largest id in the collection (ids start at 1).
        /// </summary>
        public int NextId(string collection, string key)
        {
            return Items(collection).OfType<JObject>().Select(i => Int(i, key)).DefaultIfEmpty(0).Max() + 1;
        }

        #endregion

        #region Sessions

        /// <summary>
        /// Issues a new token for the user.
        /// </summary>
        public string IssueToken(int userId)
        {
            string token = Guid.NewGuid().ToString("N");
            _sessions[token] = userId;
            return token;
        }

        /// <summary>
        /// The signed-in user that owns the token, or null.
        /// </summary>
        public JObject UserForToken(string token)
        {
            if (string.IsNullOrEmpty(token) || !_sessions.TryGetValue(token, out int userId)) return null;
            return Find("users", "UserOId", userId);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// An integer field of an item, 0 when missing or not a number.
        /// </summary>
        public static int Int(JObject item, string key)
        {
            JToken value = item?[key];
            return value != null && (value.Type == JTokenType.Integer || value.Type == JTokenType.Float) ? (int)value : 0;
        }

        /// <summary>
        /// An integer list field of an item (e.g. "ClientIds"), empty when missing.
        /// </summary>
        public static List<int> Ints(JObject item, string key)
        {
            return (item?[key] as JArray)?.Select(v => (int)v).ToList() ?? new List<int>();
        }

        #endregion
    }
}
