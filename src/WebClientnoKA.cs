/*
 * A WebClient whose HTTP requests are all sent with KeepAlive turned off.
 */
using System;
using System.Net;

namespace RenveVel
{
    class WebClientnoKA : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
            request.KeepAlive = false;
            return request;
        }
    }
}
