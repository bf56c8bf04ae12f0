/*
 * Sends one HTTP request whose body is the given text, UTF-8 encoded and marked as form data, and
 * returns the response body as a string; the constructor sets up the request and GetResponse sends
 * it.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Fenvoria.Models
{
    /// <summary>
    /// An HTTP request with a form-encoded body.
    /// </summary>
    public class MyWebRequest
    {
        private readonly WebRequest request;
        private readonly string data;

        public MyWebRequest(string url, string method, string data)
        {
            request = WebRequest.Create(url);
            request.Method = method;
            request.ContentType = "application/x-www-form-urlencoded";
            this.data = data;
        }

        public string GetResponse()
        {
            // A null body is sent as zero bytes, and ContentLength is set before the request
            // stream is opened.
            byte[] body = Encoding.UTF8.GetBytes(data ?? "");
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (WebResponse response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
