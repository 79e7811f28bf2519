/*
 * Progress message from one update phase, carrying the state, bytes done, bytes total and the
 * owning unit object.
 */
using System;

namespace FenneFen.Model
{
    public class UploadBytesProgress
    {
        public UploadBytesProgress(LA1UpdateEnum state, int bytesSended, int totalBytes, Object group)
        {
            State = state;
            BytesSended = bytesSended;
            TotalBytes = totalBytes;
            GroupInst = group; 
        }
        public int TotalBytes { get; private set; }
        public int BytesSended { get; private set; }
        /// <summary>
        /// Float division: 512 of 2048 gives 0.25. A TotalBytes of 0 yields NaN or Infinity, so
        /// callers check it first.
        /// </summary>
        public float PercentComplete
        {
            get
            {
                return ((float)BytesSended / (float)TotalBytes);
            }
        }
        public LA1UpdateEnum State
        {
            get;
            private set;
        }
        public Object GroupInst
        {
            get;
            private set;
        }


    }

}
