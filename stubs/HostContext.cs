// Stand-in for the host's context manager: an McrID names one host runtime instance.
namespace mlutil.contextmgr
{
    internal struct McrID
    {
        internal int id;
    }
}
