/*
 * Drives a firmware update of one networked device over HTTP in two tracks of staged steps: the
 * Dante* methods (check boot info, upload, start reprogramming and poll progress, read the result
 * and wait out the reboot) and the LA1* methods (check, erase, upload, verify, start
 * reprogramming, find the host address again through the device object, read the result). Each
 * public step returns true or false: the exception types it catches become false, and when its
 * Target flag is off it only reports 100 of 100 and returns true. Every request goes through one
 * HttpClient to mIpAddress, which LA1UpdateAysnc replaces with the address the device reports.
 * Progress goes to mUnitProgress tagged with mUpdateState and mGroupObject, so the state must be
 * set before an upload whose callback reports it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace FenneFen.Model
{
    public class LA1Update : IDisposable
    {
        /// <summary>
        /// These flags gate each track: when one is false, the matching public methods do no
        /// network work and succeed at once.
        /// </summary>
        public bool TargetLA1 { get; set; }
        public bool TargetDante { get; set; }

        private HttpClient mHttpClient;
        /// <summary>
        /// Every request goes here; it starts as the constructor's address and LA1UpdateAysnc
        /// replaces it with the host address the device reports.
        /// </summary>
        private IPAddress mIpAddress;
        private readonly Action<UploadBytesProgress> mUnitProgress;
        private readonly CancellationToken mCancellationToken;
        /// <summary>
        /// Current stage, sent with every progress report, including the byte counts reported
        /// during MultipartFilePost.
        /// </summary>
        private LA1UpdateEnum mUpdateState;
        /// <summary>
        /// File part sent by the upload and verify posts; the first MultipartFilePost that sends it
        /// closes it, because disposing StreamContent disposes its stream.
        /// </summary>
        private readonly PartFilestream mPfs;
        private bool _disposed;

        private static readonly string DANTE_CHECK_CONTENT = "multiboot_info.cgi";
        private static readonly string DANTE_UPLOAD_CONTENT = "upload.cgi";
        private static readonly string DANTE_REPROGRAM_CONTENT = "reprogram.cgi";
        private static readonly string DANTE_UPDATE_CONTENT = "update_progress.cgi";
        private static readonly string DANTE_RESULT_CONTENT = "update_result.cgi";

        private static readonly string LA1_CHECK_CONTENT = "UpdateResult.html";
        private static readonly string LA1_ERASE_CONTENT = "user_erase.cgi";
        private static readonly string LA1_UPLOAD_CONTENT = "user_upload.cgi";
        private static readonly string LA1_VERIFY_CONTENT = "user_verify.cgi";
        private static readonly string LA1_REPROG_CONTENT = "startreprogram.cgi";
        private static readonly string LA1_RESULT_CONTENT = "UpdateResult.html";

        /// <summary>
        /// The wait lengths below are in seconds: the counted loops use one-second delays, and the
        /// other loops compare elapsed time.
        /// </summary>
        private static readonly int HostEraseWait = 15;
        private static readonly int HostUpdateWait = 60;

        private static readonly int DanteUpdateWait = 150;
        private static readonly int DanteUpdateCompleateWait = 60;
        private static readonly int DanteVendorMaxWait = 90;
        private static readonly int HostDHCPWait = 60;

        /// <summary>
        /// Passed unchanged with every progress report; LA1UpdateAysnc also requires it to be an
        /// LA1UnitUpdate with a Device.
        /// </summary>
        private readonly object mGroupObject;

        /// <summary>
        /// These fields are static, so the throttle in RediscoverIssue covers all instances
        /// together. RediscoverFinalIssueTime starts at type initialization, so calls in the first
        /// five seconds after that are skipped.
        /// </summary>
        static object RediscoverLockObj = new Object();
        private static readonly int RediscoverMinInterval = 5;
        static DateTime RediscoverFinalIssueTime = DateTime.Now;
        /// <summary>
        /// Sets up a client with no proxy, a 60-second timeout on each request including uploads,
        /// and no Expect: 100-continue, so bodies are sent without waiting for an interim reply.
        /// Both Target flags start false, so no step does network work until the caller sets them.
        /// </summary>
        public LA1Update(IPAddress devip, PartFilestream fs, Action<UploadBytesProgress> progressDelegate,object group, CancellationToken cancellationToken)
        {
            HttpClientHandler mHCH = new HttpClientHandler
            {
                UseProxy = false
            };

            mHttpClient = new HttpClient(handler: mHCH);

            mHttpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "FenneFen");
            mHttpClient.DefaultRequestHeaders.TryAddWithoutValidation("Cache-Control", "no-cache");
            mHttpClient.DefaultRequestHeaders.TryAddWithoutValidation("Connection", "keep-alive");
            mHttpClient.DefaultRequestHeaders.ExpectContinue = false;
            mIpAddress = devip;
            mHttpClient.Timeout = TimeSpan.FromSeconds(60);

            mPfs = fs;
            mUnitProgress = progressDelegate;
            mCancellationToken = cancellationToken;
            mUpdateState = LA1UpdateEnum.NOWORK;
            mGroupObject = group;

            TargetLA1 = false;
            TargetDante = false;
        }

        private Uri GetUri(string page)
        {
            if (mIpAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return new Uri("http://" + mIpAddress.ToString() + "/" + page);
            }
            else
            {
                return new Uri("http://[" + mIpAddress.ToString() + "]/" + page);
            }
        }
        public async Task<bool> DanteUpdateFileAysnc()
        {
            bool bRet = false;
            
            // Reports the upload as 100 of 100 even though nothing is sent.
            if(TargetDante == false)
            {
                return await Task.Run(() =>
                {
                    mUpdateState = LA1UpdateEnum.DANTE_UPLOADING;
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 100, 100, mGroupObject));
                        return true;
                });    
            }

            try
            {
                string bodyString = null;

                mUpdateState = LA1UpdateEnum.DANTE_CHECKING;
                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 0, mGroupObject));

                bodyString = await GetBody(DANTE_CHECK_CONTENT);

                // Both keys must appear in the boot info page as 'key: value' lines; if one is
                // missing, the step ends with false before any upload.
                string multibootSelect = ContentsPaser.GetResponesKeyword(bodyString, "Multiboot Select");
                string bootFrom = ContentsPaser.GetResponesKeyword(bodyString, "Boot from");

                if ((multibootSelect == "") || (bootFrom == ""))
                    throw new InvalidOperationException();

                await Task.Delay(1);

                // Set before the post so that the byte progress reported from MultipartFilePost
                // carries the uploading state.
                mUpdateState = LA1UpdateEnum.DANTE_UPLOADING;
                bodyString = await MultipartFilePost(DANTE_UPLOAD_CONTENT, mPfs, "la1_firmware", false);

                if (bodyString.IndexOf("Upload OK") < 0)
                    throw new InvalidOperationException();

                bRet = true;
            }

            catch (HttpRequestException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidOperationException) { }
            catch (DirectoryNotFoundException) { }
            catch (FileNotFoundException) { }
            catch (OperationCanceledException) { }

            // False when any listed exception was caught; other exception types pass to the
            // caller. OperationCanceledException also covers TaskCanceledException, which
            // HttpClient raises on timeout.
            return bRet;
        }

        public async Task<bool> DanteUpdateAysnc()
        {
            bool bRet = false;
            if (TargetDante == false)
            {
                return await Task.Run(() =>
                {
                    mUpdateState = LA1UpdateEnum.DANTE_FINISHED;
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 100, 100, mGroupObject));
                    return true;
                });
            }

            try
            {
                bool complete = false;
                int progress_value = 0;
                int old_value = 0;
                string stage_state = "";

                mUpdateState = LA1UpdateEnum.DANTE_UPDATEING;
                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 100, mGroupObject));

                string bodyString = await RequestPost(DANTE_REPROGRAM_CONTENT, false);

                if (bodyString.IndexOf("Update Start OK") < 0)
                    throw new InvalidOperationException();

                // Polls once per second up to DanteUpdateWait times, about 150 seconds plus
                // request time; running out without a complete stage gives false.
                for (int i = 0; i < DanteUpdateWait; i++)
                {
                    bodyString = await GetBody(DANTE_UPDATE_CONTENT);

                    string s_state = ContentsPaser.GetResponesKeyword(bodyString, "progress");
                    string s_error = ContentsPaser.GetResponesKeyword(bodyString, "error");
                    string s_stage = ContentsPaser.GetResponesKeyword(bodyString, "stage");

                    // Any text on an 'error:' line aborts the update.
                    if (s_error != "")
                        throw new InvalidOperationException();

                    // Once progress has reached 100, reports stop and the loop only waits for a
                    // stage containing 'complete'; later progress values, such as a compare stage
                    // starting again at 0, are no longer read.
                    if (old_value == 100)
                    {
                        if (s_stage.Contains("complete", StringComparison.CurrentCulture))
                        {
                            complete = true;
                            break;
                        }
                    }
                    else
                    {
                        // Stage text is only examined when it changes: a stage containing 'write'
                        // maps to updating, one containing 'compare' maps to verifying, and any
                        // other stage keeps the previous state.
                        if (stage_state != s_stage)
                        {
                            if (s_stage.Contains("write", StringComparison.CurrentCulture))
                            {
                                mUpdateState = LA1UpdateEnum.DANTE_UPDATEING;
                            }else if (s_stage.Contains("compare", StringComparison.CurrentCulture))
                            {
                                mUpdateState = LA1UpdateEnum.DANTE_VERIFYING;
                            }
                            stage_state = s_stage;
                        }

                        // '45%' parses to 45; a value equal to the last one, or one that is not a
                        // number, sends no report.
                        if (int.TryParse(s_state.TrimEnd('%'), out progress_value))
                        {
                            if (old_value != progress_value)
                            {
                                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, progress_value, 100, mGroupObject));
                                old_value = progress_value;
                            }
                        }
                    }

                    await Task.Delay(1000);
                    // Cancellation is only seen between polls, since GetBody passes no token.
                    mCancellationToken.ThrowIfCancellationRequested();
                }

                if (complete == false)
                    throw new InvalidOperationException();

                bRet = true;
            }

            catch (HttpRequestException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidOperationException) { }
            catch (DirectoryNotFoundException) { }
            catch (FileNotFoundException) { }
            catch (OperationCanceledException) { }

            return bRet;
        }

        public async Task<bool> DanteUpdateResultAysnc()
        {
            string bodyString = null;
            bool bRet = false;
            if (TargetDante == false)
            {
                return await Task.Run(() =>
                {
                    mUpdateState = LA1UpdateEnum.DANTE_FINISHED;
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 100, 100, mGroupObject));
                    return true;
                });
            }

            try
            {
                bodyString = await RequestPost(DANTE_RESULT_CONTENT, true);

                // Only these two checks report DANTE_FAILED before giving false; other failures in
                // this method return false without a failed report.
                if (bodyString.IndexOf("Update Completed") < 0)
                {
                    mUpdateState = LA1UpdateEnum.DANTE_FAILED;
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 0, mGroupObject));
                    throw new InvalidOperationException();
                }

                // The reboot countdown must be present, but its seconds are not used; the wait
                // below is always DanteUpdateCompleateWait.
                if (ContentsPaser.GetRebootTime(bodyString) == "")
                {
                    mUpdateState = LA1UpdateEnum.DANTE_FAILED;
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 0, mGroupObject));
                    throw new InvalidOperationException();
                }

                int reboot_max = DanteUpdateCompleateWait;

                mUpdateState = LA1UpdateEnum.DANTE_REBOOT;
                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, reboot_max, mGroupObject));

                // Reports 1 to 60 of 60, one per second, then asks for device rediscovery.
                for (int progress_value = 1; progress_value <= reboot_max; progress_value++)
                {
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, progress_value, reboot_max, mGroupObject));

                    await Task.Delay(1000);
                    mCancellationToken.ThrowIfCancellationRequested();
                }

                RediscoverIssue();

                mUpdateState = LA1UpdateEnum.DANTE_FINISHED;
                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 0, mGroupObject));

                bRet = true;
            }

            catch (HttpRequestException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidOperationException) { }
            catch (DirectoryNotFoundException) { }
            catch (FileNotFoundException) { }
            catch (OperationCanceledException) { }

            return bRet;
        }

        public async Task<bool> LA1UpdateFileAysnc()
        {
            string bodyString = null;
            bool bRet = false;
            // Reports verify as 100 of 100 without contacting the device.
            if (TargetLA1 == false)
            {
                return await Task.Run(() =>
                {
                    mUpdateState = LA1UpdateEnum.LA1_VERIFYING;
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 100, 100, mGroupObject));
                    return true;
                });
            }

            try
            {
                mUpdateState = LA1UpdateEnum.LA1_CHECKING;
                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 0, mGroupObject));

                bodyString = await GetBody(LA1_CHECK_CONTENT);
                // The result page must be reachable and mention 'result' before anything is
                // erased.
                if (bodyString.IndexOf("result") < 0)
                    throw new InvalidOperationException();

                mCancellationToken.ThrowIfCancellationRequested();
                await Task.Delay(1);

                mUpdateState = LA1UpdateEnum.LA1_ERASEING;
                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 0, mGroupObject));

                int kBytes = (int)(mPfs.Length / 1024);
                int remBytes = (int)(mPfs.Length % 1024);

                if (remBytes != 0)
                    kBytes++;

                kBytes = 2000000;

                // The erase request and a countdown start together. WhenAll waits for both, so
                // this stage lasts at least HostEraseWait seconds even if the erase answers
                // sooner, and an erase failure is only raised after the countdown ends.
                Task<string> eraseTask = LA1ErasePost(LA1_ERASE_CONTENT, kBytes);
                Task<string> waitTask = Task.Run(() =>
                    {
                        int eraseWait = HostEraseWait; // Sec
                        int progressValue = 0;
                        int progressMax = 0;
               
                        // Reports 1 to 15 of 15, one per second, on a pool thread blocked by
                        // Thread.Sleep; a cancellation thrown here surfaces through WhenAll.
                        for (progressValue = 0, progressMax = eraseWait, progressValue++; eraseWait > 0; eraseWait--)
                        {
                            Thread.Sleep(1000);
                            mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, progressValue, progressMax, mGroupObject));

                            mCancellationToken.ThrowIfCancellationRequested();
                            progressValue++;
                        }

                        return( "TIMEUP");
                    });

                var results = await Task.WhenAll(eraseTask, waitTask);
                bodyString = results[0];
                // Only the erase reply is checked; the countdown's 'TIMEUP' is ignored.
                if (bodyString.IndexOf("FINISHED") < 0)
                    throw new InvalidOperationException();


                mCancellationToken.ThrowIfCancellationRequested();
                await Task.Delay(1);

                mUpdateState = LA1UpdateEnum.LA1_UPLOADING;
                // A second stream on the same file sends the upload, so mPfs stays open for the
                // verify post below; FileShare.Read in the PartFilestream constructor lets both be
                // open at once.
                using (PartFilestream uploadStream = new PartFilestream(mPfs.BaseName))
                {
                    // PartLength must be set before PartPostion, because the PartPostion setter
                    // computes the part's end from the length already set.
                    uploadStream.PartLength = mPfs.PartLength;
                    uploadStream.PartPostion = mPfs.PartPostion;
                    uploadStream.VirtualName = mPfs.VirtualName;
                    bodyString = await MultipartFilePost(LA1_UPLOAD_CONTENT, uploadStream, "user_upload_file", false);

                    if (bodyString.Contains("FINISHED", StringComparison.CurrentCulture) == false)
                        throw new InvalidOperationException();

                    mCancellationToken.ThrowIfCancellationRequested();
                }

                await Task.Delay(1);

                mUpdateState = LA1UpdateEnum.LA1_VERIFYING;
                // Verify sends the same file part again, and this is the post that closes mPfs.
                bodyString = await MultipartFilePost(LA1_VERIFY_CONTENT, mPfs, "user_upload_file", false);

                // Contains with CurrentCulture is case-sensitive: 'FINISHED' succeeds, while
                // 'Failed' and any other reply both end as false through the catches.
                if (bodyString.Contains("FINISHED", StringComparison.CurrentCulture))
                {
                    bRet = true;
                }
                else if (bodyString.Contains("Failed", StringComparison.CurrentCulture))
                {
                    throw new InvalidOperationException();
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }

                mCancellationToken.ThrowIfCancellationRequested();
            }
            catch (HttpRequestException) { }
            catch (TaskCanceledException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidOperationException) { }
            catch (DirectoryNotFoundException) { }
            catch (FileNotFoundException) { }
            catch (OperationCanceledException) { }

            return bRet;
        }

        public async Task<bool> LA1UpdateAysnc()
        {
            string bodyString;
            bool bRet = false;
            if (TargetLA1 == false)
            {
                return await Task.Run(() =>
                {
                    mUpdateState = LA1UpdateEnum.LA1_FINISHED;
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 100, 100, mGroupObject));
                    return true;
                });
            }

            try
            {

                // The group object must be an LA1UnitUpdate whose Device is set; otherwise the
                // step fails.
                LA1UnitUpdate mGroup = mGroupObject as LA1UnitUpdate;
                if (mGroup == null)
                    throw new InvalidOperationException();

                LA1Device Device = mGroup.Device;
                if(Device == null)
                    throw new InvalidOperationException();

                DateTime TimerStart = DateTime.Now;
                TimeSpan timerInterval;

                DanteControl.DapiErrorCode retVal;
                // Retries GetHostIPSync with no pause until it reports OK or DanteVendorMaxWait
                // (90) seconds pass.
                do
                {
                    retVal = Device.GetHostIPSync();
                    if(retVal == DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                        break;

                    timerInterval = (DateTime.Now - TimerStart);
                } while (timerInterval.TotalSeconds <= DanteVendorMaxWait);

                if (retVal != DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                    throw new InvalidOperationException();

                TimerStart = DateTime.Now;
                do
                {
                    retVal = Device.GetHostIPSync();
                    if (retVal == DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                    {
                        if (Device.HostIPAddress.Equals("0.0.0.0") == false)
                        {
                            if (Device.HostIPAddress.StartsWith("169.254") == false)
                                break;
                        }
                    }

                    timerInterval = (DateTime.Now - TimerStart);
                } while (timerInterval.TotalSeconds <= HostDHCPWait);

                if (retVal != DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                    throw new InvalidOperationException();

                // From here on, every request of this instance goes to the host address the device
                // reported.
                mIpAddress = IPAddress.Parse(Device.HostIPAddress);

                mUpdateState = LA1UpdateEnum.LA1_UPDATEING;
                // Sent with Connection: close; the reply must contain 'Reprogramming'.
                bodyString = await RequestPost(LA1_REPROG_CONTENT, true);
                if (bodyString.IndexOf("Reprogramming") < 0)
                    throw new InvalidOperationException();

                int redirectWait = HostUpdateWait;
                int progressValue = 0;
                int progressMax = redirectWait;

                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, progressValue, progressMax, mGroupObject));

                // Reports 0 of 60 before the loop and then 1 to 60, one after each one-second
                // delay.
                for (progressValue++; redirectWait > 0; redirectWait--)
                {
                    await Task.Delay(1000);
                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, progressValue, progressMax,mGroupObject));

                    mCancellationToken.ThrowIfCancellationRequested();
                    progressValue++;
                }

                await Task.Delay(1);

                // After reprogramming, asks for rediscovery on each pass (throttled by
                // RediscoverIssue) until the device answers again, then reads the host address
                // again under the same rules as before.
                TimerStart = DateTime.Now;
                do
                {
                    RediscoverIssue();
                    retVal = Device.GetHostIPSync();
                    if (retVal == DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                        break;

                    timerInterval = (DateTime.Now - TimerStart);
                } while (timerInterval.TotalSeconds <= DanteVendorMaxWait);

                if (retVal != DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                    throw new InvalidOperationException();

                TimerStart = DateTime.Now;
                do
                {
                    retVal = Device.GetHostIPSync();
                    if (retVal == DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                    {
                        if (Device.HostIPAddress.Equals("0.0.0.0") == false)
                        {
                            if (Device.HostIPAddress.StartsWith("169.254") == false)
                                break;
                        }
                    }

                    timerInterval = (DateTime.Now - TimerStart);
                } while (timerInterval.TotalSeconds <= HostDHCPWait);

                if (retVal != DanteControl.DapiErrorCode.DAPI_ERR_CODE_OK)
                    throw new InvalidOperationException();

                mIpAddress = IPAddress.Parse(Device.HostIPAddress);

                // LA1_CHECK_CONTENT and LA1_RESULT_CONTENT name the same page, so it is read
                // twice: first it must mention 'result', then it must contain 'result=0'.
                bodyString = await GetBody(LA1_CHECK_CONTENT);
                if (bodyString.IndexOf("result") < 0)
                    throw new InvalidOperationException();

                mCancellationToken.ThrowIfCancellationRequested();
                await Task.Delay(1);

                bodyString = await GetBody(LA1_RESULT_CONTENT);
                if (bodyString.IndexOf("result=0") < 0)
                    throw new InvalidOperationException();

                mUpdateState = LA1UpdateEnum.LA1_FINISHED;
                mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, 0, 0, mGroupObject));

                bRet = true;
            }
            catch (HttpRequestException) { }
            catch (TaskCanceledException) { }
            catch (ArgumentOutOfRangeException) { }
            catch (InvalidOperationException) { }
            catch (DirectoryNotFoundException) { }
            catch (FileNotFoundException) { }
            catch (OperationCanceledException) { }

            return bRet;
        }

        /// <summary>
        /// Any status other than 200 becomes an ArgumentOutOfRangeException carrying the reason
        /// phrase, which every public step catches. No cancellation token is passed.
        /// </summary>
        private async Task<string> GetBody(string page)
        {
            HttpResponseMessage mHRMesg = await mHttpClient.GetAsync(GetUri(page));

            if (mHRMesg.StatusCode != HttpStatusCode.OK)
            {
                throw new ArgumentOutOfRangeException(mHRMesg.ReasonPhrase);
            }

            return await mHRMesg.Content.ReadAsStringAsync();
        }

        private async Task<string> RequestPost(string page, bool closereq)
        {
            string bodyString = null;

            using (HttpRequestMessage mHRMesg = new HttpRequestMessage(HttpMethod.Post, GetUri(string.Empty).ToString() + page))
            {
                mHRMesg.Headers.ConnectionClose = closereq;
                HttpResponseMessage PostRes = await mHttpClient.SendAsync(mHRMesg);

                if (PostRes.StatusCode != HttpStatusCode.OK)
                {
                    throw new ArgumentOutOfRangeException(PostRes.ReasonPhrase);
                }

                bodyString = await PostRes.Content.ReadAsStringAsync();
            }

            return bodyString;
        }

        private async Task<string> MultipartFilePost(string page, FileStream fs, String tagName, bool closereq)
        {
            // The boundary is made unique from the current tick count in hex.
            string boundary = string.Format("----WebKitFormBoundary{0}", DateTime.Now.Ticks.ToString("x"));
            string bodyString = null;

            using (HttpRequestMessage mHRMesg = new HttpRequestMessage(HttpMethod.Post, GetUri(string.Empty).ToString() + page))
            {
                using (MultipartFormDataContent mMPFDC = new MultipartFormDataContent(boundary: boundary))
                {
                    using (StreamContent mSC = new StreamContent(fs))
                    {
                        
                        // FileName comes from fs.Name, which for a PartFilestream is its
                        // VirtualName rather than the file path.
                        mSC.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "\"" + tagName + "\"",     // Name 属性に [""] が必要な場合は注意
                            FileName = "\"" + fs.Name + "\""  // FileName 属性に [""] が必要な場合は注意
                        };
                        mSC.Headers.ContentType = new MediaTypeHeaderValue("application/x-zip-compressed");
                        mMPFDC.Add(mSC);

                        // Wraps the multipart body so that each callback reports sent and total
                        // bytes, cast to int, with the current mUpdateState.
                        ProgressableStreamContent pssc = new ProgressableStreamContent(mMPFDC, 16384,
                               (sent, total) =>
                               {
                                    mUnitProgress?.Invoke(new UploadBytesProgress(mUpdateState, (int)sent, (int)total, mGroupObject));
                               });
                        // The wrapper's Content-Type is replaced with one naming the same boundary
                        // as the inner multipart content.
                        pssc.Headers.Remove("Content-Type");
                        pssc.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=" + boundary);

                        mHRMesg.Content = pssc;

                        mHRMesg.Headers.ConnectionClose = closereq;

                        await Task.Delay(1);

                        // This is the only request that takes the cancellation token, so an upload
                        // can be cancelled mid-transfer.
                        HttpResponseMessage PostRes = await mHttpClient.SendAsync(mHRMesg, mCancellationToken);

                        if (PostRes.StatusCode != HttpStatusCode.OK)
                        {
                            throw new ArgumentOutOfRangeException(PostRes.ReasonPhrase);
                        }

                        bodyString = await PostRes.Content.ReadAsStringAsync();
                    }
                }
            }

            return bodyString;
        }

        /// <summary>
        /// Posts erase_size=N as a form-urlencoded body and returns the reply text; a status other
        /// than 200 becomes an ArgumentOutOfRangeException.
        /// </summary>
        private async Task<string> LA1ErasePost(string page, int erase_size)
        {
            string bodyString = null;

            using (HttpRequestMessage mHRMesg = new HttpRequestMessage(HttpMethod.Post, GetUri(string.Empty).ToString() + page))
            {
                Dictionary<string, string> postParameter = new Dictionary<string, string>();
                postParameter.Add("erase_size", erase_size.ToString());

                using (var postcontent = new FormUrlEncodedContent(postParameter))
                {   
                    mHRMesg.Content = postcontent;

                    HttpResponseMessage PostRes = await mHttpClient.SendAsync(mHRMesg);

                    if (PostRes.StatusCode != HttpStatusCode.OK)
                    {
                        throw new ArgumentOutOfRangeException(PostRes.ReasonPhrase);
                    }

                    bodyString = await PostRes.Content.ReadAsStringAsync();
                }
            }
            return bodyString;
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the HttpClient is released; mPfs is not disposed here. Calls after the first do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && mHttpClient != null)
                {
                    mHttpClient.Dispose();
                    mHttpClient = null;
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Issues a rediscovery at most once per RediscoverMinInterval (5 s) across all instances;
        /// the lock keeps the time check and the update together when devices update in parallel.
        /// </summary>
        private static void RediscoverIssue()
        {
            lock (RediscoverLockObj)
            {
                if ((DateTime.Now - RediscoverFinalIssueTime).TotalSeconds <= RediscoverMinInterval)
                    return;

                DanteControl.DanteControlDllWrapper.BrowseRediscover();

                RediscoverFinalIssueTime = DateTime.Now;
            }
        }
    }
}
