using System.Net;

namespace Zendedex.SecretServer.Sdk.Infrastructure.Models
{
    /// <summary>
    /// The outcome of a request: the status, the raw body and the model read from it
    /// </summary>
    public class ApiResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }
        public bool IsSuccessStatusCode => (int)StatusCode >= 200 && (int)StatusCode <= 299;
        public string ReasonPhrase { get; set; }
        public string Content { get; set; }
        public T Model { get; set; }
    }
}
