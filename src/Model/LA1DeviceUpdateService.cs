namespace FenneFen.Model
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;

    /// <summary>
    /// NOT_EXECUTED is 0, so a default or unassigned value reads as "no update ran", not as a
    /// result.
    /// </summary>
    public enum LA1DeviceUpdateError
    {
        NOT_EXECUTED = 0,
        SUCCESS = 1,
        DANTE_UPDATE_ERROR = 2,
        HOST_UPDATE_ERROR = 3,
    }

    /// <summary>
    /// Values 1–7 are the Dante module stages and 8–14 the LA1 stages; each side has its own
    /// FINISHED and FAILED value.
    /// </summary>
    public enum LA1UpdateEnum
    {
        NOWORK = 0,           // No Upgrade Work
        DANTE_CHECKING = 1,   // Checking Update Info(DANTE)
        DANTE_UPLOADING = 2,  // Uploading the Update File(DANTE)
        DANTE_VERIFYING = 3,  // Checking the File Consistency(DANTE)
        DANTE_UPDATEING = 4,  // Updating the Firmware(DANTE)
        DANTE_REBOOT = 5,     // Rebooting the Device(DANTE)
        DANTE_FINISHED = 6,   // End of Firmware Update DANTE
        DANTE_FAILED = 7,     // FW update failure DANTE
        LA1_CHECKING = 8,     // FW Validity Check
        LA1_ERASEING = 9,     // Erasing the Package(LA1)
        LA1_UPLOADING = 10,   // Uploading the Package(LA1)
        LA1_VERIFYING = 11,   // checking the file consistency(LA1)
        LA1_UPDATEING = 12,   // Updating the firmware(LA1)
        LA1_FINISHED = 13,    // End of Firmware Update LA1
        LA1_FAILED = 14,      // FW update failure LA1
        INVALID = 15,
        CANCELING = 16,       // FW update Canceling
    };

    /// <summary>
    /// As with LA1DeviceUpdateError, 0 is the default and means the package step never ran.
    /// </summary>
    public enum PackageErrorCodeEnum
    {
        NOT_EXECUTED = 0,
        SUCCESS = 1,
        FILE_INCOMPATIBLE = 2,
        UPDATE_UNNECESSARY = 3,
        UPDATE_FAILED = 4,
    }

    public enum PackageUpdateEnum
    {
        NOWORK = 0,
        PACKAGE_CHECK = 1,
        PACKAGE_UPDATE = 2,
        PACKAGE_RESULT = 3,
        PACKAGE_FINISHED = 4,
        PACKAGE_FAILED = 5,
    };

    public enum ProgressBarState
    {
        ProgressNotReady = 0,
        ProgressReady = 1,
        ProgressInProgress = 2,
        ProgressCanceled = 3,
        ProgressCompleted = 4,
        ProgressWarning = 5,
        ProgressError = 6,
    }

    /// <summary>
    /// Sequential layout: 8+20+4+12+4+16 = 64 bytes. Field order and SizeConst values define the
    /// byte layout, so reordering or resizing a field shifts every later field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct PackageHeader
    {
        /// <summary>
        /// ByValTStr with CharSet.Ansi uses a fixed 8-byte inline field, not a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string Signature; // 8 Byte This header indicates that this file is the firmware file of LA1.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] Hash; // 20 Byte HASH value (SHA-1)
        public UInt32 PackageVersion; // 4 Byte Binary data format is little endian (stored from the lower order) Package format version, 1-
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string ModelName; // 12 Byte This section contains the model name to which this firmware can be applied. Describes in ASCII code "xxxxxxxxxxxx".
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string Destination; // 4 Byte This section contains the destination of the model to which this firmware can be applied. Describes in ASCII code "xxx x".
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Reserved; // 16 Byte Set and reserve all to 0x00
    };

    /// <summary>
    /// Sequential layout: 8+4+4+4+12 = 32 bytes. Field order must match the byte layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct HostDanteHeader
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string Signature; // 8 Byte This header indicates the Host data for Dante.
        public UInt32 DeviceID; // 4 Byte "0x00000000":reserved, "0x00000001":DAD1, "0x00000002":DAD2
        public UInt32 Version; // 4 Byte Host-Data format version. fixed value at "0x00000001"
        public UInt32 FirmDataSize; // 4 Byte File size of firmware data
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] Reserved; // 12 Byte reserved "0x00"
    };
}
