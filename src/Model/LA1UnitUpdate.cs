/*
 * Per-device state for one package run: the Host and Dante LA1Update workers, their file windows,
 * and the Dante, Host and combined progress fractions under the unit's own lock.
 */
namespace FenneFen.Model
{
    public class LA1UnitUpdate
    {
        public LA1Update La1 { get; set; }
        public LA1Update Dante { get; set; }
        public LA1Device Device { get; set; }
        public float Dante_total_progress { get; set; }
        public float La1_total_progress { get; set; }
        public float Unit_total_progress { get; set; }
        public object LockObject { get; set; }
        public PartFilestream Fs_dante { get; set; }
        public PartFilestream Fs_la1 { get; set; }
        public LA1UnitUpdate()
        {
            Dante_total_progress = 0;
            La1_total_progress = 0;
            Unit_total_progress = 0;
            LockObject = new object();
        }
    }
}
