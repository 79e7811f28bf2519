/*
 * Checks the package-file checks of LA1PackageUpdater, the page-text helpers of ContentsPaser, and
 * UploadPackageProgress, all without a device. Run passes an empty device list, so a package that
 * passes the checks ends as UPDATE_UNNECESSARY, while a corrupt, out-of-range or missing one ends
 * as FILE_INCOMPATIBLE.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FenneFen.Model;
using Xunit;

namespace FenneFen.Tests
{
    public class PackageUpdaterTests
    {
        /// <summary>
        /// The boolean result is discarded; callers read the outcome from ErrorCode.
        /// </summary>
        private static async Task<LA1PackageUpdater> Run(string path)
        {
            var updater = new LA1PackageUpdater();
            await updater.ExecuteAsync(path, new List<LA1Device>(), null, CancellationToken.None);
            return updater;
        }

        [Fact]
        public async Task ValidPackageIsAcceptedAndCorruptOrMissingOnesAreIncompatible()
        {
            string path = Path.GetTempFileName();
            try
            {
                FirmwarePackage.Write(path, 2000, 300, 400, new byte[5000], new byte[3000]);
                // Accepted by the check; with no device to update nothing is needed.
                Assert.Equal(PackageErrorCodeEnum.UPDATE_UNNECESSARY, (await Run(path)).ErrorCode);

                var bytes = File.ReadAllBytes(path);
                // Flipping the last byte changes the body, so it no longer matches the SHA-1
                // stored in front of it.
                bytes[bytes.Length - 1] ^= 0xff;
                File.WriteAllBytes(path, bytes);
                var corrupt = new LA1PackageUpdater();
                Assert.False(await corrupt.ExecuteAsync(path, new List<LA1Device>(), null, CancellationToken.None));
                Assert.Equal(PackageErrorCodeEnum.FILE_INCOMPATIBLE, corrupt.ErrorCode);
            }
            finally
            {
                File.Delete(path);
            }
            // finally has deleted the file by now, so the same path is missing, and that also
            // counts as incompatible.
            Assert.Equal(PackageErrorCodeEnum.FILE_INCOMPATIBLE, (await Run(path)).ErrorCode);
        }

        /// <summary>
        /// Each row puts exactly one version out of range: package 0, host 0, or Dante 10000.
        /// </summary>
        [Theory]
        [InlineData(0u, 300u, 400u)]
        [InlineData(2000u, 0u, 400u)]
        [InlineData(2000u, 300u, 10000u)]
        public async Task VersionsOutOfRangeAreIncompatible(uint packageVersion, uint hostVersion, uint danteVersion)
        {
            string path = Path.GetTempFileName();
            try
            {
                FirmwarePackage.Write(path, packageVersion, hostVersion, danteVersion, new byte[100], new byte[100]);
                Assert.Equal(PackageErrorCodeEnum.FILE_INCOMPATIBLE, (await Run(path)).ErrorCode);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    public class ContentsPaserTests
    {
        [Fact]
        public void KeywordsAreReadFromTheDevicePages()
        {
            // Lines of "key: value" ending in CRLF, as the device pages send them.
            string body = "Multiboot Select: 1\r\nBoot from: image 2\r\nprogress: 42%\r\nstage: write\r\n";
            Assert.Equal("1", ContentsPaser.GetResponesKeyword(body, "Multiboot Select"));
            Assert.Equal("image 2", ContentsPaser.GetResponesKeyword(body, "Boot from"));
            // The lookup ignores case, so PROGRESS finds progress. An absent key gives the empty
            // string, not null.
            Assert.Equal("42%", ContentsPaser.GetResponesKeyword(body, "PROGRESS"));
            Assert.Equal("", ContentsPaser.GetResponesKeyword(body, "error"));
        }

        [Fact]
        public void RebootTimeIsFoundOnlyInTheRebootNotice()
        {
            // Only the "reboot in N seconds" notice yields a number; a completion text without it
            // gives the empty string.
            Assert.Equal("30", ContentsPaser.GetRebootTime("Update Completed. The device will reboot in 30 seconds."));
            Assert.Equal("", ContentsPaser.GetRebootTime("Update Completed."));
        }

        [Fact]
        public void RedirectIsReadFromTheRefreshTagOnly()
        {
            string page = "<meta http-equiv=\"Content-Type\" content=\"text/html\">"
                + "<meta http-equiv=\"refresh\" content=\"5; URL=/next.html\">";
            Assert.True(ContentsPaser.RedirectorTryParser(page, out int content, out string target));
            Assert.Equal(5, content);
            Assert.Equal("/next.html", target);
            // The same tag with URL outside content is refused, because the target is taken only
            // from content's "5; URL=..." form.
            Assert.False(ContentsPaser.RedirectorTryParser("<meta http-equiv=\"refresh\" URL=\"/next.html\" content=\"5\">", out _, out _));
        }

        [Fact]
        public void ProgressIsReadFromTheTagsAttributesOnly()
        {
            // Value and max come from the attributes, 30 and 100, and not from the 30% text.
            Assert.True(ContentsPaser.ProgressTryParser("<progress value=\"30\" max=\"100\">30%</progress>", out int value, out int max));
            Assert.Equal(new[] { 30, 100 }, new[] { value, max });
        }

        [Fact]
        public void PackageProgressScalesTheUpdatePhaseByItsOwnShare()
        {
            // Half of the phase gives 0.45 rather than 0.5, because the phase is scaled by its
            // share of the whole; the check allows 3 decimal places.
            var progress = new UploadPackageProgress(PackageUpdateEnum.PACKAGE_UPDATE, new List<LA1UnitUpdate>(), 50, 100);
            Assert.Equal(0.45f, progress.Progress, 3);
        }
    }
}
