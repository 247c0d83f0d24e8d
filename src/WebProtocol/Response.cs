/*
 * Base for server replies. A subclass overrides ReceiveWWW to read response headers and
 * ReceiveResponse to parse the body text, and both base versions do nothing.
 */
using UnityEngine;

namespace WebProtocol
{
    public class Response
    {
        public int code;
        public string message = string.Empty;

        public enum ResponseResult
        {
            Timeout,    // time out
            Failed,     // no found, server internal error
            Warning,    // client error
            Success     // success
        }

        public Response() {}

        public virtual void ReceiveWWW(WWW www)
        {

        }

        public virtual void ReceiveResponse(string response)
        {

        }
    }
}
