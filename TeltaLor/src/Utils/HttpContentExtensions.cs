/*
 * Reads HTTP content as a string and deserializes it with Newtonsoft into T, either the whole root
 * object or only the named top-level property. JObject.Parse requires the root to be a JSON
 * object.
 */
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TeltaLor.Utils
{
    public static class HttpContentExtensions
    {
        public static async Task<T> ReadAsObjectAsync<T>(this HttpContent content, string nodeName = null)
        {
            string json = await content.ReadAsStringAsync().ConfigureAwait(false);

            var obj = JObject.Parse(json);
            if (string.IsNullOrWhiteSpace(nodeName))
            {
                return obj.ToObject<T>();
            }

            return obj[nodeName].ToObject<T>();
        }
    }
}
