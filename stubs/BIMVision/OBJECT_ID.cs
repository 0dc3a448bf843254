// Stand-in for the BIM Vision SDK's OBJECT_ID struct (the host maker's code, served by no registry).
namespace BIMVision
{
    public struct OBJECT_ID
    {
        public ulong id;
    }
}
