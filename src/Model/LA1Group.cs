using System.Collections.Generic;

namespace FenneFen.Model
{
    /// <summary>
    /// The units of one group, in placement order. Groups are compared by reference.
    /// </summary>
    public class LA1Group
    {
        public List<LA1Device> GroupList { get; } = new List<LA1Device>();

        public void Add(LA1Device Device)
        {
            GroupList.Add(Device);
        }
    }
}
