// Stand-in for Unity's WWW and WWWForm (a real POST of the form through HttpClient) and for the
// platform sign-in behind Social.localUser, which answers false.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task task;
        public string text { get; private set; }
        /// <summary>Set when the connection fails or the answer is an HTTP error.</summary>
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }

        public WWW(string url, WWWForm form)
        {
            task = Post(url, form);
        }

        private async Task Post(string url, WWWForm form)
        {
            try
            {
                using (var response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            /// <summary>
            /// Sign-in fails at once here; on a real platform Authenticate can report success.
            /// </summary>
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
    }
}
