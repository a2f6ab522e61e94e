/*
 * The Windows call behind HighResDateTime; it is only reached on Windows 8 and later.
 */
using System.Runtime.InteropServices;

namespace Shared {
    public static partial class HighResDateTime {
        [DllImport("kernel32.dll")]
        private static extern void GetSystemTimePreciseAsFileTime(out long filetime);
    }
}
