// Stand-in for the outside licence check. No licence can be had here, so the check always
// refuses; nothing in this program may make it answer true.
namespace ImageProcessing_CL
{
    public static class SysInfo
    {
        public static bool CheckInfo(string product)
        {
            return false;
        }
    }
}
