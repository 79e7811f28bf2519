namespace FenneFen.Model
{
    public static class Device
    {
        /// <summary>
        /// Device ids that the HOST and DANTE headers of a firmware package carry.
        /// </summary>
        public enum IDENTIFICATION : uint
        {
            RESERVED = 0,
            HOST = 1,
            DANTE = 2,
        }
    }
}
