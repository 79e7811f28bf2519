/*
 * Round-trips device values through the DeviceParams export file and user preferences through
 * SettingsParam. The export test reads two loudspeakers from a DanteStub configured with
 * non-default values. After the DanteStub is disposed it edits a few fields in memory, then saves,
 * loads, and compares each DeviceParam field with the LA1Device it came from. The other tests pin
 * down failure results: unknown or missing files load as null, and unusable paths return
 * ExportPathError. Each test gets its own temporary folder, which Dispose removes recursively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using Xunit;

namespace FenneFen.Tests
{
    /// <summary>
    /// The export/import file (DeviceParams) with devices of the DanteControlDll stand-in, and the
    /// user settings file (SettingsParam).
    /// </summary>
    [Collection("Dante")]
    public class SettingsFileTests : IDisposable
    {
        /// <summary>
        /// Created in the field initializer, so each test instance gets a new directory.
        /// </summary>
        private readonly string Folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// A device read as the list rows read it.
        /// </summary>
        private static LA1Device Read(DeviceManagement Manager, string Name)
        {
            var Device = new LA1Device { Dante = Manager.GetLA1Device(Name) };
            Device.GetDanteNetworkSync();
            Device.GetHostMacAddressSync();
            Device.GetHostIPSync();
            Device.GetGroupSync();
            Device.GetAudioSpecSync();
            Device.GetPositionSync();
            Device.GetSRateSync();
            Device.GetBankSync();
            Device.GetDelaySync();
            Device.GetAnalogGainSync();
            Device.GetLEDSync();
            Device.GetPowerControlSync();
            // The EQ array is filled in place through the DanteDevice rather than through a Sync
            // method.
            Device.Dante.GetVendorEQValue(Device.EQ);
            Device.CreateBeamDirectry();
            return Device;
        }

        [Fact]
        public void Export_TwoDevicesLoadBackWithTheirValues()
        {
            List<LA1Device> Devices;
            // SP-1 gets a non-default delay, gain, LED, power, position and bank, and SP-2 gets a
            // manual host address, so the comparisons cannot pass on defaults.
            using (new DanteStub(DanteStub.Loudspeaker("SP-1", 1) + "delay 300\nanalog_gain -6\nled 1\npower 2\nposition 3\nbank 4\n" +
                                 DanteStub.Loudspeaker("SP-2", 2) + "host_ip_mode 1\nhost_manual_ip 127.0.3.2\n"))
            {
                var Manager = new DeviceManagement();
                Manager.UpdateDeviceList();
                // Written before Read, so SP-2's EQ array carries -4 in band 3.
                Manager.GetLA1Device("SP-2").SetVendorEQValue(3, -4);
                Devices = new List<LA1Device> { Read(Manager, "SP-1"), Read(Manager, "SP-2") };
            }
            // These edits are made after the DanteStub is disposed, so they exist only in memory
            // and can only come back through the file.
            Devices[0].Subscription[2] = "01@SP-2";
            Devices[1].BeamDirectryObj.Filter[5] = 2;
            Devices[1].BeamDirectryObj.Directry[5] = "beam";
            string Path = System.IO.Path.Combine(Folder, "export.xml");

            Assert.Equal(DeviceParams.ExportError.NoError, new DeviceParams(Devices).SaveParams(Path));
            var Loaded = DeviceParams.LoadParams(Path);

            // Devices are expected back in the order they were saved, which lets index i pair each
            // DeviceParam with Devices[i].
            Assert.Equal(2, Loaded.Params.Count);
            for (int i = 0; i < 2; i++)
            {
                DeviceParam Param = Loaded.Params[i];
                LA1Device Device = Devices[i];
                Assert.Equal(Device.Dante.DeviceName, Param.DeviceName);
                Assert.Equal(Device.HostMacAddress, Param.HostMacAddress);
                Assert.Equal(Device.GroupMacStr, Param.GroupMacStr);
                Assert.Equal(Device.SetPosition, Param.SetPosition);
                Assert.Equal(Device.CurrSRate, Param.CurrSRate);
                Assert.Equal(Device.Subscription, Param.Subscription);
                Assert.Equal(Device.CurrentBank, Param.CurrentBank);
                Assert.Equal(Device.BeamDirectryObj.Filter, Param.BeamDirectryObj.Filter);
                Assert.Equal(Device.BeamDirectryObj.Directry, Param.BeamDirectryObj.Directry);
                Assert.Equal(Device.Delay, Param.Delay);
                Assert.Equal(Device.AnalogGain, Param.AnalogGain);
                Assert.Equal(Device.EQ, Param.EQ);
                Assert.Equal(Device.DanteIPAuto, Param.DanteIPAuto);
                Assert.Equal(Device.DanteIPAddress, Param.DanteIPAddress);
                Assert.Equal(Device.HostIPAuto, Param.HostIPAuto);
                Assert.Equal(Device.HostIPAddress, Param.HostIPAddress);
                Assert.Equal(Device.HostSubnetMask, Param.HostSubnetMask);
                Assert.Equal(Device.LED, Param.LED);
                Assert.Equal(Device.PowerControl, Param.PowerControl);
            }
            // The values came from the stand-in, not from defaults.
            Assert.Equal(new object[] { (ushort)300, (sbyte)-6, (byte)1, (byte)2, (byte)3, (byte)4, "127.0.1.1" },
                         new object[] { Loaded.Params[0].Delay, Loaded.Params[0].AnalogGain, Loaded.Params[0].LED, Loaded.Params[0].PowerControl, Loaded.Params[0].SetPosition, Loaded.Params[0].CurrentBank, Loaded.Params[0].DanteIPAddress });
            Assert.Equal("127.0.3.2", Loaded.Params[1].HostIPAddress);
            Assert.Equal(-4, Loaded.Params[1].EQ[3]);
            Assert.Equal("01@SP-2", Loaded.Params[0].Subscription[2]);
        }

        [Fact]
        public void Export_FailuresAreCodesAndOtherFilesLoadAsNull()
        {
            string Other = Path.Combine(Folder, "other.xml");
            File.WriteAllText(Other, "<settings><font>1</font></settings>");
            // Well-formed XML of another shape loads as null, and so does a missing file.
            Assert.Null(DeviceParams.LoadParams(Other));
            Assert.Null(DeviceParams.LoadParams(Path.Combine(Folder, "missing.xml")));

            var Params = new DeviceParams(new List<LA1Device>());
            // A folder that does not exist and an empty path both return ExportPathError.
            Assert.Equal(DeviceParams.ExportError.ExportPathError, Params.SaveParams(Path.Combine(Folder, "no-such-folder", "export.xml")));
            Assert.Equal(DeviceParams.ExportError.ExportPathError, Params.SaveParams(""));
        }

        [Fact]
        public void Settings_AreSavedAndLoadedBackAndAMissingFileLoadsAsNull()
        {
            string Path = System.IO.Path.Combine(Folder, "user.config");
            // Nothing has been saved yet, so the file is absent and LoadParams returns null.
            Assert.Null(SettingsParam.LoadParams(Path));

            new SettingsParam { FontSize = 2, DispUnit = 1 }.SaveParams(Path);
            var Loaded = SettingsParam.LoadParams(Path);

            Assert.Equal(2, Loaded.FontSize);
            Assert.Equal(1, Loaded.DispUnit);
        }
    }
}
