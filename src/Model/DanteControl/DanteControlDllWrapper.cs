/*
 * Wraps the native DanteControlDll.dll functions in static C# methods that take and return managed
 * strings, lists and DapiErrorCode values. Each public method picks the 64-bit or the 32-bit
 * extern declaration through Environment.Is64BitProcess. It encodes every name argument as a
 * zero-terminated UTF-8 byte array with GetStringToByteArray, and decodes fixed-size output
 * buffers back to strings with ByteArrayToString. Raw uint results become DapiErrorCode through
 * Enum.ToObject, and many methods wrap the call in a do-while bounded by RetryMaxCnt that stops at
 * DAPI_NO_ERROR. The class keeps no mutable fields, so all session state, such as the Dapi
 * service, browsing, routing and ConMon sessions, lives in the native library between calls.
 */
namespace FenneFen.Model.DanteControl
{

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    /// <summary>
    /// Dante DetectionライブラリのDLL公開関数を介してコールするラッパークラスです。
    /// </summary>
    class DanteControlDllWrapper
    {
        /// <summary>
        /// Upper bound on the name slots that GetDeviceInformation reserves. Together with
        /// MaxNameLength it sizes that buffer at 1024 × (31 + 1) = 32768 bytes, and it is also the
        /// loop limit when the buffer is scanned.
        /// </summary>
        public const uint MaxDanteDeviceNum = 1024;
        /// <summary>
        /// Longest name in bytes, not counting the zero terminator. Buffers add 1 for the
        /// terminator, which gives 32-byte slots for device and channel names. Other buffers build
        /// on it: 65 bytes for a subscription and 64 bytes for each manufacturer or model name. The
        /// limit counts UTF-8 bytes, so a name made of three-byte characters fits only ten of them
        /// (30 bytes plus the terminator).
        /// </summary>
        public const uint MaxNameLength = 31;
        public const uint MaxDanteVersionMajorLength = 3;
        public const uint MaxDanteVersionMinorLength = 3;
        public const uint MaxDantVersionBugfixLength = 5;
        public const uint MaxDantVersionLength = 13;
        public const uint MaxDantBuildNumberLength = 10;
        /// <summary>
        /// Capacity of the array handed to the native GetDanteSRate. GetDanteSRate copies at most
        /// this many rates into the caller's list, even when the reported count is larger.
        /// </summary>
        public const uint MaxDanteAvailSRatesNum = 6;

        // Dante Controlライブラリ、vendorモード使用時は30～100回で収束しているので、
        // 万一異常動作時でも無限ループで固まるのを防ぐため、適当に回数上限設けたが
        // タイミング等で何かあっても少なくとも結果が出てから抜けられるように0にしてエラー終了もやめ。
        public const uint RetryMaxCnt = 0;

        #region DanteControlDll
        #region 32bit
        /// <summary>
        /// 32-bit declarations. Each byte[] parameter is either a zero-terminated UTF-8 name from
        /// GetStringToByteArray or an output buffer that the managed side allocates and the native
        /// side fills. Byte arrays are blittable, so the marshaler pins them and passes a pointer
        /// to the first element. Native writes therefore land directly in the managed array, with
        /// no copy back.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartDapi")]
        private static extern uint StartDapi32();

        /// <summary>
        /// No return value, so the public EndDapi has no way to report a failure to its caller.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndDapi")]
        private static extern void EndDapi32();

        /// <summary>
        /// Returns a raw uint that StartBrowsing converts to DapiErrorCode. The call takes no
        /// arguments because browsing covers the whole network rather than one named device.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartBrowsing")]
        private static extern uint StartBrowsing32();

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndBrowsing")]
        private static extern void EndBrowsing32();

