/*
 * Supplies the current UTC time, using the Windows precise system clock when the static
 * constructor found it working and DateTime.UtcNow otherwise.
 */
using System;

namespace Shared {
    public static partial class HighResDateTime {
        static HighResDateTime() {
            try {
                System.OperatingSystem osInfo = System.Environment.OSVersion;
                if (osInfo.Platform == System.PlatformID.Win32NT) {
                    // Requires Windows NT 6.2 or later; the probe call then proves the API can be
                    // called, and any exception leaves it marked unavailable.
                    if (osInfo.Version.Major > 6 || (osInfo.Version.Major == 6 && osInfo.Version.Minor >= 2)) {
                        long filetime;
                        GetSystemTimePreciseAsFileTime(out filetime);
                        IsAvailable = true;
                    }
                }
            }
            catch (Exception) {
                IsAvailable = false;
            }
            if (!IsAvailable) {
                global::Log.w("HighResoulutionDateTime is not supported!");
            }
        }
        public static bool IsAvailable { get; private set; }

        public static DateTime UtcNow {
            get {
                if (IsAvailable) {
                    long filetime;
                    GetSystemTimePreciseAsFileTime(out filetime);
                    // The call yields a FILETIME count of 100-nanosecond ticks, converted here as
                    // UTC.
                    return DateTime.FromFileTimeUtc(filetime);
                }

                return DateTime.UtcNow;
            }
        }
    }
}
