using System.Net;
using System.Net.Http;

namespace ManagementLib.API
{
    /// <summary>
    /// Uniform envelope for API results. Status carries the numeric HTTP code so it survives
    /// serialisation into the body.
    /// </summary>
    public class APIResponse
    {
        public int Status;
        public string Message;
        public object Content;

        /// <summary>
        /// Status defaults to 200 OK when omitted.
        /// </summary>
        public static APIResponse GetAPIResponse(string Message, object Content, HttpStatusCode Status = HttpStatusCode.OK)
        {
            return new APIResponse { Status = (int)Status, Content = Content, Message = Message };
        }
    }
}