        /// <summary>
        /// Takes only the device name. Routing is started and ended per device, so StartRouting and
        /// EndRouting must be given the same name.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartRouting")]
        private static extern uint StartRouting32(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndRouting")]
        private static extern void EndRouting32(byte[] DeviceName);

        /// <summary>
        /// Port is marshaled as a 16-bit unsigned value and reaches the native side unchanged from
        /// StartConMon.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartConMon")]
        private static extern uint StartConMon32(byte[] DeviceName, UInt16 Port);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndConMon")]
        private static extern void EndConMon32(byte[] DeviceName);

        /// <summary>
        /// The bool return uses default marshaling, which reads a 4-byte Win32 BOOL where any
        /// nonzero value becomes true. The single byte[] receives every discovered name packed into
        /// consecutive 32-byte slots, which GetDeviceInformation then walks.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDeviceInformation")]
        private static extern bool GetDeviceInformation32(byte[] DeviceNames);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ChangeDeviceName")]
        private static extern uint ChangeDeviceName32(byte[] DeviceName, byte[] NewDeviceName);

        /// <summary>
        /// Five output buffers, each allocated at 30 bytes by GetDanteNetwork. Auto is passed by
        /// reference, so the native side writes it in place in the caller's variable.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDanteNetwork")]
        private static extern uint GetDanteNetwork32(byte[] DeviceName, byte[] IP, byte[] Mac, byte[] Speed, byte[] NetMask, byte[] Gateway, ref byte Auto);

        /// <summary>
        /// All four arguments are zero-terminated UTF-8 strings, so addresses cross the boundary as
        /// text here. The vendor host IP functions use UInt32 values instead.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetDanteIP")]
        private static extern uint SetDanteIP32(byte[] DeviceName, byte[] IP, byte[] NetMask, byte[] Gateway);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetDanteIPAuto")]
        private static extern uint SetDanteIPAuto32(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetNumRxChannels")]
        private static extern UInt16 GetNumRxChannels32(byte[] DeviceName);

        /// <summary>
        /// No return value. The channel name comes back only through the output buffer, which
        /// GetRxChannelName sizes at 32 bytes.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetRxChannelName")]
        private static extern void GetRxChannelName32(byte[] DeviceName, UInt32 ChIndex, byte[] RxChName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetNumTxChannels")]
        private static extern UInt16 GetNumTxChannels32(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetTxChannelName")]
        private static extern void GetTxChannelName32(byte[] DeviceName, UInt32 ChIndex, byte[] TxChName);

        /// <summary>
        /// Argument order is receiving device, receiving channel, transmitting device, transmitting
        /// channel. The public Subscribe keeps that order exactly.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Subscribe")]
        private static extern uint Subscribe32(byte[] RxDeviceName, byte[] RxChName, byte[] TxDeviceName, byte[] TxChName);

        /// <summary>
        /// No return value. Subscription is a 65-byte output buffer from GetSubscription, and
        /// Status and Multicast are written through their references.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetSubscription")]
        private static extern void GetSubscription32(byte[] DeviceName, byte[] RxChName, byte[] Subscription, ref byte Status, ref UInt32 Multicast);

        /// <summary>
        /// FlowIndex is written through its reference. The uint result is read by GetTxCastFlow as
        /// nonzero-means-true, not converted to a DapiErrorCode.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetTxCastFlow")]
        private static extern uint GetTxCastFlow32(byte[] DeviceName, byte[] TxChName, ref UInt16 FlowIndex);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetTxCastFlow")]
        private static extern uint SetTxCastFlow32(byte[] DeviceName, byte[] TxChName, byte Multicast);

        /// <summary>
        /// Returns a signed 16-bit level directly instead of an error code. GetSignalRefLevel
        /// passes it through untouched.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetSignalRefLevel")]
        private static extern short GetSignalRefLevel32(byte[] DeviceName, UInt32 Index);

        /// <summary>
        /// AvailSRates is a UInt32[] that the native side fills; UInt32 arrays are blittable and
        /// pinned like byte arrays. AvailCount reports how many entries were written, and Mode,
        /// CurrentSRate and NextSRate come back by reference.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDanteSRate")]
        private static extern uint GetDanteSRate32(byte[] DeviceName, ref UInt16 Mode, ref UInt32 CurrentSRate, ref UInt32 NextSRate, ref UInt32 AvailCount, UInt32[] AvailSRates);

        /// <summary>
        /// The sample rate goes out as a plain UInt32, with no check here against the list
        /// GetDanteSRate reports.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetDanteSRate")]
        private static extern uint SetDanteSRate32(byte[] DeviceName, UInt32 SRate);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDanteManfVersion")]
        private static extern uint GetDanteManfVersion32(byte[] DeviceName, byte[] ManufactureName, byte[] ModelName);

        /// <summary>
        /// Lock is a single byte written through its reference; GetDeviceLock returns it to the
        /// caller unchanged.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDeviceLock")]
        private static extern uint GetDeviceLock32(byte[] DeviceName, ref byte Lock);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "IdentifyDevice")]
        private static extern uint IdentifyDevice32(byte[] DeviceName);
        #region Vendor
        /// <summary>
        /// Vendor-specific settings. Scalar getters take ref parameters that the native side writes
        /// in place. Array getters and setters take arrays owned and sized by the caller.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorStatus")]
        private static extern uint GetVendorStatus32(byte[] DeviceName, ref byte Status, ref byte Flag);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorPowerControl")]
        private static extern uint GetVendorPowerControl32(byte[] DeviceName, ref byte Control);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorPowerControl")]
        private static extern uint SetVendorPowerControl32(byte[] DeviceName, byte Control);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorReboot")]
        private static extern uint SetVendorReboot32(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorGroup")]
        private static extern uint GetVendorGroup32(byte[] DeviceName, byte[] Group);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorGroup")]
        private static extern uint SetVendorGroup32(byte[] DeviceName, byte[] Group);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorSetPosition")]
        private static extern uint GetVendorSetPosition32(byte[] DeviceName, ref byte SetPosition);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorSetPosition")]
        private static extern uint SetVendorSetPosition32(byte[] DeviceName, byte SetPosition);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorLedDisplay")]
        private static extern uint GetVendorLedDisplay32(byte[] DeviceName, ref byte OnOff);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorLedDisplay")]
        private static extern uint SetVendorLedDisplay32(byte[] DeviceName, byte OnOff);

        /// <summary>
        /// Major and Minor are 16-bit here, unlike the byte-sized version pairs below. This is why
        /// GetVendorSystemVersion byte-swaps them after the call.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorSystemVersion")]
        private static extern uint GetVendorSystemVersion32(byte[] DeviceName, ref UInt16 Major, ref UInt16 Minor);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorDanteVersion")]
        private static extern uint GetVendorDanteVersion32(byte[] DeviceName, ref byte Major, ref byte Minor);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorHostVersion")]
        private static extern uint GetVendorHostVersion32(byte[] DeviceName, ref byte Major, ref byte Minor);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorAudioSpec")]
        private static extern uint GetVendorAudioSpec32(byte[] DeviceName, ref byte AudioSpec);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorPresetMode")]
        private static extern uint GetVendorPresetMode32(byte[] DeviceName, ref byte PreseMode);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorBank")]
        private static extern uint GetVendorBank32(byte[] DeviceName, ref byte Bank);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorBank")]
        private static extern uint SetVendorBank32(byte[] DeviceName, byte Bank);

        /// <summary>
        /// SByte[] is blittable too, so FIR selection data is pinned and read or written in the
        /// caller's array without copying.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorFIRSelect")]
        private static extern uint GetVendorFIRSelect32(byte[] DeviceName, SByte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorFIRSelect")]
        private static extern uint SetVendorFIRSelect32(byte[] DeviceName, SByte[] Data);

        /// <summary>
        /// Filter data travels as an unsigned byte[] that the caller supplies, in contrast to the
        /// signed selection arrays above.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorFIRFilter")]
        private static extern uint GetVendorFIRFilter32(byte[] DeviceName, byte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorFIRFilter")]
        private static extern uint SetVendorFIRFilter32(byte[] DeviceName, byte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorTestTone")]
        private static extern uint GetVendorTestTone32(byte[] DeviceName, ref byte OnOff);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorTestTone")]
        private static extern uint SetVendorTestTone32(byte[] DeviceName, byte OnOff);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorDelay")]
        private static extern uint GetVendorDelay32(byte[] DeviceName, ref UInt16 Delay);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorDelay")]
        private static extern uint SetVendorDelay32(byte[] DeviceName, UInt16 Delay);

        /// <summary>
        /// Data receives one signed value per EQ band into the caller's array. The band count is
        /// set by the native side, not checked here.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorEQValue")]
        private static extern uint GetVendorEQValue32(byte[] DeviceName, sbyte[] Data);

        /// <summary>
        /// A single band is addressed by the byte Fs, and Gain is signed, so negative gains pass as
        /// their two's-complement byte.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorEQValue")]
        private static extern uint SetVendorEQValue32(byte[] DeviceName, byte Fs, sbyte Gain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorEQValueAll")]
        private static extern uint SetVendorEQValueAll32(byte[] DeviceName, sbyte[] Gain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorEQSetting")]
        private static extern uint SetVendorEQSetting32(byte[] DeviceName, byte RevertApply);

        /// <summary>
        /// Analog gain is a signed byte in both directions, written in place by the getter.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorAnalogGain")]
        private static extern uint GetVendorAnalogGain32(byte[] DeviceName, ref sbyte AnalogGain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorAnalogGain")]
        private static extern uint SetVendorAnalogGain32(byte[] DeviceName, sbyte AnalogGain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorTargetBank")]
        private static extern uint GetVendorTargetBank32(byte[] DeviceName, ref byte Bank);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorTargetBank")]
        private static extern uint SetVendorTargetBank32(byte[] DeviceName, byte Bank);

        /// <summary>
        /// Mac is a caller-supplied byte[] that the native side fills. Unlike GetDanteNetwork, it
        /// is not decoded to a string by the wrapper.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorHostMac")]
        private static extern uint GetVendorHostMac32(byte[] DeviceName, byte[] Mac);

        /// <summary>
        /// Addresses come back as UInt32 values through references, not as text. The wrapper
        /// applies no byte-order conversion to them.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorHostIP")]
        private static extern uint GetVendorHostIP32(byte[] DeviceName, ref byte Auto, ref UInt32 AutoIP, ref UInt32 ManualIP, ref UInt32 SubnetMak, ref UInt32 Gateway);

        /// <summary>
        /// Auto and the three addresses go out by value; AutoIP has no counterpart on the set side.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorHostIP")]
        private static extern uint SetVendorHostIP32(byte[] DeviceName, byte Auto, UInt32 ManualIP, UInt32 SubnetMak, UInt32 Gateway);
        #endregion
        /// <summary>
        /// Returns the level as a float straight from the native side, with no error code.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetSignalLevel")]
        private static extern float GetSignalLevel32(byte[] DeviceName, UInt16 Index);

        /// <summary>
        /// Takes no device name; the rediscovery request applies to the whole browse session
        /// started by StartBrowsing.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "BrowseRediscover")]
        private static extern uint BrowseRediscover32();
        #endregion

        #region 64bit
        /// <summary>
        /// The 64-bit declarations mirror the 32-bit ones exactly, with the same library name,
        /// entry point and signature. The managed code chooses between the two sets only by
        /// Environment.Is64BitProcess. Which native binary is actually loaded depends on the file
        /// the loader finds under the name DanteControlDll.dll. On x64 the StdCall setting has no
        /// effect, because that platform has a single calling convention.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartDapi")]
        private static extern uint StartDapi64();

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndDapi")]
        private static extern void EndDapi64();

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartBrowsing")]
        private static extern uint StartBrowsing64();

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndBrowsing")]
        private static extern void EndBrowsing64();

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartRouting")]
        private static extern uint StartRouting64(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndRouting")]
        private static extern void EndRouting64(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "StartConMon")]
        private static extern uint StartConMon64(byte[] DeviceName, UInt16 Port);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "EndConMon")]
        private static extern void EndConMon64(byte[] DeviceName);

        /// <summary>
        /// Same packed 32-byte-slot layout and BOOL-style return as the 32-bit
        /// GetDeviceInformation. GetDeviceInformation parses the buffer the same way whichever
        /// declaration filled it.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDeviceInformation")]
        private static extern bool GetDeviceInformation64(byte[] DeviceNames);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ChangeDeviceName")]
        private static extern uint ChangeDeviceName64(byte[] DeviceName, byte[] NewDeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDanteNetwork")]
        private static extern uint GetDanteNetwork64(byte[] DeviceName, byte[] IP, byte[] Mac, byte[] Speed, byte[] NetMask, byte[] Gateway, ref byte Auto);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetDanteIP")]
        private static extern uint SetDanteIP64(byte[] DeviceName, byte[] IP, byte[] NetMask, byte[] Gateway);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetDanteIPAuto")]
        private static extern uint SetDanteIPAuto64(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetNumRxChannels")]
        private static extern UInt16 GetNumRxChannels64(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetRxChannelName")]
        private static extern void GetRxChannelName64(byte[] DeviceName, UInt32 ChIndex, byte[] RxChName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetNumTxChannels")]
        private static extern UInt16 GetNumTxChannels64(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetTxChannelName")]
        private static extern void GetTxChannelName64(byte[] DeviceName, UInt32 ChIndex, byte[] TxChName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Subscribe")]
        private static extern uint Subscribe64(byte[] RxDeviceName, byte[] RxChName, byte[] TxDeviceName, byte[] TxChName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetSubscription")]
        private static extern void GetSubscription64(byte[] DeviceName, byte[] RxChName, byte[] Subscription, ref byte Status, ref UInt32 Multicast);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetTxCastFlow")]
        private static extern uint GetTxCastFlow64(byte[] DeviceName, byte[] TxChName, ref UInt16 FlowIndex);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetTxCastFlow")]
        private static extern uint SetTxCastFlow64(byte[] DeviceName, byte[] TxChName, byte Multicast);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetSignalRefLevel")]
        private static extern short GetSignalRefLevel64(byte[] DeviceName, UInt32 Index);

        /// <summary>
        /// Same parameter layout as the 32-bit GetDanteSRate. The six-element UInt32 array is
        /// pinned in the same way on either process width.
        /// </summary>
        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDanteSRate")]
        private static extern uint GetDanteSRate64(byte[] DeviceName, ref UInt16 Mode, ref UInt32 CurrentSRate, ref UInt32 NextSRate, ref UInt32 AvailCount, UInt32[] AvailSRates);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetDanteSRate")]
        private static extern uint SetDanteSRate64(byte[] DeviceName, UInt32 SRate);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDanteManfVersion")]
        private static extern uint GetDanteManfVersion64(byte[] DeviceName, byte[] ManufactureName, byte[] ModelName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDeviceLock")]
        private static extern uint GetDeviceLock64(byte[] DeviceName, ref byte Lock);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "IdentifyDevice")]
        private static extern uint IdentifyDevice64(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorStatus")]
        private static extern uint GetVendorStatus64(byte[] DeviceName, ref byte Status, ref byte Flag);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorPowerControl")]
        private static extern uint GetVendorPowerControl64(byte[] DeviceName, ref byte Control);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorPowerControl")]
        private static extern uint SetVendorPowerControl64(byte[] DeviceName, byte Control);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorReboot")]
        private static extern uint SetVendorReboot64(byte[] DeviceName);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorGroup")]
        private static extern uint GetVendorGroup64(byte[] DeviceName, byte[] Group);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorGroup")]
        private static extern uint SetVendorGroup64(byte[] DeviceName, byte[] Group);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorSetPosition")]
        private static extern uint GetVendorSetPosition64(byte[] DeviceName, ref byte SetPosition);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorSetPosition")]
        private static extern uint SetVendorSetPosition64(byte[] DeviceName, byte SetPosition);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorLedDisplay")]
        private static extern uint GetVendorLedDisplay64(byte[] DeviceName, ref byte OnOff);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorLedDisplay")]
        private static extern uint SetVendorLedDisplay64(byte[] DeviceName, byte OnOff);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorSystemVersion")]
        private static extern uint GetVendorSystemVersion64(byte[] DeviceName, ref UInt16 Major, ref UInt16 Minor);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorDanteVersion")]
        private static extern uint GetVendorDanteVersion64(byte[] DeviceName, ref byte Major, ref byte Minor);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorHostVersion")]
        private static extern uint GetVendorHostVersion64(byte[] DeviceName, ref byte Major, ref byte Minor);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorAudioSpec")]
        private static extern uint GetVendorAudioSpec64(byte[] DeviceName, ref byte AudioSpec);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorPresetMode")]
        private static extern uint GetVendorPresetMode64(byte[] DeviceName, ref byte PreseMode);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorBank")]
        private static extern uint GetVendorBank64(byte[] DeviceName, ref byte Bank);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorBank")]
        private static extern uint SetVendorBank64(byte[] DeviceName, byte Bank);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorFIRSelect")]
        private static extern uint GetVendorFIRSelect64(byte[] DeviceName, SByte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorFIRSelect")]
        private static extern uint SetVendorFIRSelect64(byte[] DeviceName, SByte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorFIRFilter")]
        private static extern uint GetVendorFIRFilter64(byte[] DeviceName, byte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorFIRFilter")]
        private static extern uint SetVendorFIRFilter64(byte[] DeviceName, byte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorTestTone")]
        private static extern uint GetVendorTestTone64(byte[] DeviceName, ref byte OnOff);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorTestTone")]
        private static extern uint SetVendorTestTone64(byte[] DeviceName, byte OnOff);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorDelay")]
        private static extern uint GetVendorDelay64(byte[] DeviceName, ref UInt16 Delay);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorDelay")]
        private static extern uint SetVendorDelay64(byte[] DeviceName, UInt16 Delay);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorEQValue")]
        private static extern uint GetVendorEQValue64(byte[] DeviceName, sbyte[] Data);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorEQValue")]
        private static extern uint SetVendorEQValue64(byte[] DeviceName, byte Fs, sbyte Gain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorEQValueAll")]
        private static extern uint SetVendorEQValueAll64(byte[] DeviceName, sbyte[] Gain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorEQSetting")]
        private static extern uint SetVendorEQSetting64(byte[] DeviceName, byte RevertApply);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorAnalogGain")]
        private static extern uint GetVendorAnalogGain64(byte[] DeviceName, ref sbyte AnalogGain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorAnalogGain")]
        private static extern uint SetVendorAnalogGain64(byte[] DeviceName, sbyte AnalogGain);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorTargetBank")]
        private static extern uint GetVendorTargetBank64(byte[] DeviceName, ref byte Bank);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorTargetBank")]
        private static extern uint SetVendorTargetBank64(byte[] DeviceName, byte Bank);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorHostMac")]
        private static extern uint GetVendorHostMac64(byte[] DeviceName, byte[] Mac);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetVendorHostIP")]
        private static extern uint GetVendorHostIP64(byte[] DeviceName, ref byte Auto, ref UInt32 AutoIP, ref UInt32 ManualIP, ref UInt32 SubnetMak, ref UInt32 Gateway);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetVendorHostIP")]
        private static extern uint SetVendorHostIP64(byte[] DeviceName, byte Auto, UInt32 ManualIP, UInt32 SubnetMak, UInt32 Gateway);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetSignalLevel")]
        private static extern float GetSignalLevel64(byte[] DeviceName, UInt16 Index);

        [DllImport("DanteControlDll.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "BrowseRediscover")]
        private static extern uint BrowseRediscover64();
        #endregion



        #endregion DanteControlDll


        // C#のStringはUnicode文字列なので、UTF-8に変換しつつ末尾にゼロ終端を付ける
        /// <summary>
        /// 指定した文字列をUTF-8のバイト配列に変換し、末尾にゼロ終端を付加します。
        /// </summary>
        /// <param name="Str">変換する文字列。</param>
        /// <returns>ゼロ終端付きのUTF-8文字列バイト配列</returns>
        private static byte[] GetStringToByteArray(string Str)
        {
            // UTF8.GetBytes throws ArgumentNullException for a null string, so any wrapper given a
            // null name throws here before reaching the native side. Example: "AB" encodes to the
            // two bytes {0x41, 0x42}.
            byte[] bytestr = System.Text.Encoding.UTF8.GetBytes( Str );
            System.Array.Resize( ref bytestr, bytestr.Length + 1);  // 要素を一つ拡張してその部分をゼロにすることでゼロ終端文字列にする。
            // Array.Resize creates a new zero-filled array, so the new last slot is already zero;
            // this store makes the terminator explicit. Example continued: {0x41, 0x42, 0x00}. An
            // empty string becomes the single byte {0x00}, and "あ" becomes three bytes plus the
            // zero, four in all.
            bytestr[bytestr.Length - 1] = 0;
            // A fresh array is returned on every call. Wrappers that retry call this once per
            // attempt, so each native call gets its own copy of the name.
            return bytestr;
        }

        /// <summary>
        /// 指定したバイト配列を文字列に変換します。
        /// GetDantNetWorkの結果などゼロ終端文字列を指定し、含まれているゼロから前のまでを文字列変換結果として返します。
        /// </summary>
        /// <param name="ByteArrayValue">変換したいゼロ終端文字列が入っているバイト配列。ゼロがなかった場合はエラー扱いでNULLを返します。</param>
        /// <returns>有効データ長の文字列</returns>
        public static string ByteArrayToString(byte[] ByteArrayValue)
        {
            // -1 means no terminator was found yet. Any found index is zero or more, so after the
            // scan the sign alone tells the two cases apart.
            int valid_str_len = -1;   // set -1
            // 有効文字を文字列を調べる
            for (int i = 0; i < ByteArrayValue.Length; ++i)
            {
                // Only the first zero counts, and bytes after it are ignored even when they are
                // nonzero. Example: {0x41, 0x42, 0x00, 0x43} stops at index 2.
                if (ByteArrayValue[i] == 0)
                {
                    // The index of the terminator equals the number of text bytes before it, so it
                    // is used directly as the copy length below.
                    valid_str_len = i;
                    break;
                }
            }

            // No zero anywhere, including a zero-length array, yields null. Callers that test with
            // string.IsNullOrEmpty, such as GetDeviceInformation, treat null and "" alike. A null
            // array throws at the Length access above.
            if (valid_str_len < 0)
            {
                return null;    // ByteArrayValueにゼロ終端文字列が含まれていなかったのでエラー
            }

            // A leading zero gives a zero-length copy and therefore "", not null. Example
            // continued: the two bytes {0x41, 0x42} are copied and later decode to "AB".
            byte[] valid_byte_array = new byte[valid_str_len];
            // Only the bytes before the terminator are decoded. Encoding.UTF8 replaces malformed
            // sequences with U+FFFD rather than throwing, so a buffer cut in the middle of a
            // multi-byte character still yields a string.
            System.Array.Copy(ByteArrayValue, 0, valid_byte_array, 0, valid_str_len);

            // ゼロ終端文字直前までをその文字列が相当するUTF-8文字列に変換して返す
            return System.Text.Encoding.UTF8.GetString(valid_byte_array);

        }

        /// <summary>
        /// Dante機器を制御のために必要なサーバー機能を開始します。
        /// 制御機能を使う前に必ず実施してください。
        /// </summary>
        /// <returns>DAPI_NO_ERRORで正常。それ以外はDapiErrorCodeのErrorCode一覧を参照</returns>
        public static DapiErrorCode StartDapi()
        {
            // Every public wrapper branches this way. The value cannot change during a process's
            // lifetime, so the same declaration set is used on every call.
            if (Environment.Is64BitProcess)
            {
                // Enum.ToObject does not check that the number is a defined DapiErrorCode member.
                // An unrecognised native code therefore still comes back as a DapiErrorCode
                // holding that number, and only an equality test against DAPI_NO_ERROR can tell it
                // from success.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartDapi64());
            }
            else
            {
                // Same conversion as the 64-bit branch, so callers see identical DapiErrorCode
                // values on either process width.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartDapi32());
            }
        }

        /// <summary>
        /// Dante機器を制御のために開始した各種サーバー機能を終了します。
        /// 制御機能を終了するとき、またはアプリケーション終了時に必ず実施してください。
        /// </summary>
        public static void EndDapi()
        {
            // Returns nothing, so a caller cannot learn from here whether shutdown succeeded.
            if (Environment.Is64BitProcess)
            {
                // Called with no arguments; sessions opened by StartRouting or StartConMon are not
                // ended by this wrapper itself.
                EndDapi64();
            }
            else
            {
                EndDapi32();
            }
        }

        /// <summary>
        /// デバイスのブラウズを開始します。
        /// ブラウズを停止したい場合は EndBrowsing を使用してください。
        /// </summary>
        /// <returns>DAPI_NO_ERRORで正常。それ以外はDapiErrorCodeのErrorCode一覧を参照</returns>
        public static DapiErrorCode StartBrowsing()
        {
            // Browsing fills the device list that GetDeviceInformation later reads, so it has to
            // run before that call can return names.
            if (Environment.Is64BitProcess)
            {
                // The raw uint becomes a DapiErrorCode with the same unchecked conversion used by
                // StartDapi.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartBrowsing64());
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartBrowsing32());
            }
        }

        /// <summary>
        /// デバイスのブラウズを停止します。
        /// </summary>
        public static void EndBrowsing()
        {
            // No return value, so a failed stop is not visible to the caller.
            if (Environment.Is64BitProcess)
            {
                EndBrowsing64();
            }
            else
            {
                EndBrowsing32();
            }
        }

        /// <summary>
        /// 指定したデバイスのルーティング情報の取得を開始します。
        /// </summary>
        /// <param name="DeviceName">ルーティングを開始するデバイス名</param>
        /// <returns>成功はDAPI_NO_ERROR、それ以外はErrorCode一覧を参照</returns>
        public static DapiErrorCode StartRouting(string DeviceName)
        {
            // The device name is encoded fresh for this call; the native side sees only its UTF-8
            // bytes up to the terminator.
            if (Environment.Is64BitProcess)
            {
                // A null DeviceName throws inside GetStringToByteArray before the native call is
                // made.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartRouting64(GetStringToByteArray(DeviceName)));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartRouting32(GetStringToByteArray(DeviceName)));
            }
        }

        /// <summary>
        /// 指定したデバイスのルーティング情報の取得を停止します。
        /// </summary>
        /// <param name="DeviceName">停止するDeviceNameを指定して呼び出し。</param>
        public static void EndRouting(string DeviceName)
        {
            // Identical C# strings produce identical UTF-8 bytes, so passing the same string given
            // to StartRouting gives the native side the same name.
            if (Environment.Is64BitProcess)
            {
                // No result is returned, whether or not a routing session for that name existed.
                EndRouting64(GetStringToByteArray(DeviceName));
            }
            else
            {
                EndRouting32(GetStringToByteArray(DeviceName));
            }
        }

        /// <summary>
        /// 指定したデバイスとの管理セッションを開始します。
        /// 管理セッションの使用が無くなった際、EndConMonにてセッションの終了をDapi機能に通知してください。
        /// </summary>
        /// <param name="DeviceName">セッションを開始するデバイス名</param>
        /// <param name="Port">UDPポート番号</param>
        /// <returns>成功の場合、DAPI_NO_ERRORが戻ります。それ以外はErrorCode一覧を参照</returns>
        public static DapiErrorCode StartConMon(string DeviceName, UInt16 Port)
        {
            // Port is forwarded unchanged as UInt16, so any value from 0 to 65535 reaches the
            // native side without checking.
            if (Environment.Is64BitProcess)
            {
                // Returns the native result converted to DapiErrorCode; the session is only usable
                // when this is DAPI_NO_ERROR.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartConMon64(GetStringToByteArray(DeviceName), Port));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), StartConMon32(GetStringToByteArray(DeviceName), Port));
            }
        }

        /// <summary>
        /// 管理セッションの使用が無くなった際、終了をDapi機能に通知してください。
        /// </summary>
        /// <param name="DeviceName">セッションを終了するデバイス名</param>
        public static void EndConMon(string DeviceName)
        {
            // Mirrors StartConMon but takes no port and returns nothing.
            if (Environment.Is64BitProcess)
            {
                EndConMon64(GetStringToByteArray(DeviceName));
            }
            else
            {
                EndConMon32(GetStringToByteArray(DeviceName));
            }
        }

        /// <summary>
        /// 本ネットワーク上のデバイスリストを取得します。
        /// </summary>
        /// <param name="DeviceList">DeviceName 一覧</param>
        /// <returns>結果 成功で true</returns>
        public static bool GetDeviceInformation(List<string> DeviceList)
        {
            // result carries only the native success flag. The list below is rebuilt from the
            // buffer whatever that flag is. Because the buffer starts zeroed, a call that writes
            // nothing leaves DeviceList empty.
            bool result;
            // new byte[] is zero-filled, and that is what lets slots the native side did not touch
            // read back as empty names.
            byte[] DeviceNames = new byte[MaxDanteDeviceNum * (MaxNameLength + 1)];     // 1024 * (31 + 1)バイトの一次元配列を作り、31バイトずつ32バイトで区切っていく
            // Both declarations fill the same managed buffer; only the declaration used differs.
            if (Environment.Is64BitProcess)
            {
                result = GetDeviceInformation64(DeviceNames);
            }
            else
            {
                result = GetDeviceInformation32(DeviceNames);
            }

            // API結果への操作ここから
            DeviceList.Clear();     // 本体で文字列変換しているので、とにかく最初に消して、本体で追加していくだけにする
            // Walks at most 1024 slots, where slot k starts at byte k × 32. Example: the third
            // name (loopcnt 2) is copied from bytes 64 to 95.
            for (int loopcnt = 0; loopcnt < MaxDanteDeviceNum; ++loopcnt)
            {
                // A new 32-byte array for each slot, fully overwritten by the copy below, so no
                // bytes from the previous slot remain.
                byte[] DevName = new byte[MaxNameLength + 1]; // バイト配列から抜いた文字列を格納するバイト配列

                // DevName.Length is 32, so the offset is loopcnt × 32 and the copy never reads
                // past the buffer. The last slot, 1023, covers bytes 32736 to 32767.
                Array.Copy(DeviceNames, loopcnt * DevName.Length, DevName, 0, DevName.Length);

                // デバイス名がからっぽだったら、もう見つからないので返す     // どうせからっぽしかないけど念のため　NULL終端文字単発、とかもチェックに含める
                if ( string.IsNullOrEmpty(ByteArrayToString(DevName)))
                {
                    // The first empty slot ends the scan, so names after a gap are never read. A
                    // slot with no zero in its 32 bytes decodes to null and also ends the scan.
                    // Each kept slot is decoded twice, once for this test and once more for Add.
                    break;
                }

                // 見つかったデバイス名を追加で登録する
                DeviceList.Add(ByteArrayToString(DevName));
            }
            // API結果への操作ここまで

            return result;
        }

        // ChangeDeviceName
        /// <summary>
        /// ネットワーク上のデバイス名を変更します。
        /// </summary>
        /// <param name="DeviceName">変更を適用する対象のDante機器のDeviceName</param>
        /// <param name="NewDeviceName">変更する名前。</param>
        /// <returns>通った場合、DAPI_NO_ERRORが戻ります。それ以外はErrorCode一覧を参照</returns>
        public static DapiErrorCode ChangeDeviceName(string DeviceName, string NewDeviceName)
        {
            // Both names are encoded separately; the native side receives the current name first
            // and the new one second.
            if (Environment.Is64BitProcess)
            {
                // Returns the native result unchanged apart from the enum conversion. The new name
                // is not checked against MaxNameLength here.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), ChangeDeviceName64(GetStringToByteArray(DeviceName), GetStringToByteArray(NewDeviceName)));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), ChangeDeviceName32(GetStringToByteArray(DeviceName), GetStringToByteArray(NewDeviceName)));
            }
        }

        /// <summary>
        /// 指定したDeviceNameを持つデバイスのネットワーク情報を取得します。
        /// 失敗時は各文字列に空文字を設定します。
        /// </summary>
        /// <param name="DeviceName">取得対象デバイス名</param>
        /// <param name="IP">指定デバイスの現在のIPアドレス</param>
        /// <param name="Mac">指定デバイスのMAC アドレス</param>
        /// <param name="Speed">指定デバイスのネットワークスピード</param>
        /// <param name="NetMask">指定デバイスのネットマスク値</param>
        /// <param name="Gateway">指定デバイスのゲートウェイIPアドレス</param>
        /// <param name="Auto">0=固定IPで動作中, 1=オートIPで動作中</param>
        /// <returns>読み出し成否</returns>
        public static DapiErrorCode GetDanteNetwork(string DeviceName, out string IP, out string Mac, out string Speed, out string NetMask, out string Gateway, ref byte Auto)
        {
            // 30-byte output buffers, one per field. If the native side leaves no zero byte in a
            // buffer, the matching output string is null.
            byte[] IPAddress = new byte[30];
            byte[] MacAddr = new byte[30];
            byte[] NetSpeed = new byte[30];
            byte[] NetmaskVal = new byte[30];
            byte[] GatewayVal = new byte[30];

            // Set from one call only; this method has no retry loop.
            DapiErrorCode dret;
            if (Environment.Is64BitProcess)
            {
                // Auto is passed straight through by reference, so the native side writes the
                // caller's variable in place.
                dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDanteNetwork64(GetStringToByteArray(DeviceName), IPAddress, MacAddr, NetSpeed, NetmaskVal, GatewayVal, ref Auto));
            }
            else
            {
                dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDanteNetwork32(GetStringToByteArray(DeviceName), IPAddress, MacAddr, NetSpeed, NetmaskVal, GatewayVal, ref Auto));
            }

            // Strings are decoded only on success. On any other code all five outputs become empty
            // strings, so callers never see partly filled buffers. Auto is not reset on failure
            // and keeps whatever value it holds after the native call.
            if (dret == DapiErrorCode.DAPI_NO_ERROR)
            {
                // Even on success an output is null rather than empty if its 30-byte buffer
                // contains no zero byte.
                IP = ByteArrayToString(IPAddress);
                Mac = ByteArrayToString(MacAddr);
                Speed = ByteArrayToString(NetSpeed);
                NetMask = ByteArrayToString(NetmaskVal);
                Gateway = ByteArrayToString(GatewayVal);
            }
            else
            {
                // Empty strings, not null, so out parameters are always assigned and callers can
                // display them directly after a failure.
                IP = "";
                Mac = "";
                Speed = "";
                NetMask = "";
                Gateway = "";
            }

            // The code is returned as converted, so callers test it against DAPI_NO_ERROR before
            // trusting the strings.
            return dret;

        }

        /// <summary>
        /// デバイスに対してIPアドレスを設定します。
        /// </summary>
        /// <param name="DeviceName">設定を適用するデバイス名</param>
        /// <param name="IP">設定するIPアドレス</param>
        /// <param name="NetMask">設定するネットマスク</param>
        /// <param name="Gateway">設定するゲートウェイIPアドレス</param>
        /// <returns></returns>
        public static DapiErrorCode SetDanteIP(string DeviceName, string IP, string NetMask, string Gateway)
        {
            // All four strings are sent as zero-terminated UTF-8 text. No address format is
            // checked before the call, so malformed text reaches the native side as given.
            if (Environment.Is64BitProcess)
            {
                // Four separate encodings are made for one call; a null in any of them throws
                // before the native call.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetDanteIP64(GetStringToByteArray(DeviceName), GetStringToByteArray(IP), GetStringToByteArray(NetMask), GetStringToByteArray(Gateway)));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetDanteIP32(GetStringToByteArray(DeviceName), GetStringToByteArray(IP), GetStringToByteArray(NetMask), GetStringToByteArray(Gateway)));
            }
        }

        /// <summary>
        /// IPアドレスを自動に設定します。
        /// </summary>
        /// <param name="DeviceName">設定を適用するデバイス名</param>
        /// <returns></returns>
        public static DapiErrorCode SetDanteIPAuto(string DeviceName)
        {
            // Only the device name is sent; the IP, netmask and gateway are not supplied for
            // automatic addressing.
            if (Environment.Is64BitProcess)
            {
                // The result is converted to DapiErrorCode in the same unchecked way as the other
                // setters.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetDanteIPAuto64(GetStringToByteArray(DeviceName)));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetDanteIPAuto32(GetStringToByteArray(DeviceName)));
            }
        }

        /// <summary>
        /// 指定したDeviceNameの受信チャンネルの総数
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <returns>チャンネル数</returns>
        public static UInt16 GetNumRxChannels(string DeviceName)
        {
            // The channel count comes back unchanged from the native call as UInt16, with no error
            // code from this entry point.
            if (Environment.Is64BitProcess)
            {
                // Indices from 0 up to one less than this count are what callers pass as ChIndex
                // to GetRxChannelName.
                return GetNumRxChannels64(GetStringToByteArray(DeviceName));
            }
            else
            {
                return GetNumRxChannels32(GetStringToByteArray(DeviceName));
            }
        }

        /// <summary>
        /// 指定したDeviceNameとチャンネル番号（このAPIでのindex）からRxChNameを取得
        /// </summary>
        /// <param name="DeviceName">デバイス名</param>
        /// <param name="ChIndex">取得対象のチャンネル番号</param>
        /// <param name="RxChName">受信チャンネルの名称</param>
        public static void GetRxChannelName(string DeviceName, uint ChIndex, out string RxChName)
        {
            // 32-byte buffer (MaxNameLength + 1), zeroed at allocation. If the native call writes
            // nothing, the result is an empty string.
            byte[] RxChNameByte = new byte[MaxNameLength + 1];
            if (Environment.Is64BitProcess)
            {
                // ChIndex goes out as UInt32 and is not checked against GetNumRxChannels here.
                GetRxChannelName64(GetStringToByteArray(DeviceName), ChIndex, RxChNameByte);
            }
            else
            {
                GetRxChannelName32(GetStringToByteArray(DeviceName), ChIndex, RxChNameByte);
            }
            // Decoded unconditionally, since the native function returns nothing. An untouched
            // buffer yields "" and a buffer without a zero yields null.
            RxChName = ByteArrayToString(RxChNameByte);
        }

        /// <summary>
        /// 指定したDeviceNameの送信チャンネルの総数
        /// </summary>
        /// <param name="DeviceName">送信チャンネル数を取得するデバイス名</param>
        /// <returns>送信チャンネル数</returns>
        public static UInt16 GetNumTxChannels(string DeviceName)
        {
            // Same shape as GetNumRxChannels but for transmit channels; the count is returned
            // directly with no error code.
            if (Environment.Is64BitProcess)
            {
                // A null name throws while it is encoded, before the native call.
                return GetNumTxChannels64(GetStringToByteArray(DeviceName));
            }
            else
            {
                return GetNumTxChannels32(GetStringToByteArray(DeviceName));
            }
        }

        /// <summary>
        /// 指定したDeviceNameと送信チャンネル番号からTxChNameを取得
        /// </summary>
        /// <param name="DeviceName">デバイス名</param>
        /// <param name="ChIndex">送信チャンネルのインデックス</param>
        /// <param name="TxChName">送信チャンネルの名称</param>
        public static void GetTxChannelName(string DeviceName, uint ChIndex, out string TxChName)
        {
            // 32-byte buffer zeroed at allocation, so a missing write decodes to "".
            byte[] TxChNameByte = new byte[MaxNameLength + 1];
            if (Environment.Is64BitProcess)
            {
                // ChIndex is forwarded unchanged; its valid range comes from GetNumTxChannels.
                GetTxChannelName64(GetStringToByteArray(DeviceName), ChIndex, TxChNameByte);
            }
            else
            {
                GetTxChannelName32(GetStringToByteArray(DeviceName), ChIndex, TxChNameByte);
            }
            // As with receive channels, the name is decoded whatever happened, because the native
            // function gives no status.
            TxChName = ByteArrayToString(TxChNameByte);
        }

        /// <summary>
        /// 受信チャンネルを送信デバイスのチャンネルに登録する
        /// </summary>
        /// <param name="RxDeviceName">購読側のデバイス名</param>
        /// <param name="RxChName">受信チャンネル名</param>
        /// <param name="TxDeviceName">発行側</param>
        /// <param name="TxChName">送信チャンネル名</param>
        /// <returns>DAPI_NO_ERRORで正常</returns>
        public static DapiErrorCode Subscribe(string RxDeviceName, string RxChName, string TxDeviceName, string TxChName)
        {
            // Four names are encoded separately. The receiving device and channel come first and
            // the transmitting pair second, matching the native parameter order.
            if (Environment.Is64BitProcess)
            {
                // The result is a DapiErrorCode; there is no retry loop around this call.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), Subscribe64(GetStringToByteArray(RxDeviceName), GetStringToByteArray(RxChName), GetStringToByteArray(TxDeviceName), GetStringToByteArray(TxChName)));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), Subscribe32(GetStringToByteArray(RxDeviceName), GetStringToByteArray(RxChName), GetStringToByteArray(TxDeviceName), GetStringToByteArray(TxChName)));
            }
        }

        /// <summary>
        /// 指定したデバイスの受信チャンネルの購読情報を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="RxChName"></param>
        /// <param name="Subscription"></param>
        /// <param name="Status"></param>
        /// <param name="Multicast"></param>
        public static void GetSubscription(string DeviceName, string RxChName, out string Subscription, ref byte Status, ref UInt32 Multicast)
        {
            // 65 bytes: 31 + 1 + 1 + 32. The whole buffer is decoded as one string up to its first
            // zero.
            byte[] SubscriptionByte = new byte[MaxNameLength + 1 + 1 + 32];    // RxdevName
            if (Environment.Is64BitProcess)
            {
                // Status and Multicast are written in place through their references by the native
                // side.
                GetSubscription64(GetStringToByteArray(DeviceName), GetStringToByteArray(RxChName), SubscriptionByte, ref Status, ref Multicast);
            }
            else
            {
                GetSubscription32(GetStringToByteArray(DeviceName), GetStringToByteArray(RxChName), SubscriptionByte, ref Status, ref Multicast);
            }
            // Decoded whatever happened, since the native call returns nothing. An untouched
            // buffer gives "".
            Subscription = ByteArrayToString(SubscriptionByte);
        }

        /// <summary>
        /// 指定したDeviceNameと送信チャンネルのマルチキャストフロー指定値を取得
        /// </summary>
        /// <param name="DeviceName">マルチキャストフローを取得するデバイス名</param>
        /// <param name="TxChName">取得したい送信チャンネル名</param>
        /// <param name="FlowIndex">マルチキャストのフロー値</param>
        /// <returns>戻り値が0以外でtrue</returns>
        public static bool GetTxCastFlow(string DeviceName, string TxChName, ref UInt16 FlowIndex)
        {
            // Holds the raw native result, which this method turns into a bool instead of
            // converting it to DapiErrorCode.
            uint success;
            if (Environment.Is64BitProcess)
            {
                // FlowIndex is passed by reference, so the native side writes the caller's
                // variable directly.
                success = GetTxCastFlow64(GetStringToByteArray(DeviceName), GetStringToByteArray(TxChName), ref FlowIndex);
            }
            else
            {
                success = GetTxCastFlow32(GetStringToByteArray(DeviceName), GetStringToByteArray(TxChName), ref FlowIndex);
            }
            // Any nonzero value becomes true. Example: 1 gives true, 0 gives false, and 5 also
            // gives true.
            return success != 0;
        }

        /// <summary>
        /// 指定したDeviceNameと送信チャンネルのマルチキャストフロー指定値を設定
        /// </summary>
        /// <param name="DeviceName">マルチキャストフローを設定するデバイス名</param>
        /// <param name="TxChName">変更する送信チャンネルの名称</param>
        /// <param name="Multicast">マルチキャスト指定値</param>
        /// <returns></returns>
        public static DapiErrorCode SetTxCastFlow(string DeviceName, string TxChName, Byte Multicast)
        {
            // Stored before returning; behaviour is the same as returning directly as the other
            // setters do.
            DapiErrorCode dret;
            if (Environment.Is64BitProcess)
            {
               // Multicast is a single byte sent unchanged; the channel is named by string, not by
               // index.
               dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetTxCastFlow64(GetStringToByteArray(DeviceName), GetStringToByteArray(TxChName), Multicast));
            }
            else
            {
               dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetTxCastFlow32(GetStringToByteArray(DeviceName), GetStringToByteArray(TxChName), Multicast));
            }
            // No retry loop, so this is the result of exactly one native call.
            return dret;
        }

        /// <summary>
        /// 指定したDeviceNameのチャンネルの参照レベルを取得
        /// </summary>
        /// <param name="DeviceName">DeviceName</param>
        /// <param name="Index">チャンネルのインデックス番号</param>
        /// <returns>参照レベル値</returns>
        public static Int16 GetSignalRefLevel(string DeviceName, uint Index)
        {
            // The short result is returned without conversion. The uint Index is forwarded as
            // UInt32 unchanged.
            if (Environment.Is64BitProcess)
            {
                // No error code is available, so the returned level is all the caller gets.
                return GetSignalRefLevel64(GetStringToByteArray(DeviceName), Index );
            }
            else
            {
                return GetSignalRefLevel32(GetStringToByteArray(DeviceName), Index);
            }
        }

        /// <summary>
        /// 指定したデバイスのクロック情報を取得
        /// </summary>
        /// <param name="DeviceName">サンプルレートを取得するデバイスの名称。存在しないインスタンスだとDAPI_NO_ERROR以外が返る</param>
        /// <param name="Mode">クロックソース</param>
        /// <param name="CurrSRate">現在のサンプルレート</param>
        /// <param name="NextSRate">次に動作するサンプルレート（読み出しタイミングによっては現在のサンプルレートと一致する）</param>
        /// <param name="AvailSRates">利用可能なサンプルレート</param>
        /// <returns>DAPI_NO_ERRORで正常</returns>
        public static DapiErrorCode GetDanteSRate(string DeviceName, ref UInt16 Mode, ref UInt32 CurrSRate, ref UInt32 NextSRate, List<uint> AvailSRates)
        {
            // Starts at 0, so the copy loop adds nothing if the native side never sets the count.
            uint AvailCount = 0;
            // Six slots (MaxDanteAvailSRatesNum). The native side has to stay within these six
            // entries, because the managed array has no room beyond them.
            UInt32[] AvailSRatesArray = new UInt32[MaxDanteAvailSRatesNum];

            DapiErrorCode dret;
            // retrycnt counts finished attempts. With RetryMaxCnt = 0 the do-while runs exactly
            // once: after the first call ++retrycnt gives 1, and 1 < 0 is false. With RetryMaxCnt
            // = 3 it would run up to three times, stopping when ++retrycnt reaches 3, or earlier
            // on DAPI_NO_ERROR.
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The name is encoded again on each pass. Mode, CurrSRate, NextSRate and
                    // AvailCount are rewritten in place on every attempt, so after a failure they
                    // hold whatever the last attempt left.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDanteSRate64(GetStringToByteArray(DeviceName), ref Mode, ref CurrSRate, ref NextSRate, ref AvailCount, AvailSRatesArray));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDanteSRate32(GetStringToByteArray(DeviceName), ref Mode, ref CurrSRate, ref NextSRate, ref AvailCount, AvailSRatesArray));
                }
                // Success leaves the loop at once, so a later attempt can never overwrite good
                // output.
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    // Leaving here skips the retry counter increment; the loop condition is only
                    // evaluated after a failed attempt.
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            // 受信成功した場合のみ利用可能なサンプルレートのリストを更新する
            if (dret == DapiErrorCode.DAPI_NO_ERROR)
            {
                // Cleared only on success, so a failed call leaves the caller's previous list as
                // it was.
                AvailSRates.Clear();
                // Bounded by both the reported count and the array length. Example: AvailCount 3
                // adds entries 0 to 2, while AvailCount 9 adds only the six entries that fit.
                for (uint cnt = 0; cnt < AvailCount && cnt < AvailSRatesArray.Length; ++cnt)
                {
                    AvailSRates.Add( AvailSRatesArray[cnt] );
                }
            }

            // The returned code is the one from the last attempt, which with RetryMaxCnt = 0 is
            // the only attempt.
            return dret;
        }

        /// <summary>
        /// 対象機器のサンプルレートを設定します。
        /// </summary>
        /// <param name="DeviceName">DeviceName</param>
        /// <param name="SRate">設定したいサンプルレートの値</param>
        /// <returns></returns>
        public static DapiErrorCode SetDanteSRate(string DeviceName, uint SRate)
        {
            // SRate goes out unchanged; this wrapper does not check it against the rates that
            // GetDanteSRate reports.
            if (Environment.Is64BitProcess)
            {
                // One call with no retry loop, so a transient failure is returned straight to the
                // caller.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetDanteSRate64(GetStringToByteArray(DeviceName), SRate));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetDanteSRate32(GetStringToByteArray(DeviceName), SRate));
            }
        }

        /// <summary>
        /// メーカ名、モデル名を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="ManufactureName"></param>
        /// <param name="ModelName"></param>
        /// <returns></returns>
        public static DapiErrorCode GetDanteManfVersion(string DeviceName, out string ManufactureName, out string ModelName)
        {
            // 64-byte buffers (31 + 33) for each name, zeroed at allocation.
            byte[] ManufactureNamebyte = new byte[MaxNameLength + 33];
            byte[] ModelNamebyte = new byte[MaxNameLength + 33];

            DapiErrorCode dret;
            // Same single-pass loop as GetDanteSRate: with RetryMaxCnt = 0 the body runs once.
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Both buffers are reused across attempts, so a later pass overwrites what an
                    // earlier failed pass wrote.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDanteManfVersion64(GetStringToByteArray(DeviceName), ManufactureNamebyte, ModelNamebyte));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDanteManfVersion32(GetStringToByteArray(DeviceName), ManufactureNamebyte, ModelNamebyte));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            // 結果返却もサンプルレートと同じやり方で
            if (dret == DapiErrorCode.DAPI_NO_ERROR)
            {
                // On success each name can still be null if its 64-byte buffer has no zero byte.
                ManufactureName = ByteArrayToString(ManufactureNamebyte);
                ModelName = ByteArrayToString(ModelNamebyte);
            }
            else
            {
                // On failure both become "", so the out parameters are always assigned.
                ManufactureName = "";
                ModelName = "";
            }

            return dret;
        }

        /// <summary>
        /// 指定したデバイスがすでにロックされているかどうかを取得
        /// </summary>
        /// <param name="DeviceName">DeviceName</param>
        /// <param name="Lock">0=ロックされていない, 1=ロックされている</param>
        /// <returns></returns>
        public static DapiErrorCode GetDeviceLock(string DeviceName, ref byte Lock)
        {
            // Lock is written in place by the native side on each attempt. It is returned to the
            // caller as is, with no conversion.
            DapiErrorCode dret;
            // Starts at 0 and is checked only after a failed attempt, giving one call while
            // RetryMaxCnt is 0.
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The name is encoded again inside the loop on every pass.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDeviceLock64(GetStringToByteArray(DeviceName), ref Lock));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetDeviceLock32(GetStringToByteArray(DeviceName), ref Lock));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            // Returns the code from the last attempt, whichever branch made it.
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスを識別表示させる
        /// </summary>
        /// <param name="DeviceName">指定した機器デバイスのデバイス名</param>
        public static DapiErrorCode IdentifyDevice(string DeviceName)
        {
            // Takes only a name and returns only a code; any effect on the device comes entirely
            // from the native side.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Each attempt sends a fresh encoding of the same name.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), IdentifyDevice64(GetStringToByteArray(DeviceName)));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), IdentifyDevice32(GetStringToByteArray(DeviceName)));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            // DAPI_NO_ERROR here means the native call accepted the request; the wrapper has
            // nothing else to report.
            return dret;
        }
        #region Vendor
        /// <summary>
        /// 指定したデバイスのステータスを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Status"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorStatus(string DeviceName, ref byte Status, ref byte Flag)
        {
            // Status and Flag are both single bytes written in place. A successful attempt ends
            // the loop before they could be rewritten.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Both references are handed through on every attempt, so a failed attempt may
                    // leave partial values for the next one to overwrite.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorStatus64(GetStringToByteArray(DeviceName), ref Status, ref Flag));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorStatus32(GetStringToByteArray(DeviceName), ref Status, ref Flag));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            // The caller's Status and Flag are valid only when this is DAPI_NO_ERROR; no reset
            // happens on failure.
            return dret;

        }

        /// <summary>
        /// 指定したデバイスのパワーコントロールを取得する
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Control">パワーコントロール値</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorPowerControl(string DeviceName, ref byte Control)
        {
            // Control is read in place; on failure it keeps whatever the native call left there.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Same single-attempt loop under RetryMaxCnt = 0 as the other vendor getters.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorPowerControl64(GetStringToByteArray(DeviceName), ref Control));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorPowerControl32(GetStringToByteArray(DeviceName), ref Control));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのパワーコントロールを設定する
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Control"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorPowerControl(string DeviceName, Byte Control)
        {
            // Control is sent by value, unchanged, on every attempt.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // A retried set would resend the same Control value, which only matters if
                    // RetryMaxCnt is raised above 1.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorPowerControl64(GetStringToByteArray(DeviceName), Control));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorPowerControl32(GetStringToByteArray(DeviceName), Control));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスを再起動
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorReboot(string DeviceName)
        {
            // Only the name is sent. With a retry limit above 1, a failed attempt would resend the
            // request.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The result is converted to DapiErrorCode; nothing else comes back from the
                    // native side.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorReboot64(GetStringToByteArray(DeviceName)));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorReboot32(GetStringToByteArray(DeviceName)));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのグループ名を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Group"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorGroup(string DeviceName, Byte[] Group)
        {
            // Group is owned and sized by the caller. This method neither allocates nor checks its
            // length, so it has to be large enough for whatever the native side writes.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The caller's array is pinned and filled in place. It is not decoded to a
                    // string here, unlike the names from GetDanteManfVersion.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorGroup64(GetStringToByteArray(DeviceName), Group));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorGroup32(GetStringToByteArray(DeviceName), Group));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }
        /// <summary>
        /// 指定したデバイスのグループ名を設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Group">設定値を格納した配列</param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorGroup(string DeviceName, Byte[] Group)
        {
            // Group is sent as given and does not pass through GetStringToByteArray, so no
            // terminator is appended here, unlike DeviceName.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The same array is sent unchanged on each attempt.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorGroup64(GetStringToByteArray(DeviceName), Group));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorGroup32(GetStringToByteArray(DeviceName), Group));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }
        /// <summary>
        /// 指定したデバイスのSetPosition値を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="SetPosition">受信値</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorSetPosition(string DeviceName, ref Byte SetPosition)
        {
            // SetPosition is a single byte written through its reference.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The reference is passed on every attempt, so only the final attempt's write
                    // survives.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorSetPosition64(GetStringToByteArray(DeviceName), ref SetPosition));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorSetPosition32(GetStringToByteArray(DeviceName), ref SetPosition));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのSetPosition値を設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="SetPosition"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorSetPosition(string DeviceName, Byte SetPosition)
        {
            // SetPosition is sent by value, unchanged.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // With RetryMaxCnt = 0 this is one call; a raised limit would resend the same
                    // byte after a failure.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorSetPosition64(GetStringToByteArray(DeviceName), SetPosition));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorSetPosition32(GetStringToByteArray(DeviceName), SetPosition));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのLED表示設定を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="OnOff">LED表示設定値</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorLedDisplay(string DeviceName, ref Byte OnOff)
        {
            // OnOff receives the setting through its reference; the wrapper does not interpret its
            // value.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Single pass under RetryMaxCnt = 0.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorLedDisplay64(GetStringToByteArray(DeviceName), ref OnOff));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorLedDisplay32(GetStringToByteArray(DeviceName), ref OnOff));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのLED表示を設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="OnOff">設定値</param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorLedDisplay(string DeviceName, Byte OnOff)
        {
            // OnOff is forwarded as one byte with no range check.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The conversion to DapiErrorCode is the only processing done on the result.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorLedDisplay64(GetStringToByteArray(DeviceName), OnOff));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorLedDisplay32(GetStringToByteArray(DeviceName), OnOff));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのシステムのメジャーとマイナーのバージョン値を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Major"></param>
        /// <param name="Minor"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorSystemVersion(string DeviceName, ref ushort Major, ref ushort Minor)
        {
            // dret ends up holding the last attempt's code, while Major and Minor are rewritten by
            // each attempt.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Major and Minor are 16-bit and come back in the opposite byte order from
                    // what this process reads, so they are swapped below.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorSystemVersion64(GetStringToByteArray(DeviceName), ref Major, ref Minor));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorSystemVersion32(GetStringToByteArray(DeviceName), ref Major, ref Minor));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    // Breaking on success still runs the byte swap below, because the swap sits
                    // after the loop.
                    break;
                }
            } while (++retrycnt < RetryMaxCnt);

            // バイト順が逆になるので反転する
            Major = BitConverter.ToUInt16(BitConverter.GetBytes(Major).Reverse<byte>().ToArray<byte>());
            // Each value has its two bytes swapped by a round trip through BitConverter: GetBytes,
            // reverse, then ToUInt16. Example: 0x0102 (258) becomes 0x0201 (513), and 0x0003
            // becomes 0x0300 (768). Major is swapped the same way on the line above. The swap runs
            // after the loop whatever dret is.
            Minor = BitConverter.ToUInt16(BitConverter.GetBytes(Minor).Reverse<byte>().ToArray<byte>());
            // Returns the code of the last attempt; the swapped Major and Minor are in the
            // caller's variables.
            return dret;
        }

        /// <summary>
        /// 指定したデバイスで使うDanteファームのバージョンを取得するAPI
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Major"></param>
        /// <param name="Minor"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorDanteVersion(string DeviceName, ref byte Major, ref byte Minor)
        {
            // Major and Minor are single bytes here, so unlike GetVendorSystemVersion no byte swap
            // is needed or applied.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Both references are filled in place by the native side.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorDanteVersion64(GetStringToByteArray(DeviceName), ref Major, ref Minor));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorDanteVersion32(GetStringToByteArray(DeviceName), ref Major, ref Minor));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのホストのバージョンを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Major"></param>
        /// <param name="Minor"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorHostVersion(string DeviceName, ref byte Major, ref byte Minor)
        {

            // Byte-sized version parts, as in GetVendorDanteVersion, so no byte-order conversion
            // follows.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The single-pass loop behaves like the other vendor getters.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorHostVersion64(GetStringToByteArray(DeviceName), ref Major, ref Minor));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorHostVersion32(GetStringToByteArray(DeviceName), ref Major, ref Minor));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定したデバイスのシステムのオーディオの基本的な情報を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="AudioSpec"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorAudioSpec(string DeviceName, ref byte AudioSpec)
        {
            // Calls the native function once with no retry loop. While RetryMaxCnt is 0 this
            // matches the looping methods, but raising RetryMaxCnt would not add retries here.
            if (Environment.Is64BitProcess)
            {
                // AudioSpec is written through its reference, and the raw code is converted to
                // DapiErrorCode.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorAudioSpec64(GetStringToByteArray(DeviceName), ref AudioSpec));
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorAudioSpec32(GetStringToByteArray(DeviceName), ref AudioSpec));
            }
        }

        /// <summary>
        /// 指定したデバイスのプリセットモードを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="PresetMode"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorPresetMode(string DeviceName, ref byte PresetMode)
        {
            // PresetMode is a byte filled in place; the native parameter is spelled PreseMode but
            // is the same value.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // One attempt under the current retry limit.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorPresetMode64(GetStringToByteArray(DeviceName), ref PresetMode));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorPresetMode32(GetStringToByteArray(DeviceName), ref PresetMode));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスの現在のバンクを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Bank">取得したバンクが入ります</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorBank(string DeviceName, ref Byte Bank)
        {
            // Bank comes back by reference as a single byte.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Each attempt passes the same reference, so the caller sees the last
                    // attempt's write.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorBank64(GetStringToByteArray(DeviceName), ref Bank));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorBank32(GetStringToByteArray(DeviceName), ref Bank));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスの現在のバンクを設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Bank"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorBank(string DeviceName, Byte Bank)
        {
            // Bank is sent by value, with no check against any range here.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The result converts to DapiErrorCode as in every other setter.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorBank64(GetStringToByteArray(DeviceName), Bank));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorBank32(GetStringToByteArray(DeviceName), Bank));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのフィルタ選択状態を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Data">設定値が格納される配列</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorFIRSelect(string DeviceName, SByte[] Data)
        {
            // Data is a caller-owned signed array filled in place. Its length is not checked, so
            // it must hold as many entries as the native side writes.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The array is pinned for the call, so the native writes are visible in Data
                    // once it returns.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorFIRSelect64(GetStringToByteArray(DeviceName), Data));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorFIRSelect32(GetStringToByteArray(DeviceName), Data));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのフィルタ選択状態を設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorFIRSelect(string DeviceName, SByte[] Data)
        {
            // Data is sent as given; the native side reads it through the pinned pointer.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The same array is sent again if a retry ever runs.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorFIRSelect64(GetStringToByteArray(DeviceName), Data));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorFIRSelect32(GetStringToByteArray(DeviceName), Data));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのフィルタデータを取得します。
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorFIRFilter(string DeviceName, Byte[] Data)
        {
            // Data is a caller-sized unsigned byte array filled by the native side.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // No length check or copy occurs; the caller's array itself is what the native
                    // side writes.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorFIRFilter64(GetStringToByteArray(DeviceName), Data));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorFIRFilter32(GetStringToByteArray(DeviceName), Data));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのフィルタデータを設定します。
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorFIRFilter(string DeviceName, Byte[] Data)
        {
            // Sends the caller's filter bytes exactly as supplied.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Single attempt under RetryMaxCnt = 0; the result is the only status
                    // available.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorFIRFilter64(GetStringToByteArray(DeviceName), Data));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorFIRFilter32(GetStringToByteArray(DeviceName), Data));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのテストトーンのオンオフを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="TestTone">テストトーンのOn/Offの読み取り結果</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorTestTone(string DeviceName, ref Byte TestTone)
        {
            // TestTone is read through its reference; the native parameter is named OnOff.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // One pass, with the byte written in place.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorTestTone64(GetStringToByteArray(DeviceName), ref TestTone));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorTestTone32(GetStringToByteArray(DeviceName), ref TestTone));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのテストトーンのオンオフを設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="TestTone"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorTestTone(string DeviceName, Byte TestTone)
        {
            // TestTone is sent as one byte with no translation.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The code is converted without validation, as elsewhere.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorTestTone64(GetStringToByteArray(DeviceName), TestTone));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorTestTone32(GetStringToByteArray(DeviceName), TestTone));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスの遅延時間を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Delay">遅延時間の取得結果</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorDelay(string DeviceName, ref UInt16 Delay)
        {
            // Delay comes back from the native side with its two bytes in the opposite order and
            // is swapped after the loop.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Delay is passed by reference and rewritten on each attempt.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorDelay64(GetStringToByteArray(DeviceName), ref Delay));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorDelay32(GetStringToByteArray(DeviceName), ref Delay));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            // この関数側の生成物データエンディアンがここで指定したエンディアンと逆になるデータなので、byte配列変換して順序を反転する
            Delay = BitConverter.ToUInt16(BitConverter.GetBytes(Delay).Reverse<byte>().ToArray<byte>());
            // Delay has already been byte-swapped on the line above, even when dret is not
            // DAPI_NO_ERROR. Example: a raw 0x2C01 (11265) from the native side comes back as
            // 0x012C (300).
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスの遅延時間を設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Delay">設定する遅延時間</param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorDelay(string DeviceName, UInt16 Delay)
        {
            // The swap happens once, before the loop, so every attempt sends the same converted
            // value.
            DapiErrorCode dret;
            uint retrycnt = 0;
            // 得られるデータのendianが逆になるので、入力するときは変換して関数のendianに合わせてから渡す
            Delay = BitConverter.ToUInt16(BitConverter.GetBytes(Delay).Reverse<byte>().ToArray<byte>());
            // Delay was swapped before the loop, not inside it. Example: 300 (0x012C) goes out as
            // 0x2C01 (11265), and GetVendorDelay swaps it back to 300.
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The swapped value goes to the native side; the caller's own Delay variable
                    // is unaffected because it was passed by value.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorDelay64(GetStringToByteArray(DeviceName), Delay));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorDelay32(GetStringToByteArray(DeviceName), Delay));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスの現在のEQ値を全帯域分取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Data">EQ値が格納される配列</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorEQValue(string DeviceName, sbyte[] Data)
        {
            // Data is a caller-owned signed array with one entry per band, filled in place.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The pinned array receives the native writes directly.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorEQValue64(GetStringToByteArray(DeviceName), Data));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorEQValue32(GetStringToByteArray(DeviceName), Data));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスの指定周波数のEQ値を設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Fs">EQ値を設定する周波数</param>
        /// <param name="Gain"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorEQValue(string DeviceName, Byte Fs, SByte Gain)
        {
            // Fs selects the band and Gain is its signed value; neither is range-checked here.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The result of this call is returned on the same line that closes the loop.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorEQValue64(GetStringToByteArray(DeviceName), Fs, Gain));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorEQValue32(GetStringToByteArray(DeviceName), Fs, Gain));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt); return dret;
        }

        /// <summary>
        /// 指定した機器デバイスの全周波数のEQ値を設定する
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Gain">全周波数分のゲイン値</param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorEQValueAll(string DeviceName, sbyte[] Gain)
        {
            // Gain is the full set of signed band values in one caller-owned array, sent without a
            // length check.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Same single-pass loop; the array is sent unchanged on each attempt.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorEQValueAll64(GetStringToByteArray(DeviceName), Gain));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorEQValueAll32(GetStringToByteArray(DeviceName), Gain));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt); return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのEQ値を元に戻すまたは適用設定する
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="RevertApply">元に戻すか適用するかの指定</param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorEQSetting(string DeviceName, Byte RevertApply)
        {
            // RevertApply is a single byte passed through unchanged.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // One attempt under RetryMaxCnt = 0.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorEQSetting64(GetStringToByteArray(DeviceName), RevertApply));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorEQSetting32(GetStringToByteArray(DeviceName), RevertApply));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのアナログゲインを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="AnalogGain">アナログゲイン値が格納される</param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorAnalogGain(string DeviceName, ref SByte AnalogGain)
        {
            // AnalogGain is signed, so negative gains come back as negative sbyte values through
            // the reference.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Written in place by the native side.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorAnalogGain64(GetStringToByteArray(DeviceName), ref AnalogGain));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorAnalogGain32(GetStringToByteArray(DeviceName), ref AnalogGain));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのアナログゲインを設定する
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="AnalogGain"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorAnalogGain(string DeviceName, SByte AnalogGain)
        {
            // Sends the signed gain as given; negative values are passed through unchanged.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The result is converted to DapiErrorCode.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorAnalogGain64(GetStringToByteArray(DeviceName), AnalogGain));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorAnalogGain32(GetStringToByteArray(DeviceName), AnalogGain));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのターゲットバンク情報を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Bank"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorTargetBank(string DeviceName, ref Byte Bank)
        {
            // Bank is a single byte read in place, separate from the bank returned by
            // GetVendorBank.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // One pass, as with the other getters.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorTargetBank64(GetStringToByteArray(DeviceName), ref Bank));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorTargetBank32(GetStringToByteArray(DeviceName), ref Bank));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのターゲットバンク情報を設定
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Bank"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorTargetBank(string DeviceName, Byte Bank)
        {
            // Sends the target bank byte as given.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The raw result is converted to DapiErrorCode without checking.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorTargetBank64(GetStringToByteArray(DeviceName), Bank));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorTargetBank32(GetStringToByteArray(DeviceName), Bank));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }
        /// <summary>
        /// 指定した機器デバイスのホストデバイスのMACアドレスを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Mac"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorHostMac(string DeviceName, Byte[] Mac)
        {
            // Mac is a caller-supplied byte array that stays in raw form. Its length is the
            // caller's responsibility.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // The array is pinned and filled directly by the native call.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorHostMac64(GetStringToByteArray(DeviceName), Mac));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorHostMac32(GetStringToByteArray(DeviceName), Mac));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのIPアドレスの設定を取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Auto"></param>
        /// <param name="AutoIP"></param>
        /// <param name="ManualIP"></param>
        /// <param name="SubnetMask"></param>
        /// <param name="Gateway"></param>
        /// <returns></returns>
        public static DapiErrorCode GetVendorHostIP(string DeviceName, ref Byte Auto, ref uint AutoIP, ref uint ManualIP, ref uint SubnetMask, ref uint Gateway)
        {
            // Five values come back by reference. The four addresses are UInt32 values that this
            // wrapper does not byte-swap or format.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // All five references are handed to the native side on each attempt.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorHostIP64(GetStringToByteArray(DeviceName), ref Auto, ref AutoIP, ref ManualIP, ref SubnetMask, ref Gateway));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), GetVendorHostIP32(GetStringToByteArray(DeviceName), ref Auto, ref AutoIP, ref ManualIP, ref SubnetMask, ref Gateway));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }

        /// <summary>
        /// 指定した機器デバイスのIPアドレスの設定を行う
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Auto"></param>
        /// <param name="ManualIP"></param>
        /// <param name="SubnetMask"></param>
        /// <param name="Gateway"></param>
        /// <returns></returns>
        public static DapiErrorCode SetVendorHostIP(string DeviceName, Byte Auto, UInt32 ManualIP, UInt32 SubnetMask, UInt32 Gateway)
        {
            // Sends Auto and three UInt32 addresses by value; no byte-order conversion is applied,
            // unlike SetVendorDelay.
            DapiErrorCode dret;
            uint retrycnt = 0;
            do
            {
                if (Environment.Is64BitProcess)
                {
                    // Each attempt sends the same values.
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorHostIP64(GetStringToByteArray(DeviceName), Auto, ManualIP, SubnetMask, Gateway));
                }
                else
                {
                    dret = (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), SetVendorHostIP32(GetStringToByteArray(DeviceName), Auto, ManualIP, SubnetMask, Gateway));
                }
                if (dret == DapiErrorCode.DAPI_NO_ERROR)
                {
                    break;
                }
            }
            while (++retrycnt < RetryMaxCnt);
            return dret;
        }
        #endregion

        /// <summary>
        /// 指定したデバイスのチャンネルのシグナルレベルを取得
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="Index">チャンネルインデックス</param>
        /// <returns>チャンネルレベル</returns>
        public static float GetSignalLevel(string DeviceName, UInt16 Index)
        {
            // Returns the float level directly, with no error code and no retry.
            if (Environment.Is64BitProcess)
            {
                // Index is UInt16 here, while GetSignalRefLevel takes a uint index.
                return GetSignalLevel64(GetStringToByteArray(DeviceName), Index);
            }
            else
            {
                return GetSignalLevel32(GetStringToByteArray(DeviceName), Index);
            }
        }

        /// <summary>
        /// 発見済みデバイスの再探索を要求する
        /// </summary>
        /// <returns></returns>
        public static DapiErrorCode BrowseRediscover()
        {
            // No device name is needed; the result is the only feedback.
            if (Environment.Is64BitProcess)
            {
                // Converted to DapiErrorCode like StartBrowsing, with no retry loop.
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), BrowseRediscover64());
            }
            else
            {
                return (DapiErrorCode)Enum.ToObject(typeof(DapiErrorCode), BrowseRediscover32());
            }
        }

    }
}
