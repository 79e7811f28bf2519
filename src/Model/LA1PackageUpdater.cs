/*
 * Validates a combined firmware package file and installs its Host and Dante images on a list of
 * devices, merging each part's phase progress into one reported figure. ExecuteAsync first runs
 * PackageCheckAsync. That method parses the three headers into instance fields and checks sizes,
 * signatures, IDs, version ranges and a SHA-1 hash. The parsed headers then decide, per device,
 * which parts are targets and where each image lies in the file. Updates run in phases across all
 * units with Task.WhenAll, Dante before Host. OnProgressChanged receives the callbacks of every
 * LA1Update and throttles package reports through the shared mOld_package_progress.
 */
using FenneFen.Model;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection.Metadata;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;


namespace FenneFen.Model
{
    /// <summary>
    /// Instance fields carry one run's state: the parsed headers, the unit group, the reporter, the
    /// cancellation token and the throttling value.
    /// </summary>
    public class LA1PackageUpdater
    {
        /// <summary>
        /// Dante phase weights sum to 0.3 + 0.6 + 0.05 + 0.05 = 1.0. OnProgressChanged stacks the
        /// full weights of completed phases under the current one, so Dante_total_progress spans 0
        /// to 1.
        /// </summary>
        static readonly float DanteUpload_ratio = 0.3f;
        static readonly float DanteUpdate_ratio = 0.6f;
        static readonly float DanteVerify_ratio = 0.05f;
        static readonly float DanteReboot_ratio = 0.05f;
        /// <summary>
        /// Host (LA1) phase weights sum to 0.1 + 0.15 + 0.05 + 0.7 = 1.0 and are stacked the same
        /// way for La1_total_progress.
        /// </summary>
        static readonly float LA1Erase_ratio = 0.1f;
        static readonly float LA1Upload_ratio = 0.15f;
        static readonly float LA1Verify_ratio = 0.05f;
        static readonly float LA1Updating_ratio = 0.7f;

        /// <summary>
        /// Read buffer size, in bytes, used while hashing the package.
        /// </summary>
        static readonly int LA1BlockbufferSize = 4096;
        /// <summary>
        /// With the loop test ++RetryCount &lt;= MaxRetryCount, a value of 1 allows at most two
        /// passes: the first pass plus one retry.
        /// </summary>
        static readonly int MaxRetryCount = 1;

        /// <summary>
        /// PackageCheckAsync fills these and byte-swaps them. ExecuteAsync later reads their
        /// versions and firmware sizes, so the check must succeed first.
        /// </summary>
        PackageHeader Packageheader;
        HostDanteHeader Hostheader;
        HostDanteHeader Danteheader;
        /// <summary>
        /// Struct sizes come from Marshal.SizeOf and double as byte offsets for locating each image
        /// in the file. The Dante header shares the Host header's struct, so its size is copied.
        /// </summary>
        readonly int packageHeaderSize;
        readonly int hostHeaderSize;
        readonly int danteHeaderSize;

        /// <summary>
        /// One entry per device in the current run, rebuilt at the start of ExecuteAsync and
        /// cleared when it returns.
        /// </summary>
        readonly List<LA1UnitUpdate> mUpdateGroup;
        IProgress<UploadPackageProgress> mProgessReporter;
        CancellationToken? mCt;
        /// <summary>
        /// Last package fraction sent to the reporter. A new report goes out only after a rise of
        /// more than 0.01, which gives roughly one report per percent.
        /// </summary>
        float mOld_package_progress;

        /// <summary>
        /// Serializes package-level reporting and mOld_package_progress between unit callbacks;
        /// each unit has a separate lock for its own fields.
        /// </summary>
        private object LockObject
        {
            get;
            set;
        }

        /// <summary>
        /// RetryRequest is set when a unit ends with an error outside the exempt header versions;
        /// RetryCount counts passes against MaxRetryCount.
        /// </summary>
        int RetryCount;
        bool RetryRequest;
        /// <summary>
        /// Outcome of the last ExecuteAsync; it stays NOT_EXECUTED until a run sets it.
        /// </summary>
        public PackageErrorCodeEnum ErrorCode;

