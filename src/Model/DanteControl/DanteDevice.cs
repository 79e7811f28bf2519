/*
 * Wraps one networked audio device, known only by its name, in a set of control calls serialized
 * per object. Every method except the constructor takes the private lock and forwards to the
 * matching static method of DanteControlDllWrapper. It passes DeviceName as the first argument and
 * the caller's arguments unchanged, then returns what that call yields. Results arrive as return
 * values, as out and ref parameters, or in arrays and lists the caller supplies. DeviceManagement
 * creates these objects, sorts them with GetDanteManfVersion and GetNumTxChannels, and uses Delete
 * to drop them.
 */
using System;
using System.Collections.Generic;

namespace FenneFen.Model.DanteControl
{
    public class DanteDevice
    {
        /// <summary>
        /// Serializes calls on this object only. Two instances holding the same name do not block
        /// each other, and another thread can slip in between the steps of a sequence such as a
        /// count followed by name lookups.
        /// </summary>
        private readonly object LockObj;

        /// <summary>
        /// Read inside the lock on each call, so assigning a new name redirects all later calls.
        /// DeviceManagement matches devices on it by exact, case-sensitive comparison.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Set by DeviceManagement.UpdateDeviceList when GetDanteManfVersion fails; that method
        /// then removes every marked device. A name found again later gets a new instance with
        /// Delete false.
        /// </summary>
        public bool Delete { get; set; }

        /// <summary>
        /// Makes no wrapper call, so the object exists before anything about the device is known.
        /// </summary>
        public DanteDevice(string DeviceName)
        {
            this.DeviceName = DeviceName;
            this.LockObj = new object();
            Delete = false;
        }

