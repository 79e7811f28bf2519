namespace FenneFen.Model.DanteControl
{
    /// <summary>
    /// Result of every call into DanteControlDll.dll; the native code returns 0 for success.
    /// The success value is read under four names.
    /// </summary>
    public enum DapiErrorCode : uint
    {
        AUD_SUCCESS = 0,
        DAPI_NO_ERROR = AUD_SUCCESS,
        DAPI_ERR_CODE_OK = AUD_SUCCESS,
        Success = AUD_SUCCESS,
        AUD_ERR_INVALIDDATA = 1,
        AUD_ERR_NOTCONN = 2,
        AUD_ERR_INVALIDSTATE = 3,
        AUD_ERR_FAULT = 4,
        AUD_ERR_INVALIDPARAMETER = 5,
    }
}
