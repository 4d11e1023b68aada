// Stand-in for the Parse Unity SDK (a cloud store of objects and users): objects and users are kept in
// memory, one table per class, and every async call returns an already completed task.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        /// <summary>Saved copies by class name and object id.</summary>
        private static readonly Dictionary<string, Dictionary<string, ParseObject>> Tables = new Dictionary<string, Dictionary<string, ParseObject>>();
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public ParseObject(string className) => ClassName = className;

        public string ClassName { get; }
        public string ObjectId { get; private set; }

        /// <summary>Reading a missing key throws, as in Parse.</summary>
        public object this[string key] { get => _data[key]; set => _data[key] = value; }

        public bool ContainsKey(string key) => _data.ContainsKey(key);

        public T Get<T>(string key) => (T)this[key];

        public static ParseQuery<ParseObject> GetQuery(string className) => new ParseQuery<ParseObject>(className);

        /// <summary>Gives a new object an id and stores a copy of it in its class's table.</summary>
        public Task SaveAsync()
        {
            if (!Tables.TryGetValue(ClassName, out var table))
                Tables[ClassName] = table = new Dictionary<string, ParseObject>();
            ObjectId ??= Guid.NewGuid().ToString("N").Substring(0, 10);
            table[ObjectId] = Copy();
            return Task.CompletedTask;
        }

        public Task DeleteAsync()
        {
            if (ObjectId != null && Tables.TryGetValue(ClassName, out var table))
                table.Remove(ObjectId);
            return Task.CompletedTask;
        }

        /// <summary>A copy of the stored object, or null.</summary>
        internal static ParseObject Find(string className, string objectId) =>
            objectId != null && Tables.TryGetValue(className, out var table) && table.TryGetValue(objectId, out var stored)
                ? stored.Copy() : null;

        private ParseObject Copy()
        {
            var copy = ClassName == ParseUser.UserClass ? new ParseUser() : new ParseObject(ClassName);
            copy.ObjectId = ObjectId;
            foreach (var pair in _data)
                copy._data[pair.Key] = pair.Value;
            return copy;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string _className;

        internal ParseQuery(string className) => _className = className;

        /// <summary>A copy of the stored object; a faulted task when there is none.</summary>
        public Task<T> GetAsync(string objectId) =>
            ParseObject.Find(_className, objectId) is T found
                ? Task.FromResult(found)
                : Task.FromException<T>(new InvalidOperationException("No " + _className + " object with id " + objectId));
    }

    public class ParseUser : ParseObject
    {
        internal const string UserClass = "_User";

        public ParseUser() : base(UserClass) { }

        public static ParseUser CurrentUser { get; internal set; }
    }

    public static class ParseFacebookUtils
    {
        /// <summary>Facebook id to the ObjectId of its user.</summary>
        private static readonly Dictionary<string, string> Links = new Dictionary<string, string>();

        /// <summary>The user linked to this Facebook id, made (and saved) on its first login; faulted without id or token.</summary>
        public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration)
        {
            if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(accessToken))
                return Task.FromException<ParseUser>(new InvalidOperationException("A Facebook id and access token are required"));
            var user = Links.TryGetValue(facebookId, out var objectId) ? ParseObject.Find(ParseUser.UserClass, objectId) as ParseUser : null;
            if (user == null)
            {
                user = new ParseUser();
                user.SaveAsync();
                Links[facebookId] = user.ObjectId;
            }
            ParseUser.CurrentUser = user;
            return Task.FromResult(user);
        }
    }
}
