// Stand-in for the Facebook SDK (a sign-in service, not rebuilt). It holds one signed-in user whose
// profile the host sets with SetUser; login before Init, or with no user, answers an error.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        private class Result : ILoginResult, IGraphResult
        {
            public string Error { get; set; }
            public string RawResult { get; set; }
        }

        private static bool initialized;
        private static Dictionary<string, string> user;

        public static bool IsInitialized { get { return initialized; } }

        /// <summary>The stand-in's own setting: the signed-in user's profile, or null for none.</summary>
        public static void SetUser(string id, string name, string email)
        {
            user = id == null ? null : new Dictionary<string, string> { { "id", id }, { "name", name }, { "email", email } };
        }

        public static void Init() { initialized = true; }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new Result();
            if (!initialized) result.Error = "FB.Init has not been called";
            else if (user == null) result.Error = "No user is signed in";
            else result.RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { { "user_id", user["id"] }, { "granted_permissions", permissions } });
            if (callback != null) callback(result);
        }

        /// <summary>Answers a JSON object holding those of the requested fields that the user has.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            if (!initialized || user == null) result.Error = "No user is signed in";
            else
            {
                var answer = new Dictionary<string, string>();
                int at = query.IndexOf("fields=");
                string[] fields = at < 0 ? new[] { "id", "name" } : query.Substring(at + 7).Split('&')[0].Split(',');
                foreach (var field in fields)
                    if (user.ContainsKey(field) && user[field] != null) answer[field] = user[field];
                result.RawResult = JsonSerializer.Serialize(answer);
            }
            if (callback != null) callback(result);
        }
    }
}
