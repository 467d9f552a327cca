/*
 * Thin wrappers over Json.NET for deserializing, indented serializing and re-indenting JSON text.
 */
namespace IxsaRen.ExchangeRateImport {
    using Newtonsoft.Json;
    using System.IO;

    internal static class JsonUtility {

        internal static T DeserializeObject<T>(string source) {

            return JsonConvert.DeserializeObject<T>(source);
        }

        /// <summary>
        /// Copies the first JSON value token by token into an indented writer. On any read error it
        /// returns the input unchanged, so text that does not parse is still usable.
        /// </summary>
        internal static string Reformat(string json) {

            try {
                using (var stringReader = new StringReader(json))
                using (var stringWriter = new StringWriter()) {

                    var jsonReader = new JsonTextReader(stringReader);
                    var jsonWriter = new JsonTextWriter(stringWriter) { Formatting = Newtonsoft.Json.Formatting.Indented };
                    jsonWriter.WriteToken(jsonReader);

                    return stringWriter.ToString();
                }
            } catch {
                return json;
            }
        }

        internal static string SerializeObject(object source) {

            return JsonConvert.SerializeObject(source, Newtonsoft.Json.Formatting.Indented);
        }

    }// class JsonUtility
}
