/*
 * Exercises device discovery, renaming, IP and sample-rate settings, channel subscription, vendor
 * values, EQ and FIR bank selection through DeviceManagement, DanteDevice and LA1Device. Each test
 * gets a new DanteStub built from the shared configuration text, and a DeviceManagement that has
 * already run UpdateDeviceList once, so the device lists are filled before the test body starts.
 * Dispose disposes the DanteStub again. Tests wrap the manager's DanteDevice in an LA1Device and
 * fill its properties through the Get...Sync methods. Several tests build a second wrapper for the
 * same name so that a written value is read back through a fresh read rather than from the
 * writer's own fields.
 */
using System;
using System.Linq;
using System.Net;
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using Xunit;

namespace FenneFen.Tests
{
    /// <summary>
    /// The device jobs through DeviceManagement, DanteDevice and LA1Device, called as the view
    /// models call them, against the DanteControlDll stand-in: two loudspeakers and a mixer.
    /// </summary>
    [Collection("Dante")]
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// Three device blocks: two from DanteStub.Loudspeaker and a hand-written Mixer block. The
        /// test that reads SP-1 expects a delay of 300, so the delay line belongs to SP-1's block.
        /// The Mixer's sample_rates line does not affect the rates SP-1 reports.
        /// </summary>
        private static readonly string Configuration =
            DanteStub.Loudspeaker("SP-1", 1) +
            "delay 300\n" +
            DanteStub.Loudspeaker("SP-2", 2) +
            "device Mixer\n" +
            "manufacturer Other Maker\n" +
            "model Desk 4\n" +
            "tx 4\n" +
            "rx 2\n" +
            "dante_ip 127.0.1.9\n" +
            "sample_rate 48000\n" +
            "sample_rates 48000 96000\n";

        /// <summary>
        /// xUnit constructs the class once per test, so both fields are fresh for every fact and
        /// nothing written by one test is seen by another.
        /// </summary>
        private readonly DanteStub Stub;
        private readonly DeviceManagement Manager;

        public DeviceTests()
        {
            // Created before the manager so that the scan in UpdateDeviceList finds the configured
            // devices.
            Stub = new DanteStub(Configuration);
            Manager = new DeviceManagement();
            Manager.UpdateDeviceList();
        }

        public void Dispose()
        {
            Stub.Dispose();
        }

        /// <summary>
        /// Its properties start unread, so each caller runs only the Get...Sync methods whose
        /// values it asserts.
        /// </summary>
        private LA1Device Speaker(string Name)
        {
            return new LA1Device { Dante = Manager.GetLA1Device(Name) };
        }

        private static uint Address(string Text)
        {
            // Built as ImportWindow2ViewModel builds it: the first octet in the most significant byte.
            return BitConverter.ToUInt32(IPAddress.Parse(Text).GetAddressBytes().Reverse().ToArray());
        }

        [Fact]
        public void Discovery_SortsLoudspeakersAndOtherDevicesAndDropsUnknownNames()
        {
            // Loudspeakers and other devices land in separate lists, and each list is expected in
            // name order.
            Assert.Equal(new[] { "SP-1", "SP-2" }, Manager.LA1Devices.Select(Device => Device.DeviceName));
            Assert.Equal(new[] { "Mixer" }, Manager.NotLA1Devices.Select(Device => Device.DeviceName));
            Assert.Equal(6u, Manager.TxChNum);

            // A name from an earlier scan that the network no longer knows.
            Manager.DanteList.Add(new DanteDevice("Gone"));
            // The second scan must drop the stale entry and must not duplicate the three devices
            // it finds again, so the count stays 3.
            Manager.UpdateDeviceList();

            Assert.DoesNotContain(Manager.DanteList, Device => Device.DeviceName == "Gone");
            Assert.Equal(3, Manager.DanteList.Count);
        }

