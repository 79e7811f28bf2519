/*
 * Package-level progress snapshot that captures each device's unit fraction and derives one
 * overall fraction from the state, either from the unit average or from an explicit byte count.
 */
using System;
using System.Collections.Generic;

namespace FenneFen.Model
{
    public class UploadPackageProgress
    {
        /// <summary>
        /// Phase weights are 0 for check, 0.9 for update and 0.1 for result, so check-state reports
        /// always compute 0.
        /// </summary>
        static readonly float PackageCheck_ratio = 0.00f;
        static readonly float PackageUpdate_ratio = 0.90f;
        static readonly float PackageResult_ratio = 0.10f;
        public UploadPackageProgress(PackageUpdateEnum state, List<LA1UnitUpdate> grp)
        {
            int cnt = 0;
            float sum = 0;
            State = state;
            Unit = new List<KeyValuePair<LA1Device, float>>();
            foreach (var u in grp)
            {
                KeyValuePair<LA1Device, float> kp = new KeyValuePair<LA1Device, float>(u.Device, u.Unit_total_progress);
                Unit.Add(kp);
                sum += u.Unit_total_progress;
                cnt++;
            }
            // Mean unit fraction times 0.9, e.g. units at 0.5 and 1.0 give 0.675. An empty group
            // divides 0 by 0, which gives NaN.
            Progress = PackageCheck_ratio + (sum / cnt) * PackageUpdate_ratio;
        }

        /// <summary>
        /// Keeps the unit list from the first constructor but replaces Progress using _bytes/_total
        /// for the given state. PACKAGE_FINISHED and any other unlisted state give 1.0.
        /// </summary>
        public UploadPackageProgress(PackageUpdateEnum state, List<LA1UnitUpdate> grp, int _bytes, int _total) : 
            this(state, grp)
        {
            float progress;
            if(State == PackageUpdateEnum.PACKAGE_CHECK)
            {
                if(_total!=0)
                    progress = ((float)_bytes / (float)_total) * PackageCheck_ratio;
                else
                    progress = 0;
            }
            else if(State == PackageUpdateEnum.PACKAGE_UPDATE)
            {
                if (_total != 0)
                    progress = PackageCheck_ratio + ((float)_bytes / (float)_total) * PackageUpdate_ratio;
                else
                    progress = PackageCheck_ratio;
            }
            else if(State == PackageUpdateEnum.PACKAGE_RESULT)
            {
                if (_total != 0)
                    progress = PackageCheck_ratio + PackageUpdate_ratio + ((float)_bytes / (float)_total) * PackageResult_ratio;
                else
                    progress = PackageCheck_ratio + PackageUpdate_ratio;
            }
            else
            {
                progress = 1.0f;
            }
            Progress = progress;

        }
        public PackageUpdateEnum State { get; private set; }
        public float Progress { get; private set; }
        public List<KeyValuePair<LA1Device, float>> Unit { get; private set; }
    }
}
