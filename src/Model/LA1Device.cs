/*
 * Keeps a local copy of one loudspeaker unit's settings and reads or writes each setting through
 * the DanteDevice held in Dante. Each Get…Sync method hands a private field or buffer to a vendor
 * call so the reply lands straight in the cache. Each Set…Sync method sends the value and updates
 * the cache only when the call returns AUD_SUCCESS. Every …Async method runs its Sync twin on
 * Task.Run and returns that method's error code. A BeamDirectry object, matched by the formatted
 * host MAC string, stores per-bank beam-direction text and is wiped whenever the group changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FenneFen.Model.DanteControl;

namespace FenneFen.Model
{
	/// <summary>
	/// Formatted string properties (MAC, IP, version) are computed on every read from the raw
	/// cached fields, so they show whatever the last successful or partial vendor read left there.
	/// </summary>
	public class LA1Device
	{
        // ビーム指向記憶用
        public BeamDirectry BeamDirectryObj;

		// Danteデバイス
		private DanteDevice _Dante;
		/// <summary>
		/// Must be assigned before any Get…/Set… method runs, because each of them dereferences it
		/// without a null check.
		/// </summary>
		public DanteDevice Dante
		{
			get{ return _Dante; }
			set{ _Dante = value; }
		}

		// Dante MAC Address
		private string _DanteMacAddress;
		public string DanteMacAddress
		{
			get   { return _DanteMacAddress; }
			set	  { _DanteMacAddress = value; }
		}

		// Dante IP Address
		private string _DanteIPAddress;
		public string DanteIPAddress
		{
			get   { return _DanteIPAddress; }
			set	  { _DanteIPAddress = value; }
		}

		// Dante IP Auto
		private byte _DanteIpAuto;
		/// <summary>
		/// Filled by reference in GetDanteNetworkSync together with the other Dante network
		/// strings.
		/// </summary>
		public byte DanteIPAuto
		{
			get	  { return _DanteIpAuto; }
			set	  { _DanteIpAuto = value; }
		}

		// Dante Subnet Mask
		private string _DanteSubnetMask;
		public string DanteSubnetMask
		{
			get	  { return _DanteSubnetMask; }
			set   { _DanteSubnetMask = value; }
		}

		// Dante Gateway
		private string _DanteGateway;
		public string DanteGateway
		{
			get	  { return _DanteGateway; }
			set	  { _DanteGateway = value; }
		}

		// SetPosition
		private byte _SetPosition;
		/// <summary>
		/// Read-only from outside; it changes only through GetPositionSync or a successful
		/// SetPositionSync.
		/// </summary>
		public byte SetPosition
		{
			get	  { return _SetPosition; }
		}

		// Group (Dante LA-1)
		private LA1Group _Group;
		public LA1Group Group
		{
			get	  { return _Group; }
			set	  { _Group = value; }
		}

    	// Group Array
    	private byte[] _GroupMac = new byte[36];
        /// <summary>
        /// Returns the cached array itself, so writes by a caller change the cached group directly.
        /// After a successful SetGroupSync this is the caller's own array.
        /// </summary>
        public byte[] GroupMac
        {
            get   { return _GroupMac; }
        }
		// Group Array (64bit)
		public ulong[] GroupMac64
		{
			// Splits the 36-byte group buffer into six 6-byte MAC addresses and packs each into a
			// ulong, least significant byte first. It reads all 36 bytes, so the buffer must hold
			// at least that many.
			get
			{
				ulong[] MacAddress = new ulong[6];
				int Order;
				int Count;

				for( Order=0; Order<6; Order++ )
				{
					// Byte Count of entry Order is shifted left by Count*8. For example, bytes 00
					// 11 22 33 44 55 give 0x554433221100. The shifted bytes never overlap, so +=
					// gives the same result as a bitwise OR.
					for( Count=0; Count<6; Count++ )	{ MacAddress[Order] += ((ulong)GroupMac[Order*6 + Count]<<(Count*8)); }
				}

				return MacAddress;
			}
		}
		// Group MAC Address String
		public string GroupMacStr
		{
			// Returns an empty string for a null buffer or any length other than 36. Otherwise it
			// gives six dash-separated MACs joined by commas, e.g.
			// "00-11-22-33-44-55,00-00-00-00-00-00,...".
			get
			{
				if( _GroupMac == null )				{ return string.Empty; }
				if( _GroupMac.Length != 36 )		{ return string.Empty; }
				
				string GroupMacStr = string.Empty;
				for( int Order=0;Order<6;Order++ )
				{
				    if( Order != 0 )				{ GroupMacStr += ","; }

					for( int Count=0;Count<6;Count++ )
					{
						if( Count  != 0 )			{ GroupMacStr += "-"; }
						
						// The "x2" format gives two lowercase hex digits per byte, so 0x0A prints
						// as "0a".
						GroupMacStr += _GroupMac[Order*6+Count].ToString("x2");
					}
				}
			    
			    return GroupMacStr;
			}
		}

		// Group Order
		private int _GroupOrder;
		/// <summary>
		/// A plain cached value; no vendor call in this class reads or writes it.
		/// </summary>
		public int GroupOrder
		{
			get   { return _GroupOrder; }
			set	  { _GroupOrder = value; }
		}

		// Audio Spec
		private byte _AudioSpec;
		public byte AudioSpec
		{
			get   { return _AudioSpec; }
		}

		// Preset Mode
		private byte _PresetMode;
		public byte PresetMode
		{
			get	  { return _PresetMode; }
		}

		// Current Bank
		private byte _CurrentBank;
		public byte CurrentBank
		{
			get	  { return _CurrentBank; }
		}

		// Target Bank
		private byte _TargetBank;
		public byte TargetBank
		{
			get	  { return _TargetBank; }
		}

		// Test Tone
		private byte _TestTone;
		public byte TestTone
		{
			get	  { return _TestTone; }
		}

		// Delay
		private ushort _Delay;
		public ushort Delay
		{
			get	  { return _Delay; }
		}

		// EQ
		private sbyte[] _EQ = new sbyte[32];
		public sbyte[] EQ
		{
			get	  { return _EQ; }
			set	  { _EQ = value; }
		}

		// Analog Gain
		private sbyte _AnalogGain;
		public sbyte AnalogGain
		{
			get	  { return _AnalogGain; }
		}

		// System Version Major
		private ushort _SystemVersionMajor;
		public ushort SystemVersionMajor
		{
			get  { return _SystemVersionMajor; }
		}

		// System Version Minor
		ushort _SystemVersionMinor;
		public ushort SystemVersionMinor
		{
			get  { return _SystemVersionMinor; }
		}

		// System Version
		public string SystemVersion
		{
			// The minor part is zero-padded to three digits: major 1 and minor 5 give "1.005".
			get  { return _SystemVersionMajor.ToString() + "." + _SystemVersionMinor.ToString("D3"); }
		}

		// Dante Version Major
		byte _DanteVersionMajor;
		// Dante Version Minor
		byte _DanteVersionMinor;
		// Dante Version
		public string DanteVersion
		{
			// The minor part is padded to two digits: 4 and 2 give "4.02". HostVersion below uses
			// the same rule.
			get  { return _DanteVersionMajor.ToString() + "." + _DanteVersionMinor.ToString("D2"); }
		}

		// Host Version Major
		byte _HostVersionMajor;
		// Host Version Minor
		byte _HostVersionMinor;
		// Host Version
		public string HostVersion
		{
			get  { return _HostVersionMajor.ToString() + "." + _HostVersionMinor.ToString("D2"); }
		}

    	// Host MAC Address
        private readonly byte[] _ByteArrayHostMacAddress = new byte[Constant.MacAddresByteSize];
    	/// <summary>
    	/// Formats bytes 0 to 5 as lowercase hex joined by dashes. SetBeamDirectryObj and
    	/// CreateBeamDirectry use this string as the key, so it must be read after the MAC bytes
    	/// are filled in.
    	/// </summary>
    	public string HostMacAddress
    	{
    	    get
    	    {
				return _ByteArrayHostMacAddress[0].ToString("x2") + "-" +
					   _ByteArrayHostMacAddress[1].ToString("x2") + "-" +
					   _ByteArrayHostMacAddress[2].ToString("x2") + "-" +
					   _ByteArrayHostMacAddress[3].ToString("x2") + "-" +
					   _ByteArrayHostMacAddress[4].ToString("x2") + "-" +
					   _ByteArrayHostMacAddress[5].ToString("x2") ;
    	    }
    	}

		// Host MAC Address
		public byte[] ByteArrayHostMacAddress
		{
		    // Returns the live buffer that GetHostMacAddressSync and SetUnknownDeviceMacAddress
		    // fill in place.
		    get    { return _ByteArrayHostMacAddress; }
		}

		public ulong HostMacAddress64
		{
			get
			{
				ulong MacAddress = 0;
				// Little-endian packing over Constant.MacAddresByteSize bytes: byte 0 is the
				// lowest byte, so 0A 0B 0C … becomes …0C0B0A. SetUnknownDeviceMacAddress reverses
				// this packing.
				for( int Count=0; Count<Constant.MacAddresByteSize; Count++ ) { MacAddress += ((ulong)_ByteArrayHostMacAddress[Count]<<(Count*8)); }
				
				return MacAddress;
			}
		}

    	// Host IP Address Auto 32
		private uint _HostIPAddressAuto32;
        public uint HostIPAddressAuto32
    	{
			get   { return _HostIPAddressAuto32; }
		}
		
		// Host IP Address Manu 32
		private uint _HostIPAddressManu32;
		public uint HostIPAddressManu32
    	{
			get   { return _HostIPAddressManu32; }
		}

    	// Host IP Address
    	public string HostIPAddress
    	{
			get
			{
			    // HostIPAuto decides which stored address is shown. Both addresses are cached by
			    // GetHostIPSync, but only one is returned.
			    if( HostIPAuto == Constant.IPAuto ) {
			        return ((byte)(_HostIPAddressAuto32	>> (8*3))).ToString() + "." +
                		   ((byte)(_HostIPAddressAuto32	>> (8*2))).ToString() + "." +
                		   ((byte)(_HostIPAddressAuto32	>> (8*1))).ToString() + "." +
                		   ((byte)(_HostIPAddressAuto32	>> (8*0))).ToString();
			    }

			    return ((byte)(_HostIPAddressManu32 >> (8*3))).ToString() + "." +
			           ((byte)(_HostIPAddressManu32 >> (8*2))).ToString() + "." +
			           ((byte)(_HostIPAddressManu32 >> (8*1))).ToString() + "." +
			           ((byte)(_HostIPAddressManu32 >> (8*0))).ToString();
			}
		}

		// Host IP Auto
		private byte _HostIPAuto;
		public byte HostIPAuto
		{
			get	  { return _HostIPAuto; }
		}

		// Host Subnet Mask 32
		private uint _HostSubnetMask32;
		public uint HostSubnetMask32
		{
			get   { return _HostSubnetMask32; }
		}

		// Host Subnet Mask
		public string HostSubnetMask
		{
			get
			{
			    return ((byte)(_HostSubnetMask32 >> (8 * 3))).ToString() + "." +
			           ((byte)(_HostSubnetMask32 >> (8 * 2))).ToString() + "." +
			           ((byte)(_HostSubnetMask32 >> (8 * 1))).ToString() + "." +
			           ((byte)(_HostSubnetMask32 >> (8 * 0))).ToString();
			}
		}
		
		// Host Gateway 32
		private uint _HostGateway32;
		public uint HostGateway32
		{
			get   { return _HostGateway32; }
		}

		// Host Gateway
		public string HostGateway
		{
			get
			{
			    return ((byte)(_HostGateway32 >> (8 * 3))).ToString() + "." +
			           ((byte)(_HostGateway32 >> (8 * 2))).ToString() + "." +
			           ((byte)(_HostGateway32 >> (8 * 1))).ToString() + "." +
			           ((byte)(_HostGateway32 >> (8 * 0))).ToString();
			}
		}

		// Power Control
		private byte _PowerControl;
		public byte PowerControl
		{
			get   { return _PowerControl; }
		}

		// LED
		private byte _LED;
		public byte LED
		{
			get	  { return _LED; }
		}

		// Status
		private byte _Status;
		public byte Status
		{
			get	  { return _Status; }
		}

		// Update Error Code
		private LA1DeviceUpdateError _UpdateErrorCode;
		/// <summary>
		/// Settable from outside; no method in this class assigns it.
		/// </summary>
		public LA1DeviceUpdateError UpdateErrorCode
		{
			get	  { return _UpdateErrorCode; }
			set	  { _UpdateErrorCode = value; }
		}
		
		private bool _Unknown;
		/// <summary>
		/// Acts only as a gate. SetUnknownDeviceMacAddress writes the MAC buffer only when this is
		/// true.
		/// </summary>
		public bool Unknown
		{
			get { return _Unknown; }
			set { _Unknown = value; }
		}

		private bool _Custom;
		/// <summary>
		/// Set only by a successful GetPresetModeSync. It is true when the reported mode matches
		/// none of the six PresetModeType constants.
		/// </summary>
		public bool Custom
		{
			get { return _Custom; }
		}

		// ContradictionFlag
		private bool _GroupContradiction;
		/// <summary>
		/// Settable from outside; no method in this class reads or sets it.
		/// </summary>
		public bool GroupContradiction
		{
			get  { return _GroupContradiction; }
			set  { _GroupContradiction = value; }
		}

		// SRateMode
		private ushort _SRateMode;
		public ushort SRateMode
		{
			get { return _SRateMode; }
		}

    	// CurrentSRate
    	private uint _CurrSRate;
    	public uint CurrSRate
    	{
	    	get { return _CurrSRate; }
		}

    	// NextSRate
    	private uint _NextSRate;
    	public uint NextSRate
    	{
	    	get { return _NextSRate; }
		}

		// AvailSRates
		private List<uint> _AvailSRates = new List<uint>();
		/// <summary>
		/// This same list instance is passed to GetDanteSRate, so callers holding this reference
		/// see what that call puts into it.
		/// </summary>
		public List<uint> AvailSRates
		{
	    	get { return _AvailSRates; }
		}

		/// <summary>
		/// Starts with eight empty entries, so indexes 0 to 7 are valid without adding anything
		/// first.
		/// </summary>
		public List<string> Subscription = new List<string>{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
		
		// デバイスロック
		private byte _DeviceLock;
		public byte DeviceLock
		{
	    	get { return _DeviceLock; }
	    	set { _DeviceLock = value; }
		}

        public LA1Device()
        {
            // Only Unknown is set here. Every other field keeps its default until the matching
            // Get… method or property setter runs.
            Unknown = false;
        }

		public void CreateBeamDirectry()
		{
			// Creates the beam-direction record keyed by the current HostMacAddress string. The
			// host MAC bytes should be filled in before this runs.
			BeamDirectryObj = new BeamDirectry(HostMacAddress);
		}

		public void SetBeamDirectry(BeamDirectry BeamDirectryObj)
		{
			this.BeamDirectryObj = BeamDirectryObj;
		}

		public void SetBeamDirectryObj(List<BeamDirectry> BeamDirectryList)
		{
			// A null list leaves the device untouched, so BeamDirectryObj may stay null and the
			// bank helpers below then do nothing.
			if(BeamDirectryList == null)	return;

			// An object that is already attached is kept. The list is searched only when nothing
			// is attached yet.
			if(BeamDirectryObj == null)
			{
				foreach(BeamDirectry d in BeamDirectryList)
				{
					// Matching is plain string equality against the formatted host MAC, so both
					// sides must use the same lowercase dash-separated form.
					if(this.HostMacAddress.Equals(d.MacAddress))
					{
						SetBeamDirectry(d);
						// continue does not end the loop, so the scan runs to the end and the last
						// matching entry in the list is the one kept.
						continue;
					}
				}

				if(BeamDirectryObj == null)
				{
					// No entry matched, so a fresh record is created and added to the caller's
					// list. The list grows by one entry for this device.
					CreateBeamDirectry();
					BeamDirectryList.Add(BeamDirectryObj);
				}
			}
		}

		public string GetBeamDirectryBank(int Bank)
		{
			if(BeamDirectryObj == null)
			{
				return string.Empty;
			}
			// Only the upper bound is checked, so Bank must be zero or more. An out-of-range index
			// returns an empty string rather than throwing.
			if(Bank >= BeamDirectryObj.Directry.Length)
			{
				return string.Empty;
			}

			return BeamDirectryObj.Directry[Bank];
		}

		public void SetBeamDirectryBank(int Bank, string Directry)
		{
			if(BeamDirectryObj == null)
			{
				return;
			}
			// Out-of-range or missing-object cases are ignored without any error result.
			if(Bank >= BeamDirectryObj.Directry.Length)
			{
				return;
			}

			BeamDirectryObj.Directry[Bank] = Directry;
		}

		public void ClearBeamDirectryAll()
		{
			if(BeamDirectryObj == null)
			{
				return;
			}

			// Each slot is overwritten with an empty string; the array keeps its length.
			for(int Bank = 0; Bank < BeamDirectryObj.Directry.Length; Bank++)
			{
				BeamDirectryObj.Directry[Bank] = string.Empty;
			}
		}

        // ----------------------------------------------------------------------
        // Statusゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetStatusSync()
    	{
    	    // The flag returned alongside the status is kept only in this local and then
    	    // discarded.
    	    byte Flag = 0x00;
    	    return Dante.GetVendorStatus(ref _Status, ref Flag);
        }

		public async Task<DapiErrorCode> GetStatusAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			// The lambda writes the captured local, so the initial AUD_SUCCESS is replaced by
			// whatever the Sync method returns. Every other Async wrapper here follows this
			// pattern.
			await Task.Run(() => ErrorCode = GetStatusSync());
									
			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Power Controlゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetPowerControlSync()
    	{
    		// The field is passed by reference and kept with no success check, so after a failed
    		// call it holds whatever the vendor call left in it.
    		return Dante.GetVendorPowerControl(ref _PowerControl);
        }

		public async Task<DapiErrorCode> GetPowerControlAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetPowerControlSync());
									
			return ErrorCode;
		}

		public DapiErrorCode SetPowerControlSync(byte Control)
		{
			// The cache changes only on success, so after a failure PowerControl still shows the
			// last confirmed value. The other Set…Sync methods follow the same rule.
			DapiErrorCode ErrorCode = Dante.SetVendorPowerControl(Control);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				_PowerControl = Control;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetPowerControlAsync(byte Control)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetPowerControlSync(Control));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Groupゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetGroupSync()
    	{
    		// The cached 36-byte buffer itself is handed over and filled in place. Nothing
    		// replaces the array, so references taken from GroupMac stay current.
    		return Dante.GetVendorGroup(_GroupMac);
        }

		public async Task<DapiErrorCode> GetGroupAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetGroupSync());
									
			return ErrorCode;
		}

		public DapiErrorCode SetGroupSync(byte[] GroupMac)
		{
			DapiErrorCode ErrorCode = Dante.SetVendorGroup(GroupMac);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				// The caller's array replaces the cached buffer without a copy, so later changes
				// to it by the caller also change GroupMac and GroupMacStr.
				_GroupMac = GroupMac;
			}

			// Runs whether or not the vendor call succeeded, so a failed group change still
			// empties every beam-direction bank.
			ClearBeamDirectryAll();
			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetGroupAsync(byte[] GroupMac)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetGroupSync(GroupMac));

			return ErrorCode;
		}

		public DapiErrorCode SetGroupInitSync()
		{
			// Entry 0 gets the host MAC and the other five entries stay zero, making a group that
			// holds only this unit.
			byte[] GroupMac = new byte[36];
			
			for(int Count = 0; Count < Constant.MacAddresByteSize; Count++)
			{
				GroupMac[Count] = ByteArrayHostMacAddress[Count];
			}

			// The follow-up steps run only if the group write succeeds. Each step stops at its
			// first failure and returns that code.
			DapiErrorCode ErrorCode = Dante.SetVendorGroup(GroupMac);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				_GroupMac = GroupMac;

				/*Band Info Bank クリア*/
				ErrorCode = SetTargetBankSync(Constant.BankAll);
				// An early return here skips ClearBeamDirectryAll below, so the beam-direction
				// text stays when any follow-up step fails.
				if( ErrorCode != DapiErrorCode.AUD_SUCCESS )	{ return ErrorCode; }

				/*Band Info Selector 初期化*/
				sbyte[] Sele = new sbyte[3];
				// A new three-element array is sent, and C# initialises it to all zeros.
				ErrorCode = Dante.SetVendorFIRSelect(Sele);
				if( ErrorCode != DapiErrorCode.AUD_SUCCESS )	{ return ErrorCode; }

				/*Target BankとCurrent Bank合わせたいため0初期化*/
				ErrorCode = SetBankSync(Constant.Bank1);
				// SetBankSync also updates CurrentBank on success, so the cache matches the bank
				// just written.
				if( ErrorCode != DapiErrorCode.AUD_SUCCESS )	{ return ErrorCode; }
			}

			/*Group変更によるビーム指向の消去*/
			ClearBeamDirectryAll();

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetGroupInitAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetGroupInitSync());
									
			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // SetPositionゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetPositionSync()
    	{
    		// Position is read straight into the cached field by reference.
    		return Dante.GetVendorSetPosition(ref _SetPosition);
        }

		public async Task<DapiErrorCode> GetPositionAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetPositionSync());
									
			return ErrorCode;
		}

		public DapiErrorCode SetPositionSync(byte SetPosition)
		{
			// The cached position changes only if the device accepts the value.
			DapiErrorCode ErrorCode = Dante.SetVendorSetPosition(SetPosition);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				_SetPosition = SetPosition;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetPositionAsync(byte SetPosition)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetPositionSync(SetPosition));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // LEDゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetLEDSync()
    	{
    		// LED state is read straight into the cache by reference, without a success check.
    		return Dante.GetVendorLedDisplay(ref _LED);
        }

		public async Task<DapiErrorCode> GetLEDAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetLEDSync());
									
			return ErrorCode;
		}

		public DapiErrorCode SetLEDSync(byte OnOff)
		{
			DapiErrorCode ErrorCode = Dante.SetVendorLedDisplay(OnOff);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				_LED = OnOff;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetLEDAsync(byte OnOff)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetLEDSync(OnOff));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // System Versionゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetSystemVersionSync()
    	{
    	    ushort Major = 0;
    	    ushort Minor = 0;
    		// Reads into locals first, so a failed call leaves the cached version unchanged. The
    		// Dante and host version getters below work the same way.
    		DapiErrorCode ErrorCode = Dante.GetVendorSystemVersion(ref Major, ref Minor);
    		if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
    		{
    			_SystemVersionMajor = Major;
    			_SystemVersionMinor = Minor;
    		}
    		return ErrorCode;
        }

		public async Task<DapiErrorCode> GetSystemVersionAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetSystemVersionSync());

			return ErrorCode;
		}
        // ----------------------------------------------------------------------
        // Dante Versionゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetDanteVersionSync()
    	{
    	    byte Major = 0;
    	    byte Minor = 0;
    		DapiErrorCode ErrorCode = Dante.GetVendorDanteVersion(ref Major, ref Minor);
    		if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
    		{
    			_DanteVersionMajor = Major;
    			_DanteVersionMinor = Minor;
    		}
    		return ErrorCode;
        }

		public async Task<DapiErrorCode> GetDanteVersionAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetDanteVersionSync());

			return ErrorCode;
		}
        // ----------------------------------------------------------------------
        // Host Versionゲットセット
        // ----------------------------------------------------------------------
        public DapiErrorCode GetHostVersionSync()
    	{
    	    byte Major = 0;
    	    byte Minor = 0;
    		DapiErrorCode ErrorCode = Dante.GetVendorHostVersion(ref Major, ref Minor);
    		if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
    		{
    			_HostVersionMajor = Major;
    			_HostVersionMinor = Minor;
    		}
    		return ErrorCode;
        }

		public async Task<DapiErrorCode> GetHostVersionAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetHostVersionSync());

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Audio Specゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetAudioSpecSync()
		{
			// Audio spec has no setter here; this getter is the only writer of the field.
			return Dante.GetVendorAudioSpec(ref _AudioSpec);
		}

		public async Task<DapiErrorCode> GetAudioSpecAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetAudioSpecSync());

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // プリセットモードゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetPresetModeSync()
		{
			// The mode is read straight into the field. The Custom flag is recalculated only when
			// the read succeeds.
			DapiErrorCode ErrorCode = Dante.GetVendorPresetMode(ref _PresetMode);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				// Any value other than the six known PresetModeType constants marks the mode as
				// custom. The returned code stays AUD_SUCCESS in that case.
				if(PresetMode != Constant.PresetModeType1 && PresetMode != Constant.PresetModeType2 && PresetMode != Constant.PresetModeType3 && PresetMode != Constant.PresetModeType4 && PresetMode != Constant.PresetModeType5 && PresetMode != Constant.PresetModeType6 )
				{
				    _Custom = true;
					ErrorCode = DapiErrorCode.AUD_SUCCESS;
				}
				else
				{
				    _Custom = false;
				}															
			}
			return ErrorCode;
		}

		public async Task<DapiErrorCode> GetPresetModeAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetPresetModeSync());

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Current Bankゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetBankSync()
		{
			// Reads the current bank by reference into CurrentBank. SetTargetBankSync changes
			// TargetBank, a separate field.
			return Dante.GetVendorBank(ref _CurrentBank);
		}

		public async Task<DapiErrorCode> GetBankAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetBankSync());

			return ErrorCode;
		}

		public DapiErrorCode SetBankSync(byte Bank)
		{
			DapiErrorCode ErrorCode = Dante.SetVendorBank(Bank);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				// SetGroupInitSync relies on this update to leave CurrentBank at Bank1 after a
				// group reset.
				_CurrentBank = Bank;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetBankAsync(byte Bank)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetBankSync(Bank));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Test Toneゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetTestToneSync()
		{
			return Dante.GetVendorTestTone(ref _TestTone);
		}

		public async Task<DapiErrorCode> GetTestToneAsync()
		{
			// Uses the same wrapper pattern as GetStatusAsync.
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetTestToneSync());

			return ErrorCode;
		}

		public DapiErrorCode SetTestToneSync(byte TestTone)
		{
			DapiErrorCode ErrorCode = Dante.SetVendorTestTone(TestTone);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				// The test tone cache changes only after the device confirms the value.
				_TestTone = TestTone;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetTestToneAsync(byte TestTone)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetTestToneSync(TestTone));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Delayゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetDelaySync()
		{
			// The ushort delay is filled by reference with no success check.
			return Dante.GetVendorDelay(ref _Delay);
		}

		public async Task<DapiErrorCode> GetDelayAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetDelaySync());

			return ErrorCode;
		}

		public DapiErrorCode SetDelaySync(ushort Delay)
		{
			DapiErrorCode ErrorCode = Dante.SetVendorDelay(Delay);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				// The cached delay keeps its old value when the vendor call fails.
				_Delay = Delay;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetDelayAsync(ushort Delay)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetDelaySync(Delay));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Analog Gainゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetAnalogGainSync()
		{
			// Analog gain is signed, so negative values are cached as they arrive.
			return Dante.GetVendorAnalogGain(ref _AnalogGain);
		}

		public async Task<DapiErrorCode> GetAnalogGainAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetAnalogGainSync());

			return ErrorCode;
		}

		public DapiErrorCode SetAnalogGainSync(sbyte AnalogGain)
		{
			DapiErrorCode ErrorCode = Dante.SetVendorAnalogGain(AnalogGain);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				_AnalogGain = AnalogGain;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetAnalogGainAsync(sbyte AnalogGain)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetAnalogGainSync(AnalogGain));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Target Bankゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetTargetBankSync()
		{
			// Reads the target bank by reference into TargetBank, separate from CurrentBank.
			return Dante.GetVendorTargetBank(ref _TargetBank);
		}

		public async Task<DapiErrorCode> GetTargetBankAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetTargetBankSync());

			return ErrorCode;
		}

		public DapiErrorCode SetTargetBankSync(byte TargetBank)
		{
			DapiErrorCode ErrorCode = Dante.SetVendorTargetBank(TargetBank);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				// SetGroupInitSync uses this setter with Constant.BankAll before it resets the
				// current bank.
				_TargetBank = TargetBank;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetTargetBankAsync(byte TargetBank)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = SetTargetBankSync(TargetBank));

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Host MACゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetHostMacAddressSync()
		{
			// Fills the host MAC buffer in place. HostMacAddress, HostMacAddress64 and
			// beam-direction matching all read from it.
			return Dante.GetVendorHostMac(_ByteArrayHostMacAddress);
		}

		public async Task<DapiErrorCode> GetHostMacAddressAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetHostMacAddressSync());

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // Host IPゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetHostIPSync()
		{
			// One call fills the auto flag, both addresses, the mask and the gateway at once, so
			// HostIPAddress, HostSubnetMask and HostGateway all reflect that single reply.
			return Dante.GetVendorHostIP(ref _HostIPAuto, ref _HostIPAddressAuto32, ref _HostIPAddressManu32, ref _HostSubnetMask32, ref _HostGateway32);
		}

		public async Task<DapiErrorCode> GetHostIPAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetHostIPSync());

			return ErrorCode;
		}

        // ----------------------------------------------------------------------
        // SRateゲットセット
        // ----------------------------------------------------------------------
		public DapiErrorCode GetSRateSync()
		{
			// Mode, current rate and next rate are filled by reference, and the available-rate
			// list instance is handed over for the call to fill.
			return Dante.GetDanteSRate(ref _SRateMode, ref _CurrSRate, ref _NextSRate, _AvailSRates);
		}

		public async Task<DapiErrorCode> GetSRateAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => ErrorCode = GetSRateSync());

			return ErrorCode;
		}

		public DapiErrorCode SetSRateSync(uint SRate)
		{
			DapiErrorCode ErrorCode = Dante.SetDanteSRate(SRate);
			if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
			{
				// Only the current rate is updated on success; NextSRate and AvailSRates stay as
				// last read.
				_CurrSRate = SRate;
			}

			return ErrorCode;
		}

		public async Task<DapiErrorCode> SetSRateAsync(uint SRate)
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			await Task.Run(() => { ErrorCode = SetSRateSync(SRate); });
			
			return ErrorCode;
		}

		// Hostにアクセスできる２重化ポートが無い場合、自身のDanteMacアドレスを代替アドレスにする
		public void SetUnknownDeviceMacAddress(ulong MacAddress)
		{
			// Devices not flagged Unknown keep the MAC read from the device.
			if( Unknown == false ) { return; }

			// Stores the least significant byte at index 0, the inverse of HostMacAddress64. For
			// 0x554433221100, index 0 gets 0x00 and index 5 gets 0x55.
			for( int Count=0; Count<Constant.MacAddresByteSize; Count++ ) { _ByteArrayHostMacAddress[Count] = (byte)(MacAddress >> (Count * 8)); }
		}

        // Dante情報を得る
		public DapiErrorCode GetDanteNetworkSync()
		{
			string Unused = string.Empty;
			// The out arguments write the cached network strings directly. The third result goes
			// only to a local and is not kept.
			return Dante.GetDanteNetwork(out _DanteIPAddress, out _DanteMacAddress, out Unused, out _DanteSubnetMask, out _DanteGateway, ref _DanteIpAuto);
		}

		public async Task<DapiErrorCode> GetDanteIPAsync()
		{
			DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
			// Despite its name, this wraps the full network read, so it refreshes the Dante MAC,
			// mask, gateway and IP-auto flag as well as the IP address.
			await Task.Run(() =>
			{
				ErrorCode = GetDanteNetworkSync();
			});

			return ErrorCode;
		}
	}
}
