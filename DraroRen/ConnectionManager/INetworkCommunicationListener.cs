/*
 * Listener that is notified of an HTTP response or error, each paired with its request ID.
 */
using System;
namespace DraroRen.ConnectionManager
{
    public interface INetworkCommunicationListener
    {
        void notifyHTTPResponse(System.Object result, string RequestID);
        void notifyHTTPError(System.Object result, string RequestID);
    }
}
