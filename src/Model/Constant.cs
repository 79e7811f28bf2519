namespace FenneFen.Model
{
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    public static class Constant
    {
        /// <summary>
        /// No initializer, so this stays null until something assigns it.
        /// </summary>
        public static System.Globalization.CultureInfo CultureInformation;
        public const string AppVersion = "1.18.0.11020";
        /// <summary>
        /// Float takes whitespace, a leading sign, a decimal point and an exponent. The extra flags
        /// add a trailing sign and group separators, so "1,234.5-" parses to -1234.5 under a
        /// culture whose separators are ',' and '.'.
        /// </summary>
        public const System.Globalization.NumberStyles ParseStyle = System.Globalization.NumberStyles.Float |
            System.Globalization.NumberStyles.AllowTrailingSign |
            System.Globalization.NumberStyles.AllowThousands;
        /// <summary>
        /// Codes across these five enums don't overlap, so a raw rx status falls in at most one
        /// group. Codes not listed (e.g. 6 or 11) fall in none.
        /// </summary>
        public enum NoErrorOccurred
        {
            DANTE_RXSTATUS_NONE = 0,              // no error occurred (Not Use Yet)
            DANTE_RXSTATUS_RESOLVED = 2,          // channel resolved, subscription active and healthy
            DANTE_RXSTATUS_SUBSCRIBE_SELF = 4,    // device subscribed to its own tx
            DANTE_RXSTATUS_IDLE = 7,              // status is idle since no subscription instructions processed yet
            DANTE_RXSTATUS_IN_PROGRESS = 8,       // subscription in progress
            DANTE_RXSTATUS_DYNAMIC = 9,           // device is dynamic
            DANTE_RXSTATUS_STATIC = 10,           // device is static
            DANTE_RXSTATUS_MANUAL = 14,           // static channel is manually set
            DANTE_RXSTATUS_TX_NOT_READY = 35,     // rx channel is inadequately configured to request Tx channels
            DANTE_RXSTATUS_RX_NOT_READY = 36,     // rx channel is inadequately configured to process Tx channels
            DANTE_RXSTATUS_TX_ACCESS_CONTROL_PENDING = 97,  // rx channel access control policy pending subscription confirmation
        }
        public enum NoTransmissionDetected
        {
            DANTE_RXSTATUS_UNRESOLVED = 1,        // transmitter still unknown
            DANTE_RXSTATUS_TX_REJECTED_ADDR = 24, // no access
            DANTE_RXSTATUS_INVALID_MSG = 25,      // no valid access
            DANTE_RXSTATUS_TX_LINK_DOWN = 30,     // no transmission connection
        }

        public enum ChannelFormatsDonotMatch
        {
            DANTE_RXSTATUS_CHANNEL_FORMAT = 16,   // TX and RX channel sample rates and/or specs do not match (sample rate or encoding error when auto-subscribing)
            DANTE_RXSTATUS_BUNDLE_FORMAT = 17,    // TX and RX bundle sizes do not match(this bundle channel count error when auto-subscribing)
            DANTE_RXSTATUS_TEMPLATE_MISMATCH_FORMAT = 65,  // TX and RX channel types do not match(this channel type error when auto-subscribing)
        }

        public enum RxTxCannotSupportAdditionalAudioFlow
        {
            DANTE_RXSTATUS_NO_RX = 18,            // not enough rx channels for subscription (channel count error when auto-subscribing)
            DANTE_RXSTATUS_RX_FAIL = 19,          // local device cannot audio at all (fail-over mode are in operation, etc.(This device is not compatible with ausio flow auto-correction))
            DANTE_RXSTATUS_NO_TX = 20,            // not enough tx channels available (channel count error when auto-subscribing)
            DANTE_RXSTATUS_TX_FAIL = 21,          // tx device cannot audio at all (fail-over mode are in operation, etc.(This device is not compatible with ausio flow auto-correction))
            DANTE_RXSTATUS_QOS_FAIL_RX = 22,      // local device latency too high
            DANTE_RXSTATUS_QOS_FAIL_TX = 23,      // tx device latency too high
        }
        public enum ErrorOccurred
        {
            DANTE_RXSTATUS_RESOLVE_FAIL = 3,      // unable to resolve transmitter
            DANTE_RXSTATUS_RESOLVED_NONE = 5,     // resolved to no transmission channel
            DANTE_RXSTATUS_NO_CONNECTION = 15,    // no receive subscription connection
            DANTE_RXSTATUS_CHANNEL_LATENCY = 26,  // TX and RX latency are different (access control policy)
            DANTE_RXSTATUS_CLOCK_DOMAIN = 27,     // nogal FW V4.4.2or lower
            DANTE_RXSTATUS_UNSUPPORTED = 28,      // unsupported channel (nogal FW V4.4.2or lower)
            DANTE_RXSTATUS_RX_LINK_DOWN = 29,     // rx device link down
            DANTE_RXSTATUS_DYNAMIC_PROTOCOL = 31, // unexpected protocol of static channel (nogal FW V4.4.2or lower)
            DANTE_RXSTATUS_INVALID_CHANNEL = 32,  // invalid channel (nogal FW V4.4.2or lower)
            DANTE_RXSTATUS_TX_SCHEDULER_FAILURE = 33,  // unexpected/unknown scheduler failure
            DANTE_RXSTATUS_SUBSCRIBE_SELF_POLICY = 34, // subscribe to own transmit
            DANTE_RXSTATUS_TX_FANOUT_LIMIT_REACHED = 37,  // TX fanout limit reached
            DANTE_RXSTATUS_TX_CHANNEL_ENCRYPTED = 38,     // rx device clock domain or security error
            DANTE_RXSTATUS_TX_RESPONSE_UNEXPECTED = 39,   // unexpected response from tx device
            DANTE_RXSTATUS_TEMPLATE_MISMATCH_DEVICE = 64, // TX device template does not match the RX(Dante Controller:block and rx(not email))
            DANTE_RXSTATUS_TEMPLATE_MISSING_CHANNEL = 66, // RX circuit required by TX device template does not exist on RX device(Dante Controller:block and rx(not email))
            DANTE_RXSTATUS_TEMPLATE_MISMATCH_CONFIG = 67, // TX and RX configuration don't match(Dante Controller:block and rx(not email))
            DANTE_RXSTATUS_TEMPLATE_FULL = 68,            // RX device template cache is full, can't negotiate new channel format(Dante Controller:block and rx(not email))
            DANTE_RXSTATUS_RX_UNSUPPORTED_SUB_MODE = 69,  // RX device doesn't support on-demand/multicast protocol(Dante Controller:block and rx(not email))
            DANTE_RXSTATUS_TX_UNSUPPORTED_SUB_MODE = 70,  // TX device doesn't support on-demand/multicast protocol(Dante Controller:block and rx(not email))
            DANTE_RXSTATUS_TX_ACCESS_CONTROL_DENIED = 96, // access denied : transmit channel access control denied subscription(rx)
            DANTE_RXSTATUS_HDCP_NEGOTIATION_ERROR = 112,  // negotiation for link encryption failed(rx)
            DANTE_RXSTATUS_SYSTEM_FAIL = 255,             // host system failure : connection is up but configuring the device failed
        }

        public const int RowTypeGroupHeader = 1;
        public const int RowTypeGroupDevice = 2;
        public const int RowTypeSingleDevice = 3;
        public const int RowTypeUnkownDevice = 4;

        /// <summary>
        /// Only two audio specs exist, so a byte outside 0x00–0x01 matches neither.
        /// </summary>
        public const byte AudioSpec1ch = 0x00;
        public const byte AudioSpec8ch = 0x01;

        /// <summary>
        /// Banks are zero-based on the wire: Bank1 is 0x00 and Bank10 is 0x09. 0xFF is kept apart
        /// to address all banks.
        /// </summary>
        public const byte Bank1 = 0x00;
        public const byte Bank2 = 0x01;
        public const byte Bank3 = 0x02;
        public const byte Bank4 = 0x03;
        public const byte Bank5 = 0x04;
        public const byte Bank6 = 0x05;
        public const byte Bank7 = 0x06;
        public const byte Bank8 = 0x07;
        public const byte Bank9 = 0x08;
        public const byte Bank10 = 0x09;
        public const byte BankAll = 0xFF;

        public const int FontSizeSmall = 0;
        public const int FontSizeMedium = 1;
        public const int FontSizeLarge = 2;

        public const int DispUnitMeter = 0;
        public const int DispUnitFtIn = 1;
        /// <summary>
        /// 1 m = 39.3701 in. For example, 2.5 m → 98.43 in → 8 ft 2.43 in using FeetToInch.
        /// </summary>
        public const double MeterToInch = 39.3701;
        public const int FeetToInch = 12;
        /// <summary>
        /// Sound covers about 0.34 m per millisecond, so a 10 ms delay ≈ 3.4 m.
        /// </summary>
        public const double DelayMsToMeter = 0.34;

        /// <summary>
        /// All-ones is kept apart from the enable/disable values 1 and 0.
        /// </summary>
        public const uint MulticastInvalid = 0xFFFFFFFF;
        public const uint MulticastEnable = 0x00000001;
        public const uint MulticastDisable = 0x00000000;

        public const byte StatusPowerOff = 0x00;
        public const byte StatusPowerOn = 0x01;
        public const byte StatusProtect = 0x02;

        public const byte PositionHorizontalTop = 0x00;
        public const byte PositionHorizontalBottom = 0x01;
        public const byte PositionVerticalLeft = 0x02;
        public const byte PositionVerticalRight = 0x03;

        public const int MacAddresByteSize = 6;
        public const int MaxGroupDevices = 6;

        public const uint SRate44_1K = 44100;
        public const uint SRate48K = 48000;
        public const uint SRate88_2K = 88200;
        public const uint SRate96K = 96000;

        public const byte DanteLockStatusUnLock = 0x00;
        public const byte DanteLockStatusLock = 0x01;

        /// <summary>
        /// Preset mode types are the six consecutive codes 0x08–0x0D, not zero-based.
        /// </summary>
        public const byte PresetModeType1 = 0x08;
        public const byte PresetModeType2 = 0x09;
        public const byte PresetModeType3 = 0x0A;
        public const byte PresetModeType4 = 0x0B;
        public const byte PresetModeType5 = 0x0C;
        public const byte PresetModeType6 = 0x0D;

        /// <summary>
        /// Thresholds rise from None (-72.5) to Detect (-3.5) to Limit (0.0). The three sentinels
        /// below sit far outside that range, so they never collide with a measured level.
        /// </summary>
        public const float SignalLevelThresholdNone = -72.5f;
        public const float SignalLevelThresholdDetect = -3.5f;
        public const float SignalLevelThresholdLimit = 0.0f;
        public const float SignalLevelInvalid = -10000.0f;
        public const float SignalLevelMute = -20000.0f;
        public const float SignalLevelClip = 10000.0f;

        /// <summary>
        /// Colour strings are "#AARRGGBB" with full alpha. StatusColorError and StatusColorOK reuse
        /// the OverFlow and Detect values.
        /// </summary>
        public const string SignalLevelColorNone = "#FF6C6C6C";
        public const string SignalLevelColorDetect = "#FF00D346";
        public const string SignalLevelColorLimit = "#FFE8D700";
        public const string SignalLevelColorOverFlow = "#FFF26A66";

        /// <summary>
        /// ComboSelMulti shares value 0 with ComboGain0Db, so only context tells them apart.
        /// </summary>
        public const int ComboSelMulti = 0;
        public const int ComboGain0Db = 0;
        public const int ComboGain6Db = 1;
        public const int ComboGain12Db = 2;
        public const int ComboGain15_5Db = 3;

        /// <summary>
        /// Analog gain is sent in half-dB steps: 6 dB → 12, 12 dB → 24, 15.5 dB → 31. Combo indices
        /// 0–3 map to these in order.
        /// </summary>
        public const sbyte AnalogGain0Db = 0;
        public const sbyte AnalogGain6Db = 12;
        public const sbyte AnalogGain12Db = 24;
        public const sbyte AnalogGain15_5Db = 31;

        /// <summary>
        /// Selection index and device value are inverted here: index 0 (On) sends 0x01. The LED
        /// pair below is inverted the same way, while the Power pair is not.
        /// </summary>
        public const int TestToneSelOn = 0;
        public const int TestToneSelOff = 1;
        public const byte TestToneOff = 0x00;
        public const byte TestToneOn = 0x01;

        public const int EQFreqCounts = 25;

        public const byte EQSettingRevert = 0x00;
        public const byte EQSettingApply = 0x01;

        public const byte IPAuto = 0x00;
        public const byte IPManual = 0x01;

        public const int LedSelOn = 0;
        public const int LedSelOff = 1;
        public const byte LedOff = 0x00;
        public const byte LedOn = 0x01;

        public const int PowerSelAuto = 0;
        public const int PowerSelManual = 1;
        public const byte PowerAuto = 0x00;
        public const byte PowerManual = 0x01;

        public const int MinIPPortMetering = 50000;
        public const int MaxLA1RxChNum = 8;

        public const int CyclicCount5s = 5;
        public const int MaxLa1DeviceCount = 30;
        public const int MaxDanteTxChannelCount = 240;

        public const int MaxStringLength = 100000000;

        /// <summary>
        /// These are arguments for cmd.exe, where "start" opens the address with the default
        /// handler.
        /// </summary>
        public const string StartHelpGuidArguments = "/c start https://help.vendor.example/help/ha/lsm/h_zz/";

        public const int ReloadTimeOut = 150;
        public const string StatusColorError = "#FFF26A66";
        public const string StatusColorOK = "#FF00D346";
    }
}
