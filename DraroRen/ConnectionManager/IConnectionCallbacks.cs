/*
 * Callbacks that report a request's success result or failure error, each tagged with its request
 * ID.
 */
namespace DraroRen.ConnectionManager
{
    public interface IConnectionCallbacks
    {
        void ConnectionWasSuccessfulWithResult(System.Object result, string RequestID);
        void ConnectionFailedWithError(System.Object error, string RequestID);

    }
}