        [Fact]
        public void Rename_ListsTheDeviceUnderItsNewName()
        {
            DanteDevice Device = Manager.GetLA1Device("SP-1");
            // Starts at 1, so the later check for 0 shows that GetDeviceLock wrote to it.
            byte Lock = 1;

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.GetDeviceLock(ref Lock));
            Assert.Equal(0, Lock);
            Device.EndConMon();
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.ChangeDeviceName("Stage-Left"));
            // Only the rescan moves the device to its new name, and name order puts Stage-Left
            // after SP-2.
            Manager.UpdateDeviceList();

            Assert.Equal(new[] { "SP-2", "Stage-Left" }, Manager.LA1Devices.Select(Item => Item.DeviceName));
        }

        [Fact]
        public void IPSettings_DanteAndHostAddressesAreSetManuallyAndBackToAutomatic()
        {
            LA1Device Device = Speaker("SP-1");

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.GetDanteNetworkSync());
            Assert.Equal("127.0.1.1", Device.DanteIPAddress);
            Assert.Equal("02:00:00:00:01:01", Device.DanteMacAddress);
            // 0 here pairs with automatic addressing: the manual SetDanteIP below turns it to 1,
            // and SetDanteIPAuto turns it back to 0.
            Assert.Equal(0, Device.DanteIPAuto);

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.SetDanteIP("127.0.1.50", "255.255.0.0", "127.0.0.254"));
            // Each change is read back with GetDanteNetworkSync before asserting, so the values
            // come from the device and not from the arguments that were passed.
            Device.GetDanteNetworkSync();
            Assert.Equal(("127.0.1.50", "255.255.0.0", "127.0.0.254", (byte)1), (Device.DanteIPAddress, Device.DanteSubnetMask, Device.DanteGateway, Device.DanteIPAuto));

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.SetDanteIPAuto());
            Device.GetDanteNetworkSync();
            Assert.Equal(("127.0.1.1", (byte)0), (Device.DanteIPAddress, Device.DanteIPAuto));

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.GetHostIPSync());
            Assert.Equal("127.0.2.1", Device.HostIPAddress);

            // Mode 1 with addresses packed by Address is read back as manual, with HostIPAuto
            // equal to 1 and the same three dotted addresses.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.SetVendorHostIP(1, Address("127.0.2.50"), Address("255.255.0.0"), Address("127.0.0.254")));
            Device.GetHostIPSync();
            Assert.Equal(("127.0.2.50", "255.255.0.0", "127.0.0.254", (byte)1), (Device.HostIPAddress, Device.HostSubnetMask, Device.HostGateway, Device.HostIPAuto));

            // Mode 0 with all addresses zero returns host addressing to automatic, and the address
            // reverts to 127.0.2.1.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.SetVendorHostIP(0, 0, 0, 0));
            Device.GetHostIPSync();
            Assert.Equal("127.0.2.1", Device.HostIPAddress);
        }

        [Fact]
        public void SampleRate_IsSetAndReadBack()
        {
            LA1Device Device = Speaker("SP-1");

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.GetSRateSync());
            Assert.Equal(48000u, Device.CurrSRate);
            Assert.Equal(new uint[] { 44100, 48000, 88200, 96000 }, Device.AvailSRates);

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetSRateSync(96000));
            // A new wrapper reads the rate, so the assertion holds whether or not SetSRateSync
            // updated Device's own fields.
            LA1Device Again = Speaker("SP-1");
            Again.GetSRateSync();
            Assert.Equal(96000u, Again.CurrSRate);
        }

        [Fact]
        public void Subscription_RxChannelReadsBackTheMulticastTxChannelOfAnotherDevice()
        {
            DanteDevice Receiver = Manager.GetLA1Device("SP-1");
            DanteDevice Transmitter = Manager.GetNotLA1Device("Mixer");

            // SP-1 reports 8 rx channels, and the test subscribes channel 0 to the Mixer's tx
            // channel 1.
            Assert.Equal(8, Receiver.GetNumRxChannels());
            Receiver.GetRxChannelName(0, out string RxChName);
            Transmitter.GetTxChannelName(1, out string TxChName);
            // The tx channel is put on multicast flow 1 before subscribing, and the subscription
            // then reports a multicast value of 1.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Transmitter.SetTxCastFlow(TxChName, 1));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Receiver.Subscribe(RxChName, "Mixer", TxChName));

            byte Status = 0;
            uint Multicast = 0;
            Receiver.GetSubscription(RxChName, out string Subscription, ref Status, ref Multicast);
            // The subscription reads back as channel@device, with dynamic status.
            Assert.Equal(TxChName + "@Mixer", Subscription);
            Assert.Equal((byte)Constant.NoErrorOccurred.DANTE_RXSTATUS_DYNAMIC, Status);
            Assert.Equal(1u, Multicast);

            ushort FlowIndex = 0;
            // Once the channel has been given a flow, GetTxCastFlow returns true for it.
            Assert.True(Transmitter.GetTxCastFlow(TxChName, ref FlowIndex));
        }

        [Fact]
        public void VendorValues_AreSetAndReadBack()
        {
            LA1Device Device = Speaker("SP-1");
            LA1Device Other = Speaker("SP-2");
            Device.GetHostMacAddressSync();
            Other.GetHostMacAddressSync();
            // The 36 bytes hold six 6-byte MAC addresses. SP-1 fills slot 0 and SP-2 fills slot 1.
            // The other four slots stay zero and read back as 00-00-00-00-00-00.
            byte[] Group = new byte[36];
            Device.ByteArrayHostMacAddress.CopyTo(Group, 0);
            Other.ByteArrayHostMacAddress.CopyTo(Group, 6);
            // A separate wrapper over SP-1, so every value checked below comes from its own
            // Get...Sync call and not from Device.
            LA1Device Read = Speaker("SP-1");

            // The delay that the configuration gives crosses the boundary big-endian.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Read.GetDelaySync());
            Assert.Equal(300, Read.Delay);

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetPowerControlSync(1));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetLEDSync(1));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetPositionSync(2));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetBankSync(3));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetTestToneSync(1));
            // 1234 is larger than a byte, so both bytes of the ushort delay must survive the round
            // trip.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetDelaySync(1234));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetAnalogGainSync(24));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetGroupSync(Group));

            Read.GetPowerControlSync();
            Read.GetLEDSync();
            Read.GetPositionSync();
            Read.GetBankSync();
            Read.GetTestToneSync();
            Read.GetDelaySync();
            Read.GetAnalogGainSync();
            Read.GetGroupSync();
            // Configuration adds no version lines, so the three versions asserted below come from
            // the DanteStub.Loudspeaker block.
            Read.GetSystemVersionSync();
            Read.GetDanteVersionSync();
            Read.GetHostVersionSync();

            Assert.Equal(((byte)1, (byte)1, (byte)2, (byte)3, (byte)1, (ushort)1234, (sbyte)24),
                (Read.PowerControl, Read.LED, Read.SetPosition, Read.CurrentBank, Read.TestTone, Read.Delay, Read.AnalogGain));
            // Six addresses joined by commas, each written as six hex pairs separated by hyphens,
            // in the order the Group array held them.
            Assert.Equal("02-00-00-00-00-01,02-00-00-00-00-02,00-00-00-00-00-00,00-00-00-00-00-00,00-00-00-00-00-00,00-00-00-00-00-00", Read.GroupMacStr);
            Assert.Equal(("1.200", "4.02", "1.00"), (Read.SystemVersion, Read.DanteVersion, Read.HostVersion));
        }

        [Fact]
        public void EQ_BandIsSetAppliedRevertedAndCopied()
        {
            DanteDevice Device = Manager.GetLA1Device("SP-1");
            DanteDevice Other = Manager.GetLA1Device("SP-2");
            // 25 entries, the array size this test passes to GetVendorEQValue; only band 3 is
            // changed.
            sbyte[] Values = new sbyte[25];

            // -35 is written first. After SetVendorEQSetting(1), a write of 20 is what reads back.
            // SetVendorEQSetting(0) brings -35 back, so the two settings keep separate band
            // values.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetVendorEQValue(3, -35));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetVendorEQSetting(1));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetVendorEQValue(3, 20));
            Device.GetVendorEQValue(Values);
            Assert.Equal(20, Values[3]);

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetVendorEQSetting(0));
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.GetVendorEQValue(Values));
            Assert.Equal(-35, Values[3]);

            // The EQ window copies the first device's values to the others.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Other.SetVendorEQValueAll(Values));
            sbyte[] OtherValues = new sbyte[25];
            Other.GetVendorEQValue(OtherValues);
            Assert.Equal(Values, OtherValues);
        }

        [Fact]
        public void FIR_SelectIsKeptPerBankAndFilterPacketsAreAccepted()
        {
            LA1Device Device = Speaker("SP-1");
            // Five entries, which GetVendorFIRSelect fills for the current target bank.
            sbyte[] Select = new sbyte[5];

            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetTargetBankSync(2));
            // The readbacks below show the three values laid out per bank: {2, 10, 3} reads as {2,
            // 10, 3, 0, 0} on bank 2, and {3, 1, 1} as {3, 0, 0, 1, 1} on bank 3.
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.SetVendorFIRSelect(new sbyte[] { 2, 10, 3 }));
            // Built as FirProgressWindowViewModel builds them: unit 1..8, block 1..4, 1024 bytes.
            for (byte UnitNumber = 1; UnitNumber <= 8; ++UnitNumber)
            {
                for (byte FirNumber = 1; FirNumber <= 4; ++FirNumber)
                {
                    // Two header bytes (unit, block) followed by 1024 data bytes. Only the first
                    // float is filled: 0.5, byte-reversed, which is big-endian on a little-endian
                    // machine. The remaining bytes stay zero.
                    byte[] BeamData = new byte[1024 + 2];
                    BeamData[0] = UnitNumber;
                    BeamData[1] = FirNumber;
                    BitConverter.GetBytes(0.5f).Reverse().ToArray().CopyTo(BeamData, 2);
                    Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.SetVendorFIRFilter(BeamData));
                }
            }
            // The target bank must change before the second selection is written, or the selection
            // would overwrite bank 2's.
            Device.SetTargetBankSync(3);
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.SetVendorFIRSelect(new sbyte[] { 3, 1, 1 }));

            // Reading bank 2 after bank 3 was written shows that the first selection was kept for
            // bank 2.
            Device.SetTargetBankSync(2);
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.Dante.GetVendorFIRSelect(Select));
            Assert.Equal(new sbyte[] { 2, 10, 3, 0, 0 }, Select);
            Device.SetTargetBankSync(3);
            Device.Dante.GetVendorFIRSelect(Select);
            Assert.Equal(new sbyte[] { 3, 0, 0, 1, 1 }, Select);

            // A new group sets the mode of every bank to bypass (target bank 255) and bank 0.
            Device.GetHostMacAddressSync();
            Assert.Equal(DapiErrorCode.AUD_SUCCESS, Device.SetGroupInitSync());
            Assert.Equal(0, Device.CurrentBank);
            Device.SetTargetBankSync(3);
            Device.Dante.GetVendorFIRSelect(Select);
            // Bank 3 held a selection starting with 3 before; the 0 shows that the group init
            // reset it.
            Assert.Equal(0, Select[0]);
        }
    }
}
