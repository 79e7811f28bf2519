/*
 * Keeps the discovered devices and sorts them for the rest of the program. UpdateDeviceList
 * fetches current names, adds a DanteDevice for each new one, queries every known device's maker
 * and model, and drops devices whose query fails. It then rebuilds LA1Devices, NotLA1Devices and
 * TxChNum from scratch. Lookups search only those two lists, so a device left out by a cap stays
 * in DanteList but cannot be found. All methods share one lock, but the lists are exposed directly
 * and outside reads are not covered by it.
 */
using System;
using System.Collections.Generic;

namespace FenneFen.Model.DanteControl
{
    public class DeviceManagement
    {
        public UInt32 TxChNum;

        public List<DanteDevice> DanteList { get; }
        public List<DanteDevice> LA1Devices { get; }
        public List<DanteDevice> NotLA1Devices { get; }
        private readonly object LockObj;

        public DeviceManagement()
        {
            DanteList = new List<DanteDevice>();
            LA1Devices = new List<DanteDevice>();
            NotLA1Devices = new List<DanteDevice>();
            TxChNum = 0;
            LockObj = new object();
        }

        public bool UpdateDeviceList()
        {
            lock (LockObj)
            {
                bool ret = false;
                List<string> Devices = new List<string>();

                // ret reports only the discovery call; names are processed either way, and a name
                // already in DanteList keeps its existing object.
                ret = DanteControlDllWrapper.GetDeviceInformation(Devices);
                foreach (var DeviceName in Devices)
                {
                    var Items = DanteList.FindAll(Item => (Item.DeviceName == DeviceName));
                    if (Items == null || Items.Count == 0)
                    {
                        DanteDevice DanteDev = new DanteDevice(DeviceName);
                        DanteList.Add(DanteDev);
                    }
                }

                // Rebuilt on every call, in DanteList order.
                LA1Devices.Clear();
                NotLA1Devices.Clear();
                TxChNum = 0;
                foreach (var Item in DanteList)
                {
                    string Manf;
                    string Model;
                    DapiErrorCode ErrorCode = Item.GetDanteManfVersion(out Manf, out Model);
                    if (ErrorCode == DapiErrorCode.Success)
                    {
                        // Exact, case-sensitive match on one fixed manufacturer; any other maker
                        // goes to NotLA1Devices under the channel cap.
                        if (Manf.Equals("Sony Corporation"))
                        {
                            if (Model.Contains("SLS-1A"))
                            {
                                //最大30台 90chまで
                                if(LA1Devices.Count < Constant.MaxLa1DeviceCount)
                                {
                                    LA1Devices.Add(Item);
                                }
                            }
                            else
                            {
                                // The cap tests the running total before this device is added, so
                                // the last accepted device can pass it. With a cap of 64, a total
                                // of 60 and an 8-channel device, the device joins and the total
                                // becomes 68, later clamped to 64.
                                if (TxChNum < Constant.MaxDanteTxChannelCount)
                                {
                                    NotLA1Devices.Add(Item);
                                }
                            }
                        }
                        else
                        {
                            if(TxChNum < Constant.MaxDanteTxChannelCount)
                            {
                                NotLA1Devices.Add(Item);
                            }
                        }
                        // Runs for every successful query, including LA1 devices and devices a cap
                        // left out.
                        TxChNum += Item.GetNumTxChannels();
                    }
                    else
                    {
                        // Failed devices join neither list and are removed just below.
                        Item.Delete = true;
                    }
                }

                DanteList.RemoveAll(Item => (Item.Delete));

                if (TxChNum > Constant.MaxDanteTxChannelCount)
                {
                    TxChNum = Constant.MaxDanteTxChannelCount;
                }

                return ret;
            }
        }

        public DanteDevice GetLA1Device(string DeviceName)
        {
            lock (LockObj)
            {
                foreach (var Dev in LA1Devices)
                {
                    if (Dev.DeviceName.Equals(DeviceName))
                    {
                        return Dev;
                    }
                }
                return null;
            }
        }

        public DanteDevice GetNotLA1Device(string DeviceName)
        {
            lock (LockObj)
            {
                foreach (var Dev in NotLA1Devices)
                {
                    if (Dev.DeviceName.Equals(DeviceName))
                    {
                        return Dev;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// C# lock is re-entrant on the same thread, so the nested lookups don't deadlock.
        /// LA1Devices is searched first, and null means neither list has the name.
        /// </summary>
        public DanteDevice GetDanteDevice(string DeviceName)
        {
            lock (LockObj)
            {
                DanteDevice Ret = null;

                Ret = GetLA1Device(DeviceName);
                if (Ret != null) { return Ret; }

                Ret = GetNotLA1Device(DeviceName);
                if (Ret != null) { return Ret; }

                return Ret;
            }
        }

        /// <summary>
        /// Returns only once no other thread holds the lock, so a caller can wait out a running
        /// update; the result is always true.
        /// </summary>
        public bool WaitLock()
        {
            lock (LockObj)
            {
                return true;
            }
        }
    }
}