        /// <summary>
        /// Shares the lock with EndRouting, so a start and an end on the same instance never run at
        /// once.
        /// </summary>
        public DapiErrorCode StartRouting()
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.StartRouting(this.DeviceName);
            }
        }

        /// <summary>
        /// Returns nothing, so a failure cannot be seen from here; EndConMon is the same.
        /// </summary>
        public void EndRouting()
        {
            lock (LockObj)
            {
                DanteControlDllWrapper.EndRouting(this.DeviceName);
            }
        }

        /// <summary>
        /// Port is passed as a 16-bit value with no range check here.
        /// </summary>
        public DapiErrorCode StartConMon(UInt16 Port)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.StartConMon(this.DeviceName, Port);
            }
        }

        public void EndConMon()
        {
            lock (LockObj)
            {
                DanteControlDllWrapper.EndConMon(this.DeviceName);
            }
        }

        /// <summary>
        /// The current DeviceName goes in as the name to change; neither string is checked here.
        /// </summary>
        public DapiErrorCode ChangeDeviceName(string NewDeviceName)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.ChangeDeviceName(this.DeviceName, NewDeviceName);
            }
        }

        /// <summary>
        /// As C# requires, the five strings are assigned on every normal return. Auto is ref, so
        /// the caller must set it first and reads back whatever the wrapper leaves.
        /// </summary>
        public DapiErrorCode GetDanteNetwork(out string IP, out string Mac, out string Speed, out string NetMask, out string Gateway, ref Byte Auto)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetDanteNetwork(this.DeviceName, out IP, out Mac, out Speed, out NetMask, out Gateway, ref Auto);
            }
        }

        /// <summary>
        /// Addresses go as strings with no format check here; SetDanteIPAuto is the call that
        /// passes no addresses.
        /// </summary>
        public DapiErrorCode SetDanteIP(string IP, string NetMask, string Gateway)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetDanteIP(this.DeviceName, IP, NetMask, Gateway);
            }
        }

        public DapiErrorCode SetDanteIPAuto()
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetDanteIPAuto(this.DeviceName);
            }
        }

        /// <summary>
        /// Returns the count directly with no error code. Reading names afterwards with
        /// GetRxChannelName takes the lock once per call, not once for the whole loop.
        /// </summary>
        public UInt16 GetNumRxChannels()
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetNumRxChannels(DeviceName);
            }
        }

        /// <summary>
        /// The name comes back through out and the method returns nothing, so an unusable ChIndex
        /// gives no status here.
        /// </summary>
        public void GetRxChannelName(UInt32 ChIndex, out String RxChName)
        {
            lock (LockObj)
            {
                DanteControlDllWrapper.GetRxChannelName(DeviceName, ChIndex, out RxChName);
            }
        }

        /// <summary>
        /// UpdateDeviceList adds this value into TxChNum for each device it queries successfully.
        /// </summary>
        public UInt16 GetNumTxChannels()
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetNumTxChannels(this.DeviceName);
            }
        }

        public void GetTxChannelName(UInt32 ChIndex, out String TxChName)
        {
            lock (LockObj)
            {
                DanteControlDllWrapper.GetTxChannelName(this.DeviceName, ChIndex, out TxChName);
            }
        }

        /// <summary>
        /// Both channels and the sending device are given as name strings, so the sending side
        /// needs no DanteDevice object here.
        /// </summary>
        public DapiErrorCode Subscribe(string RxChName, string TxDeviceName, string TxChName)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.Subscribe(this.DeviceName, RxChName, TxDeviceName, TxChName);
            }
        }

        /// <summary>
        /// Status and Multicast are ref and must be set by the caller; Subscription is out.
        /// </summary>
        public void GetSubscription(string RxChName, out String Subscription, ref byte Status, ref UInt32 Multicast)
        {
            lock (LockObj)
            {
                DanteControlDllWrapper.GetSubscription(DeviceName, RxChName, out Subscription, ref Status, ref Multicast);
            }
        }

        /// <summary>
        /// Returns bool rather than DapiErrorCode; FlowIndex keeps the caller's value unless the
        /// wrapper writes it.
        /// </summary>
        public bool GetTxCastFlow(string TxChName, ref UInt16 FlowIndex)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetTxCastFlow(this.DeviceName, TxChName, ref FlowIndex);
            }
        }

        public DapiErrorCode SetTxCastFlow(string TxChName, byte Multicast)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetTxCastFlow(this.DeviceName, TxChName, Multicast);
            }
        }

        public short GetSignalRefLevel(uint Index)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetSignalRefLevel(DeviceName, Index);
            }
        }

        /// <summary>
        /// Mode and both rates are ref and need initial values. AvailSRates must be a list the
        /// caller created, because rates are written into it rather than returned, and existing
        /// entries are not cleared here.
        /// </summary>
        public DapiErrorCode GetDanteSRate(ref UInt16 Mode, ref UInt32 CurrSRate, ref UInt32 NextSRate, List<UInt32> AvailSRates)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetDanteSRate(this.DeviceName, ref Mode, ref CurrSRate, ref NextSRate, AvailSRates);
            }
        }

        /// <summary>
        /// The rate goes through as a raw number; it is not checked here against the rates
        /// GetDanteSRate reports.
        /// </summary>
        public DapiErrorCode SetDanteSRate(UInt32 SRate)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetDanteSRate(this.DeviceName, SRate);
            }
        }

        /// <summary>
        /// UpdateDeviceList depends on this call: any result other than Success marks the device
        /// for removal, and on Success the two strings decide which list it joins.
        /// </summary>
        public DapiErrorCode GetDanteManfVersion(out string ManufactureName, out string ModelName)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetDanteManfVersion(this.DeviceName, out ManufactureName, out ModelName);
            }
        }

        public DapiErrorCode GetDeviceLock(ref byte Lock)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetDeviceLock(DeviceName, ref Lock);
            }
        }

        public DapiErrorCode IdentifyDevice()
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.IdentifyDevice(DeviceName);
            }
        }

        /// <summary>
        /// The Vendor getters from here on take ref values that the caller must initialize. Each
        /// one takes the lock on its own, so reading several settings is not one atomic step.
        /// </summary>
        public DapiErrorCode GetVendorStatus(ref Byte Status, ref Byte Flag)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorStatus(DeviceName, ref Status, ref Flag);
            }
        }

        public DapiErrorCode GetVendorPowerControl(ref Byte Control)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorPowerControl(DeviceName, ref Control);
            }
        }

        public DapiErrorCode SetVendorPowerControl(Byte Control)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorPowerControl(DeviceName, Control);
            }
        }

        public DapiErrorCode SetVendorReboot()
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorReboot(DeviceName);
            }
        }

        /// <summary>
        /// Group is a caller-owned array. Since arrays are references, anything the wrapper writes
        /// lands in it, and its length is not checked here.
        /// </summary>
        public DapiErrorCode GetVendorGroup(byte[] Group)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorGroup(DeviceName, Group);
            }
        }

        public DapiErrorCode SetVendorGroup(byte[] Group)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorGroup(DeviceName, Group);
            }
        }

        public DapiErrorCode GetVendorSetPosition(ref Byte SetPosition)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorSetPosition(DeviceName, ref SetPosition);
            }
        }

        public DapiErrorCode SetVendorSetPosition(Byte SetPosition)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorSetPosition(DeviceName, SetPosition);
            }
        }

        public DapiErrorCode GetVendorLedDisplay(ref Byte OnOff)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorLedDisplay(DeviceName, ref OnOff);
            }
        }

        public DapiErrorCode SetVendorLedDisplay(Byte OnOff)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorLedDisplay(DeviceName, OnOff);
            }
        }

        public DapiErrorCode GetVendorSystemVersion(ref UInt16 Major, ref UInt16 Minor)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorSystemVersion(DeviceName, ref Major, ref Minor);
            }
        }

        public DapiErrorCode GetVendorDanteVersion(ref Byte Major, ref Byte Minor)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorDanteVersion(DeviceName, ref Major, ref Minor);
            }
        }

        public DapiErrorCode GetVendorHostVersion(ref Byte Major, ref Byte Minor)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorHostVersion(DeviceName, ref Major, ref Minor);
            }
        }

        public DapiErrorCode GetVendorAudioSpec(ref Byte AudioSpec)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorAudioSpec(DeviceName, ref AudioSpec);
            }
        }

        public DapiErrorCode GetVendorPresetMode(ref Byte PresetMode)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorPresetMode(DeviceName, ref PresetMode);
            }
        }

        public DapiErrorCode GetVendorBank(ref Byte Bank)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorBank(DeviceName, ref Bank);
            }
        }

        public DapiErrorCode SetVendorBank(Byte Bank)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorBank(DeviceName, Bank);
            }
        }

        /// <summary>
        /// Data is a caller-owned signed buffer that the wrapper reads or writes in place; no
        /// length is checked here.
        /// </summary>
        public DapiErrorCode GetVendorFIRSelect(sbyte[] Data)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorFIRSelect(DeviceName, Data);
            }
        }

        public DapiErrorCode SetVendorFIRSelect(sbyte[] Data)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorFIRSelect(DeviceName, Data);
            }
        }

        /// <summary>
        /// Takes unsigned bytes, unlike the signed buffers of the FIR select and EQ calls.
        /// </summary>
        public DapiErrorCode SetVendorFIRFilter(byte[] Data)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorFIRFilter(DeviceName, Data);
            }
        }

        public DapiErrorCode GetVendorTestTone(ref Byte TestTone)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorTestTone(DeviceName, ref TestTone);
            }
        }

        public DapiErrorCode SetVendorTestTone(Byte TestTone)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorTestTone(DeviceName, TestTone);
            }
        }

        public DapiErrorCode GetVendorDelay(ref UInt16 Delay)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorDelay(DeviceName, ref Delay);
            }
        }

        public DapiErrorCode SetVendorDelay(UInt16 Delay)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorDelay(DeviceName, Delay);
            }
        }

        public DapiErrorCode GetVendorEQValue(sbyte[] Data)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorEQValue(DeviceName, Data);
            }
        }

        /// <summary>
        /// Sends one Fs and Gain pair; SetVendorEQValueAll sends a whole gain array in one call.
        /// </summary>
        public DapiErrorCode SetVendorEQValue(Byte Fs, sbyte Gain)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorEQValue(DeviceName, Fs, Gain);
            }
        }

        public DapiErrorCode SetVendorEQValueAll(sbyte[] Gain)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorEQValueAll(DeviceName, Gain);
            }
        }

        /// <summary>
        /// RevertApply is passed as a raw byte with no check of its value here.
        /// </summary>
        public DapiErrorCode SetVendorEQSetting(Byte RevertApply)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorEQSetting(DeviceName, RevertApply);
            }
        }

        public DapiErrorCode GetVendorAnalogGain(ref sbyte AnalogGain)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorAnalogGain(DeviceName, ref AnalogGain);
            }
        }

        public DapiErrorCode SetVendorAnalogGain(sbyte AnalogGain)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorAnalogGain(DeviceName, AnalogGain);
            }
        }

        public DapiErrorCode GetVendorTargetBank(ref Byte Bank)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorTargetBank(DeviceName, ref Bank);
            }
        }

        public DapiErrorCode SetVendorTargetBank(Byte Bank)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorTargetBank(DeviceName, Bank);
            }
        }

        public DapiErrorCode GetVendorHostMac(byte[] Mac)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorHostMac(DeviceName, Mac);
            }
        }

        /// <summary>
        /// Unlike GetDanteNetwork, addresses come back as UInt32 values, not strings; all five ref
        /// values need initializing.
        /// </summary>
        public DapiErrorCode GetVendorHostIP(ref byte Auto, ref UInt32 AutoIP, ref UInt32 ManualIP, ref UInt32 SubnetMask, ref UInt32 Gateway)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetVendorHostIP(DeviceName, ref Auto, ref AutoIP, ref ManualIP, ref SubnetMask, ref Gateway);
            }
        }

        public DapiErrorCode SetVendorHostIP(byte Auto, uint ManualIP, uint SubnetMask, uint Gateway)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.SetVendorHostIP(DeviceName, Auto, ManualIP, SubnetMask, Gateway);
            }
        }

        /// <summary>
        /// Returns a bare float with no error code; Index is ushort here but uint in
        /// GetSignalRefLevel.
        /// </summary>
        public float GetSignalLevel(ushort Index)
        {
            lock (LockObj)
            {
                return DanteControlDllWrapper.GetSignalLevel(DeviceName, Index);
            }
        }
    }
}
