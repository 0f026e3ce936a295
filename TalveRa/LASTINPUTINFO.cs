using System.Runtime.InteropServices;

namespace TalveRa
{
    // struct for user idle time using wniapi
    [StructLayout(LayoutKind.Sequential)]
    internal struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }
}