        public LA1PackageUpdater()
        {
            packageHeaderSize = Marshal.SizeOf(typeof(PackageHeader));
            hostHeaderSize = Marshal.SizeOf(typeof(HostDanteHeader));
            danteHeaderSize = hostHeaderSize;
            mUpdateGroup = new List<LA1UnitUpdate>();
            LockObject = new object();
            ErrorCode = PackageErrorCodeEnum.NOT_EXECUTED;
        }

        /// <summary>
        /// Returns true only when at least one part was a target and every unit ends as SUCCESS.
        /// Otherwise it returns false, and ErrorCode tells why: a bad file, nothing newer to
        /// install, or failed units. Each device's result is left in its UpdateErrorCode.
        /// </summary>
        public async Task<bool> ExecuteAsync(string filePath, List<LA1Device> updateList, IProgress<UploadPackageProgress> progress, CancellationToken cancellationToken)
        {
            bool bRet = false;

            // The method group is converted once and handed to every LA1Update, so all unit
            // callbacks land in OnProgressChanged.
            Action<UploadBytesProgress> unit_progress = OnProgressChanged;

            mProgessReporter = progress;
            mCt = cancellationToken;
            // Each run wraps the given devices in fresh LA1UnitUpdate entries in list order; that
            // order later maps task results back to units.
            mUpdateGroup.Clear();
            foreach (var item in updateList)
            {
                LA1UnitUpdate update = new LA1UnitUpdate();
                update.Device = item;
                mUpdateGroup.Add(update);
            }
            // This state report is sent before any file access; with a total of 0 the
            // four-argument constructor sets Progress to 0.
            mProgessReporter?.Report(new UploadPackageProgress(PackageUpdateEnum.PACKAGE_CHECK, mUpdateGroup, 0, 0));
            if (!File.Exists(filePath))
            {
                ErrorCode = PackageErrorCodeEnum.FILE_INCOMPATIBLE;
                return bRet;
            }
            try
            {
                // Probes access to the path; the IO and access exceptions raised here become
                // FILE_INCOMPATIBLE.
                File.GetAttributes(filePath);
            }
            catch (IOException)
            {
                ErrorCode = PackageErrorCodeEnum.FILE_INCOMPATIBLE;
                return bRet;
            }
            catch (UnauthorizedAccessException)
            {
                ErrorCode = PackageErrorCodeEnum.FILE_INCOMPATIBLE;
                return bRet;
            }


            // Parses and validates the headers into the instance fields, which everything below
            // depends on.
            bRet = await PackageCheckAsync(filePath);
            if(!bRet)
            {
                ErrorCode = PackageErrorCodeEnum.FILE_INCOMPATIBLE;
                return bRet;
            }
            try
            {
                RetryCount = 0;
                // Each pass resets device codes, rebuilds streams and LA1Update objects, and
                // repeats every phase. A further pass runs only when RetryRequest is set and the
                // limit allows it.
                do
                {
                    
                    RetryRequest = false;
                    foreach (var item in mUpdateGroup)
                    {
                        // Reset so that a code still NOT_EXECUTED after verification means no step
                        // reported a failure in this pass.
                        item.Device.UpdateErrorCode = LA1DeviceUpdateError.NOT_EXECUTED;
                    }

                    try
                    {
                        bRet = false;
                        int target_cnt = 0;
                        foreach (var unit in mUpdateGroup)
                        {
                            // Version strings become comparable integers, e.g. "1.234" -> 1234 and
                            // "1.23" -> 123. An unparsable string gives 0.
                            uint sys_ver = ConvertVerString(unit.Device.SystemVersion);
                            uint dante_ver = ConvertVerString(unit.Device.DanteVersion);
                            uint host_ver = ConvertVerString(unit.Device.HostVersion);
                            // dsp_ver is derived from the other three versions; see
                            // InverseOperationDSPVer.
                            uint dsp_ver = InverseOperationDSPVer(sys_ver, host_ver, dante_ver);
                            // Each unit gets its own read window onto the package. The Host image
                            // starts right after the package and Host headers and spans
                            // Hostheader.FirmDataSize bytes.
                            unit.Fs_la1 = new PartFilestream(filePath)
                            {
                                PartLength = Hostheader.FirmDataSize,
                                PartPostion = packageHeaderSize + hostHeaderSize,
                                VirtualName = "LA1.bin"
                            };
                            unit.La1 = new LA1Update(IPAddress.Parse(unit.Device.HostIPAddress), unit.Fs_la1, unit_progress, unit, cancellationToken);
                            // Host is a target only when its header version exceeds the device's
                            // host plus derived DSP version and the package version exceeds the
                            // system version. Example: host 300 and dsp 100 against header 401,
                            // with package 1600 over system 1500, gives a target.
                            if (Hostheader.Version > host_ver + dsp_ver && Packageheader.PackageVersion > sys_ver)
                            {
                                target_cnt++;
                                unit.La1.TargetLA1 = true;
                            }
                            else
                            {
                                unit.La1.TargetLA1 = false;
                            }
                            // The Dante window skips the Host image and the Dante header: offset =
                            // package header + Host header + Host firmware + Dante header.
                            unit.Fs_dante = new PartFilestream(filePath)
                            {
                                PartLength = Danteheader.FirmDataSize,
                                PartPostion = packageHeaderSize + hostHeaderSize + Hostheader.FirmDataSize + danteHeaderSize,
                                VirtualName = "dante.bin"
                            };
                            unit.Dante = new LA1Update(IPAddress.Parse(unit.Device.DanteIPAddress), unit.Fs_dante, unit_progress, unit, cancellationToken);
                            // Dante is a target when its header version is newer than the device's
                            // Dante version and the package is newer than the system version.
                            if (Danteheader.Version > dante_ver && Packageheader.PackageVersion > sys_ver)
                            {
                                target_cnt++;
                                unit.Dante.TargetDante = true;
                            }
                            else
                            {
                                unit.Dante.TargetDante = false;
                            }
                        }

                        // target_cnt counts target parts across all units. With none, no update
                        // task starts and the run ends as UPDATE_UNNECESSARY.
                        if (target_cnt > 0)
                        {
                            List<Task<bool>> tasks = new List<Task<bool>>();

                            // 先處理Dante最後燒機
                            foreach (var unit in mUpdateGroup)
                            {
                                // Tasks are added for every unit in group order, so the i-th
                                // result of each WhenAll belongs to mUpdateGroup[i].
                                tasks.Add(unit.Dante.DanteUpdateFileAysnc());
                            }
                            // All Dante file transfers finish before any Host transfer starts.
                            bool[] resDante = await Task.WhenAll(tasks.ToArray());

                            tasks = new List<Task<bool>>();

                            foreach (var unit in mUpdateGroup)
                            {
                                tasks.Add(unit.La1.LA1UpdateFileAysnc());
                            }
                            bool[] resLa1 = await Task.WhenAll(tasks.ToArray());

                            // Interleaves the results per unit: res[2i] is the Host result and
                            // res[2i+1] the Dante result of unit i. Both source arrays hold one
                            // entry per unit.
                            bool[] res = new bool[resDante.Length + resLa1.Length];
                            for (int i = 0; i < resDante.Length; i++)
                            {
                                res[2 * i] = resLa1[i];
                                res[2 * i + 1] = resDante[i];
                            }
                            int stat_index = 0;
                            // 燒錄失敗的話，就忽略
                            foreach (var unit in mUpdateGroup)
                            {
                                // When both transfers fail, the Dante check runs second, so the
                                // unit's code ends as DANTE_UPDATE_ERROR. The cleared Target flags
                                // stay on the LA1Update objects.
                                if (!res[stat_index * 2] || !res[stat_index * 2 + 1])
                                {
                                    if (!res[stat_index * 2])
                                    {
                                        unit.Device.UpdateErrorCode = LA1DeviceUpdateError.HOST_UPDATE_ERROR;
                                        unit.La1.TargetLA1 = false;
                                    }
                                    if (!res[stat_index * 2 + 1])
                                    {
                                        unit.Device.UpdateErrorCode = LA1DeviceUpdateError.DANTE_UPDATE_ERROR;
                                        unit.Dante.TargetDante = false;
                                    }
                                }
                                stat_index++;
                            }
                            // Clearing reuses the Host list, whose tasks have already completed.
                            tasks.Clear();
                            foreach (var unit in mUpdateGroup)
                            {
                                // Dante apply step for every unit, awaited together. A false
                                // result marks the unit but does not stop the remaining phases.
                                tasks.Add(unit.Dante.DanteUpdateAysnc());
                            }
                            res = await Task.WhenAll(tasks.ToArray());
                            stat_index = 0;
                            foreach (var unit in mUpdateGroup)
                            {
                                if (!res[stat_index])
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.DANTE_UPDATE_ERROR;
                                }
                                stat_index++;
                            }

                            tasks.Clear();
                            foreach (var unit in mUpdateGroup)
                            {
                                // Dante result query, following the same pattern: one task per
                                // unit, with results in group order.
                                tasks.Add(unit.Dante.DanteUpdateResultAysnc());
                            }
                            res = await Task.WhenAll(tasks.ToArray());
                            stat_index = 0;
                            foreach (var unit in mUpdateGroup)
                            {
                                if (!res[stat_index])
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.DANTE_UPDATE_ERROR;
                                }
                                stat_index++;
                            }

                            tasks.Clear();
                            // 最後處理Host最後，否則Host燒錄後再下Dante無法達到RES_BUSY
                            foreach (var unit in mUpdateGroup)
                            {
                                // Host apply step; a failure replaces any earlier Dante code with
                                // HOST_UPDATE_ERROR.
                                tasks.Add(unit.La1.LA1UpdateAysnc());
                            }
                            res = await Task.WhenAll(tasks.ToArray());
                            stat_index = 0;
                            foreach (var unit in mUpdateGroup)
                            {
                                if (!res[stat_index])
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.HOST_UPDATE_ERROR;
                                }
                                stat_index++;
                            }

                            tasks.Clear();
                            foreach (var unit in mUpdateGroup)
                            {
                                // Verification re-reads the versions from each device in turn. Any
                                // failed query, or a system version still below the package
                                // version, marks DANTE_UPDATE_ERROR.
                                if (await unit.Device.GetSystemVersionAsync() != DanteControl.DapiErrorCode.AUD_SUCCESS)
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.DANTE_UPDATE_ERROR;
                                }
                                if (await unit.Device.GetDanteVersionAsync() != DanteControl.DapiErrorCode.AUD_SUCCESS)
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.DANTE_UPDATE_ERROR;
                                }
                                if (await unit.Device.GetHostVersionAsync() != DanteControl.DapiErrorCode.AUD_SUCCESS)
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.DANTE_UPDATE_ERROR;
                                }
                                // System version as major * 1000 + minor, e.g. major 1 and minor
                                // 600 -> 1600, compared with the package version.
                                if (Packageheader.PackageVersion > unit.Device.SystemVersionMajor * 1000 + unit.Device.SystemVersionMinor)
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.DANTE_UPDATE_ERROR;
                                }
                                // NOT_EXECUTED here means no step in this pass set an error, so
                                // the unit counts as updated.
                                if(unit.Device.UpdateErrorCode == LA1DeviceUpdateError.NOT_EXECUTED)
                                {
                                    unit.Device.UpdateErrorCode = LA1DeviceUpdateError.SUCCESS;
                                }
                                else
                                {
                                    // 例外 
                                    if(Hostheader.Version == 998 || Danteheader.Version == 499)
                                    {
                                        // With either of these header versions, a failed unit is
                                        // counted as SUCCESS and requests no retry.
                                        unit.Device.UpdateErrorCode = LA1DeviceUpdateError.SUCCESS;
                                    }
                                    else
                                    {
                                        // Any other failed unit requests another pass; the loop
                                        // condition decides whether one is left.
                                        RetryRequest = true;
                                    }
                                }
                                // Cancellation is checked once per verified unit; the resulting
                                // OperationCanceledException is caught below as UPDATE_FAILED.
                                mCt?.ThrowIfCancellationRequested();

                            }



                            // For this state the four-argument constructor sets Progress to 1.0.
                            await Task.Run(() =>
                            {
                                mProgessReporter?.Report(new UploadPackageProgress(PackageUpdateEnum.PACKAGE_FINISHED, mUpdateGroup, 0, 0));
                            });
                            // target_cnt is reused to count units not marked SUCCESS.
                            target_cnt = 0;
                            foreach (var unit in mUpdateGroup)
                            {
                                if (unit.Device.UpdateErrorCode != LA1DeviceUpdateError.SUCCESS)
                                {
                                    target_cnt++;
                                }
                            }
                            if (target_cnt == 0)
                            {
                                ErrorCode = PackageErrorCodeEnum.SUCCESS;
                                bRet = true;
                            }
                            else
                            {
                                ErrorCode = PackageErrorCodeEnum.UPDATE_FAILED;
                                bRet = false;
                            }
                        }
                        else
                        {
                            ErrorCode = PackageErrorCodeEnum.UPDATE_UNNECESSARY;
                            bRet = false;
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        // These exceptions end the pass with bRet still false. RetryRequest was
                        // reset at the start of the pass, so the loop ends unless an already
                        // verified unit had set it.
                        ErrorCode = PackageErrorCodeEnum.UPDATE_FAILED;
                    }
                    catch (IOException)
                    {
                        ErrorCode = PackageErrorCodeEnum.UPDATE_FAILED;
                    }
                    catch (OperationCanceledException)
                    {
                        ErrorCode = PackageErrorCodeEnum.UPDATE_FAILED;
                    }
                    finally
                    {

                        // Streams are closed on every path, exceptions included, before a retry
                        // opens new ones.
                        foreach (var unit in mUpdateGroup)
                        {
                            unit.Fs_dante?.Close();
                            unit.Fs_la1?.Close();

                        }
                    }
                    // Progress fields are zeroed so that a retry pass reports from the start.
                    foreach (var unit in mUpdateGroup)
                    {
                        unit.Dante_total_progress = 0;
                        unit.La1_total_progress = 0;
                        unit.Unit_total_progress = 0;
                    }
                    mOld_package_progress = 0;
                    if (!RetryRequest)
                    {
                        break;
                    }
                } while (++RetryCount <= MaxRetryCount);
            }

            finally
            {
                // The group is emptied on every exit, including exceptions that are not caught
                // above.
                mUpdateGroup.Clear();
            }
            return bRet;
        }
        /// <summary>
        /// Expected layout: package header, Host header, Host image, Dante header, Dante image,
        /// with nothing after. Returns false on any size, signature, ID, version or hash mismatch
        /// and on IO errors. ArgumentException serves only to jump to that result.
        /// </summary>
        private async Task<bool> PackageCheckAsync(string fileName)
        {
            bool bRes = false;
            try
            {
                FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                try
                {
                    // 先探測檔案的Header是否存在
                    if (fs.Length < packageHeaderSize + hostHeaderSize)
                    {
                        throw new ArgumentException("Package size.");
                    }

                    BinaryReader reader = new BinaryReader(fs);
                    // 探測Package Header
                    Packageheader = ByteToType<PackageHeader>(reader);
                    // Header integers are stored in the opposite byte order from the marshalled
                    // struct, so each one is swapped after reading.
                    Packageheader.PackageVersion = BinaryPrimitives.ReverseEndianness(Packageheader.PackageVersion);

                    // Read structure from byte array. 

                    // 探測Host Header
                    Hostheader = ByteToType<HostDanteHeader>(reader);
                    Hostheader.DeviceID = BinaryPrimitives.ReverseEndianness(Hostheader.DeviceID);
                    Hostheader.Version = BinaryPrimitives.ReverseEndianness(Hostheader.Version);
                    Hostheader.FirmDataSize = BinaryPrimitives.ReverseEndianness(Hostheader.FirmDataSize);

                    // pos is where the Dante header must start, and the file has to hold at least
                    // that header.
                    long pos = packageHeaderSize + hostHeaderSize + Hostheader.FirmDataSize;
                    if (fs.Length < pos + danteHeaderSize)
                    {
                        throw new ArgumentException("Package size.");
                    }

                    // 探測dante Header
                    fs.Seek(pos, SeekOrigin.Begin);
                    BinaryReader danteReader = new BinaryReader(fs);
                    Danteheader = ByteToType<HostDanteHeader>(danteReader);
                    Danteheader.DeviceID = BinaryPrimitives.ReverseEndianness(Danteheader.DeviceID);
                    Danteheader.Version = BinaryPrimitives.ReverseEndianness(Danteheader.Version);
                    Danteheader.FirmDataSize = BinaryPrimitives.ReverseEndianness(Danteheader.FirmDataSize);

                    // 檢查整個檔案的大小是否正確
                    if (fs.Length != pos + danteHeaderSize + Danteheader.FirmDataSize)
                    {
                        throw new ArgumentException("Package size.");
                    }

                    // Signature fields are matched by substring, not by equality.
                    if (!Packageheader.Signature.Contains("SLS-"))
                    {
                        throw new ArgumentException("Package signature.");
                    }
                    if (!Packageheader.ModelName.Contains("SLS-1A"))
                    {
                        throw new ArgumentException("Package signature.");
                    }
                    if (!Packageheader.Destination.Contains("WW"))
                    {
                        throw new ArgumentException("Package signature.");
                    }
                    if (!Hostheader.Signature.Contains("HOST"))
                    {
                        throw new ArgumentException("Host signature.");
                    }
                    if (!Danteheader.Signature.Contains("DANTE"))
                    {
                        throw new ArgumentException("Dante signature.");
                    }
                    if (Hostheader.DeviceID != (uint)Device.IDENTIFICATION.HOST)
                    {
                        throw new ArgumentException("Host device id.");
                    }
                    if (Danteheader.DeviceID != (uint)Device.IDENTIFICATION.DANTE)
                    {
                        throw new ArgumentException("Dante device id.");
                    }
                    // Accepted ranges are 1 to 99999 for the package and 1 to 9999 for Host and
                    // Dante.
                    if (Packageheader.PackageVersion < 1 || 99999 < Packageheader.PackageVersion)
                    {
                        throw new ArgumentException("Package Version.");
                    }
                    if (Hostheader.Version < 1 || 9999 < Hostheader.Version)
                    {
                        throw new ArgumentException("Host Version.");
                    }
                    if (Danteheader.Version < 1 || 9999 < Danteheader.Version)
                    {
                        throw new ArgumentException("Dante Version.");
                    }

                    // Hashing starts at the PackageVersion field's offset within the package
                    // header and runs to the end of the file, over the raw file bytes.
                    fs.Seek(Marshal.OffsetOf(typeof(PackageHeader), "PackageVersion").ToInt32(), SeekOrigin.Begin);
                    if (!await PackageHashCheckAsync(fs, Packageheader.Hash))
                    {
                        throw new ArgumentException("Package hash.");
                    }




                }
                finally
                {
                    // Disposal sits in finally so that the throwing checks also release the file.
                    fs.Dispose();
                }
                bRes = true;
            }
            catch (ArgumentException)
            {

            }
            catch (ObjectDisposedException)
            {

            }
            catch (IOException)
            {

            }

            return bRes;
        }
        /// <summary>
        /// Computes SHA-1 from the stream's current position to the end and compares it with the
        /// first 20 bytes (HashSize 160 / 8) of packageHash. Reports PACKAGE_CHECK progress while
        /// reading.
        /// </summary>
        private async Task<bool> PackageHashCheckAsync(FileStream fs, byte[] packageHash)
        {
            bool bRes = false;
            using (SHA1 hash = SHA1.Create())
            {
                int bytesRead = 0;
                int readed = 0;
                // Bytes left to hash, used as the progress total.
                int total = (int)(fs.Length - fs.Position);
                int blockSize = LA1BlockbufferSize;

                byte[] buf = new byte[blockSize];
                do
                {
                    bytesRead = await fs.ReadAsync(buf, 0, blockSize);
                    if (bytesRead > 0)
                    {
                        hash.TransformBlock(buf, 0, bytesRead, null, 0);
                    }
                    else
                    {
                        // A zero-length read means end of stream. TransformFinalBlock then
                        // completes the hash, and the loop exits.
                        hash.TransformFinalBlock(buf, 0, 0);
                    }


                    // The first block always reports. Later blocks report only after a rise above
                    // 0.01 or once readed reaches total. PackageCheck_ratio is 0, so Progress
                    // stays 0 here and only the first block and the iterations at total produce
                    // reports.
                    if (readed == 0)
                    {
                        readed += bytesRead;
                        UploadPackageProgress progress = new UploadPackageProgress(PackageUpdateEnum.PACKAGE_CHECK, mUpdateGroup, readed, total);
                        mProgessReporter?.Report(progress);
                        mOld_package_progress = progress.Progress;
                    }
                    else
                    {
                        readed += bytesRead;
                        UploadPackageProgress progress = new UploadPackageProgress(PackageUpdateEnum.PACKAGE_CHECK, mUpdateGroup, readed, total);
                        if (mOld_package_progress + 0.01f < progress.Progress || readed == total)
                        {
                            mProgessReporter?.Report(progress);
                            mOld_package_progress = progress.Progress;

                        }
                    }
                } while (bytesRead > 0);
                byte[] hashSHA1 = new byte[hash.HashSize / 8];
                Array.Copy(packageHash, hashSHA1, hashSHA1.Length);
                bRes = hash.Hash.SequenceEqual(hashSHA1);
            }
            return bRes;
        }
        /// <summary>
        /// Reads sizeof(T) bytes, pins them and marshals a T from that memory, freeing the handle
        /// right after the copy. PackageCheckAsync checks the file length before each call.
        /// </summary>
        private static T ByteToType<T>(BinaryReader reader)
        {
            GCHandle gch = GCHandle.Alloc(reader.ReadBytes(Marshal.SizeOf(typeof(T))), GCHandleType.Pinned);
            T result = (T)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(T));
            gch.Free();
            return result;

        }
        /// <summary>
        /// Subtracts 700 and the Host and Dante versions from the system version, with a floor of
        /// 0. Example: sys 1500, host 300, dante 400 -&gt; 1500 &gt; 1400 -&gt; 100; sys 1200 with
        /// the same parts -&gt; 0.
        /// </summary>
        static private uint InverseOperationDSPVer(uint sys_ver, uint host_ver, uint dante_ver)
        {

            return sys_ver > 700 + host_ver + dante_ver ? sys_ver - 700 - host_ver - dante_ver : 0;
        }
        /// <summary>
        /// Splits on '.' and uses the first two parts. A minor of three or more digits scales major
        /// by 1000, otherwise by 100: "2.005" -&gt; 2005, "2.5" -&gt; 205, "2" or "a.b" -&gt; 0.
        /// </summary>
        static private uint ConvertVerString(string ver_str)
        {
            uint res = 0;
            string[] values = ver_str.Split('.');
            if (values.Length >= 2)
            {
                if (values[1].Length >= 3)
                {
                    if ((uint.TryParse(values[1], out uint minor)) && (uint.TryParse(values[0], out uint major)))
                    {
                        res = major * 1000 + minor;
                    }
                }
                else
                {
                    if ((uint.TryParse(values[1], out uint minor)) && (uint.TryParse(values[0], out uint major)))
                    {
                        res = major * 100 + minor;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Turns one unit's phase progress into a cumulative fraction: each phase adds its weighted
        /// percent to the full weights of earlier phases. Example: DANTE_UPDATEING at 50% gives 0.3
        /// + 0.5 * 0.6 = 0.6. The unit total averages Dante and Host, and the group figure is
        /// rebuilt and reported under the updater lock.
        /// </summary>
        private void OnProgressChanged(UploadBytesProgress pro)
        {
            if (pro.GroupInst is LA1UnitUpdate unit)
            {
                // Callbacks for a unit without a lock object are dropped.
                if (unit.LockObject == null)
                {
                    return;
                }
                lock (unit.LockObject)
                {
                    switch (pro.State)
                    {
                        case LA1UpdateEnum.DANTE_UPLOADING:
                            // PercentComplete divides by TotalBytes, so zero totals are skipped
                            // and the previous value is kept.
                            if (pro.TotalBytes != 0)
                            {
                                unit.Dante_total_progress = 0 + pro.PercentComplete * DanteUpload_ratio;
                            }
                            break;
                        case LA1UpdateEnum.DANTE_UPDATEING:
                            if (pro.TotalBytes != 0)
                            {
                                unit.Dante_total_progress = DanteUpload_ratio + pro.PercentComplete * DanteUpdate_ratio;
                            }
                            break;
                        case LA1UpdateEnum.DANTE_VERIFYING:
                            if (pro.TotalBytes != 0)
                            {
                                unit.Dante_total_progress = DanteUpload_ratio + DanteUpdate_ratio + pro.PercentComplete * DanteVerify_ratio;
                            }
                            break;
                        case LA1UpdateEnum.DANTE_REBOOT:
                            if (pro.TotalBytes != 0)
                            {
                                unit.Dante_total_progress = DanteUpload_ratio + DanteUpdate_ratio + DanteVerify_ratio + pro.PercentComplete * DanteReboot_ratio;
                            }
                            break;
                        case LA1UpdateEnum.DANTE_FINISHED:
                            // Finished states pin the part at 1.0 whatever the byte counts.
                            unit.Dante_total_progress = DanteUpload_ratio + DanteUpdate_ratio + DanteVerify_ratio + DanteReboot_ratio;
                            break;

                        case LA1UpdateEnum.LA1_CHECKING:
                            unit.La1_total_progress = 0;
                            break;
                        case LA1UpdateEnum.LA1_ERASEING:
                            unit.La1_total_progress = 0;
                            if (pro.TotalBytes == 0)
                            {
                                unit.La1_total_progress = 0;
                            }
                            else
                            {
                                unit.La1_total_progress = pro.PercentComplete * LA1Erase_ratio;
                            }
                            break;
                        case LA1UpdateEnum.LA1_UPLOADING:
                            // Here a zero total still advances the fraction to the end of the
                            // erase phase.
                            if (pro.TotalBytes == 0)
                            {
                                unit.La1_total_progress = LA1Erase_ratio;
                            }
                            else
                            {
                                unit.La1_total_progress = LA1Erase_ratio + pro.PercentComplete * LA1Upload_ratio;
                            }
                            break;
                        case LA1UpdateEnum.LA1_VERIFYING:
                            if (pro.TotalBytes != 0)
                            {
                                unit.La1_total_progress = LA1Erase_ratio + LA1Upload_ratio + pro.PercentComplete * LA1Verify_ratio;
                            }
                            break;
                        case LA1UpdateEnum.LA1_UPDATEING:
                            if (pro.TotalBytes != 0)
                            {
                                unit.La1_total_progress = LA1Erase_ratio + LA1Upload_ratio + LA1Verify_ratio + pro.PercentComplete * LA1Updating_ratio;
                            }
                            break;
                        case LA1UpdateEnum.LA1_FINISHED:
                            unit.La1_total_progress = LA1Erase_ratio + LA1Upload_ratio + LA1Verify_ratio + LA1Updating_ratio;
                            break;
                        // DANTE_CHECKING leaves the fractions unchanged.
                        case LA1UpdateEnum.DANTE_CHECKING:

                            break;
                    }
                    // Example: Dante 0.6 and Host 0.25 -> unit 0.425.
                    unit.Unit_total_progress = (unit.Dante_total_progress + unit.La1_total_progress) / 2;

                }
                lock (LockObject)
                {
                    // The two-argument constructor averages Unit_total_progress over all units and
                    // scales the mean by 0.9.
                    UploadPackageProgress progress = new UploadPackageProgress(PackageUpdateEnum.PACKAGE_UPDATE, mUpdateGroup);
                    if (mOld_package_progress + 0.01f < progress.Progress || progress.Progress >= 1.0f)
                    {
                        mProgessReporter?.Report(progress);
                        mOld_package_progress = progress.Progress;
                    }
                }

            }
        }

    }
}
