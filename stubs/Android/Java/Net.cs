// Stand-in for Java.Net.URL and URLConnection: a real HTTP GET when the connection connects; an offline
// device cannot reach the host.
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Java.Net
{
    public partial class URL : Java.Lang.Object
    {
        readonly string spec;
        public URL(string spec)
        {
            if (!System.Uri.TryCreate(spec, System.UriKind.Absolute, out _)) throw new MalformedURLException("no protocol: " + spec);
            this.spec = spec;
        }
        public URLConnection OpenConnection() => new URLConnection(spec);
    }

    public partial class URLConnection : Java.Lang.Object
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        Stream input;
        internal URLConnection(string url) { this.url = url; }

        public async Task ConnectAsync()
        {
            if (input != null) return;
            if (!AndroidHost.Host.Online) throw new UnknownHostException("Unable to resolve host of " + url);
            var response = await client.GetAsync(url).ConfigureAwait(false);
            // Any error status fails at connect here; Java's HttpURLConnection reports it only
            // when the input stream is read.
            if (!response.IsSuccessStatusCode) throw new Java.IO.FileNotFoundException(url);
            input = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public Stream InputStream
        {
            get
            {
                if (input == null) ConnectAsync().GetAwaiter().GetResult();
                return input;
            }
        }
    }

    public partial class MalformedURLException : Java.IO.IOException { public MalformedURLException(string message) : base(message) { } }
    public partial class UnknownHostException : Java.IO.IOException { public UnknownHostException(string message) : base(message) { } }
}
