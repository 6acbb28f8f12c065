using Pelrira.Util;

namespace Trads.Lambda
{
    /// <summary>
    /// Client of the application server for one job: all calls of clsClientBase, sent under the job ID
    /// given here.
    /// </summary>
    internal class clsClient : clsClientBase
    {
        internal clsClient(string JobID)
        {
            myJobID__ = JobID;
        }
    }
}
