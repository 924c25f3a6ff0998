// Stand-in for the game's config server: an HTTP server on localhost:8000 that answers any path with
// the given file, its query ignored, or 404 while the file is missing.
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class ConfigServer {
    public static string file;
    static HttpListener listener;

    public static void start(string path) {
        file = path;
        if (listener != null) return;
        listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:8000/");
        listener.Start();
        Task.Run(serve);
    }

    static async Task serve() {
        while (true) {
            var context = await listener.GetContextAsync();
            string path = file;
            bool found = File.Exists(path);
            var response = context.Response;
            byte[] body = found ? File.ReadAllBytes(path) : Encoding.UTF8.GetBytes("not found");
            response.StatusCode = found ? 200 : 404;
            response.ContentType = "application/json";
            await response.OutputStream.WriteAsync(body);
            response.Close();
        }
    }
}
