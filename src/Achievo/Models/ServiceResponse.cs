/*
 * Three small result holders that pair an HTTP status with a body. ServiceResponse holds text,
 * while FileWebResponse and FileResponse hold bytes. All three default to HttpStatusCode.Unused
 * and a null body when built without arguments.
 */
using System.Net;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// Web Service Response
    /// </summary>
    public class ServiceResponse
    {
        public HttpStatusCode StatusCode { get; private set; }
        /// <summary>
        /// StatusCode and Content can be set only through the constructor, whereas the file classes
        /// leave fileArray publicly writable.
        /// </summary>
        public string Content { get; private set; }

        public ServiceResponse(HttpStatusCode statusCode = HttpStatusCode.Unused, string content = null)
        {
            StatusCode = statusCode;
            Content = content;
        }
    }

    /// <summary>
    /// Web Service Response
    /// </summary>
    public class FileWebResponse
    {
        public HttpStatusCode StatusCode { get; private set; }
        public byte[] fileArray { get; set; }

        public FileWebResponse(HttpStatusCode statusCode = HttpStatusCode.Unused, byte[] _fileArray = null)
        {
            StatusCode = statusCode;
            fileArray = _fileArray;
        }
    }

    public class FileResponse
    {
        public HttpStatusCode StatusCode { get; private set; }
        public byte[] fileArray { get; set; }

        public FileResponse(HttpStatusCode statusCode = HttpStatusCode.Unused, byte[] _fileArray = null)
        {
            StatusCode = statusCode;
            fileArray = _fileArray;
        }
    }
}
