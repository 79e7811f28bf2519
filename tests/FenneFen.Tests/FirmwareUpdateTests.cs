/*
 * Runs LA1PackageUpdater.ExecuteAsync end to end for one loudspeaker. A DanteStub holds the
 * device, UpdatePagesServer serves its update pages at the addresses read from the device, and
 * FirmwarePackage writes the package with the two images. The first test checks that both images
 * reach the server unchanged and that the device then reports the package's versions. The second
 * checks that a package whose version equals the device's system version is refused as
 * unnecessary. Each test builds its own DanteStub and manager, and deletes its temporary package
 * file in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using Xunit;

namespace FenneFen.Tests
{
    /// <summary>
    /// The firmware update through LA1PackageUpdater, against the DanteControlDll stand-in and the
    /// stand-in of the loudspeaker's update pages. One pass waits about 2.5 minutes, as the code does.
    /// </summary>
    [Collection("Dante")]
    public class FirmwareUpdateTests
    {
        // System 1.202 = 700 + host 1.00 + Dante 4.02 (+ DSP 0).
        private static readonly string Configuration = DanteStub.Loudspeaker("SP-1", 1) + "system_version 1.202\n";

        /// <summary>
        /// Reads the addresses, which the first test hands to UpdatePagesServer, and the three
        /// versions the device starts with.
        /// </summary>
        private static LA1Device Read(DeviceManagement Manager)
        {
            var Device = new LA1Device { Dante = Manager.GetLA1Device("SP-1") };
            Device.GetDanteNetworkSync();
            Device.GetHostIPSync();
            Device.GetSystemVersionSync();
            Device.GetDanteVersionSync();
            Device.GetHostVersionSync();
            return Device;
        }

        private static byte[] Image(uint Version, int Size)
        {
            // The ASCII version and a newline lead the image, followed by Size bytes of i * 7 cut
            // to a byte. For example, Image(110, 3) is "110\n" followed by 0, 7, 14.
            var Bytes = Encoding.ASCII.GetBytes(Version + "\n").Concat(Enumerable.Range(0, Size).Select(i => (byte)(i * 7))).ToArray();
            return Bytes;
        }

        [Fact]
        public async Task Update_UploadsBothPartsAndTheDeviceReportsTheNewVersions()
        {
            using var Stub = new DanteStub(Configuration);
            var Manager = new DeviceManagement();
            Manager.UpdateDeviceList();
            LA1Device Device = Read(Manager);
            using var Pages = new UpdatePagesServer(Device.DanteIPAddress, Device.HostIPAddress, Stub.ConfigPath, "SP-1");
            byte[] Host = Image(110, 50000);
            byte[] Dante = Image(410, 30000);
            string Package = Path.GetTempFileName();
            try
            {
                // 1.220 = 700 + 1.10 + 4.10: the system version after both parts are installed.
                FirmwarePackage.Write(Package, 1220, 110, 410, Host, Dante);
                var Updater = new LA1PackageUpdater();

                // Called with null progress and no cancellation; the test expects true together
                // with a SUCCESS error code.
                Assert.True(await Updater.ExecuteAsync(Package, new List<LA1Device> { Device }, null, CancellationToken.None));
                Assert.Equal(PackageErrorCodeEnum.SUCCESS, Updater.ErrorCode);
            }
            finally
            {
                File.Delete(Package);
            }
            Assert.Equal(LA1DeviceUpdateError.SUCCESS, Device.UpdateErrorCode);
            // Exactly two uploads, and each stored image is byte-identical to the one written into
            // the package.
            Assert.Equal(2, Pages.Uploads);
            Assert.Equal(Host, Pages.HostImage);
            Assert.Equal(Dante, Pages.DanteImage);
            // Device's fields held 1.202, 1.00 and 4.02 after Read. They now show the package's
            // versions, so the updater refreshed the very object it was given.
            Assert.Equal(new[] { "1.220", "1.10", "4.10" }, new[] { Device.SystemVersion, Device.HostVersion, Device.DanteVersion });
        }

        [Fact]
        public async Task Update_OfAPackageThatIsNotNewerIsUnnecessary()
        {
            using var Stub = new DanteStub(Configuration);
            var Manager = new DeviceManagement();
            Manager.UpdateDeviceList();
            string Package = Path.GetTempFileName();
            try
            {
                // Package version 1202 equals the configured system version 1.202, so the update
                // is refused even though the host and Dante numbers are newer.
                FirmwarePackage.Write(Package, 1202, 110, 410, Image(110, 100), Image(410, 100));
                var Updater = new LA1PackageUpdater();

                Assert.False(await Updater.ExecuteAsync(Package, new List<LA1Device> { Read(Manager) }, null, CancellationToken.None));
                Assert.Equal(PackageErrorCodeEnum.UPDATE_UNNECESSARY, Updater.ErrorCode);
            }
            finally
            {
                File.Delete(Package);
            }
        }
    }
}
