/*
 * Holds a MAC address string plus ten parallel slots, each pairing a string with five signed-byte
 * values, all at the same index.
 */
namespace FenneFen.Model
{
	public class BeamDirectry
	{
		public string MacAddress { get; }
		/// <summary>
		/// Slots start as empty strings rather than null; the sbyte arrays start at zero.
		/// </summary>
		public string[] Directry = new string[10] { string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty };
		public sbyte[] Filter = new sbyte[10];
		public sbyte[] Steering = new sbyte[10];
		public sbyte[] Spread = new sbyte[10];
		public sbyte[] RoomSize = new sbyte[10];
		public sbyte[] RoomSloped = new sbyte[10];

		/// <summary>
		/// MacAddress has no setter, so it is fixed here as empty.
		/// </summary>
		public BeamDirectry()
		{
			MacAddress = string.Empty;
		}

		public BeamDirectry(string MacAddress)
		{
			this.MacAddress = MacAddress;
		}
	}
}
