using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace BeltaRix {
    public static class Utils {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // The pairs as given; quotes, backslashes and control characters escaped, a null value as null.
        public static string DictionaryToJson(Dictionary<string, string> dictionary) {
            return JsonSerializer.Serialize(dictionary, options);
        }
    }
}
