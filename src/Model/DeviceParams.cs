/*
 * Snapshots the settings of a list of LA1Device objects into DeviceParam records and moves them to
 * and from an XML file with XmlSerializer. SaveParams serializes the whole object, so Params and
 * every public field of each DeviceParam become XML elements, and LoadParams rebuilds the object
 * the same way. Both turn the expected file and serializer exceptions into a result, an
 * ExportError code or null, and let any other exception through. XmlSerializer uses the
 * parameterless constructors when it reads a file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace FenneFen.Model
{
    /// <summary>
    /// The settings of every device, as the export writes them to an XML file and the import
    /// reads them back.
    /// </summary>
    public class DeviceParams
    {
        /// <summary>
        /// Success and NoError share the value 0, and the three failures follow as 1, 2 and 3 in
        /// declaration order.
        /// </summary>
        public enum ExportError
        {
            Success = 0,
            NoError = Success,
            ExportPathError,
            ExportVolumeError,
            ExportWriteError,
        }

        // Windows codes of ERROR_DISK_FULL and ERROR_HANDLE_DISK_FULL.
        private const int DiskFullHResult = unchecked((int)0x80070070);
        private const int HandleDiskFullHResult = unchecked((int)0x80070027);

        /// <summary>
        /// Stays null after the parameterless constructor unless the file has a Params element, and
        /// LoadParams treats a null list as a foreign file.
        /// </summary>
        public List<DeviceParam> Params { get; set; }

        public DeviceParams()
        {
        }

        /// <summary>
        /// Adds one record per device in list order; an empty list gives an empty but non-null
        /// Params.
        /// </summary>
        public DeviceParams(List<LA1Device> Devices)
        {
            Params = new List<DeviceParam>();
            foreach (var Device in Devices)
            {
                Params.Add(new DeviceParam(Device));
            }
        }

        /// <summary>
        /// Writes the file; a failure is reported as a code, not an exception.
        /// </summary>
        public ExportError SaveParams(string path)
        {
            try
            {
                // FileMode.Create replaces any existing file at path.
                using (var Stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(DeviceParams)).Serialize(Stream, this);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException || e is DirectoryNotFoundException)
            {
                // This clause must come before the general IOException clause, because
                // DirectoryNotFoundException and PathTooLongException derive from IOException and
                // the first clause whose filter matches wins.
                return ExportError.ExportPathError;
            }
            catch (IOException e) when (e.HResult == DiskFullHResult || e.HResult == HandleDiskFullHResult)
            {
                // Checked before the last clause for the same reason, so that a full disk is told
                // apart from other write errors.
                return ExportError.ExportVolumeError;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                // XmlSerializer reports its own failures as InvalidOperationException, so they
                // count as write errors too.
                return ExportError.ExportWriteError;
            }
            return ExportError.Success;
        }

        /// <summary>
        /// Reads a file written by SaveParams; null when the file is not one of these files.
        /// </summary>
        public static DeviceParams LoadParams(string path)
        {
            try
            {
                using (var Stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var Loaded = new XmlSerializer(typeof(DeviceParams)).Deserialize(Stream) as DeviceParams;
                    // A file whose root lacks the Params element deserializes with Params null and
                    // is rejected here.
                    return (Loaded?.Params == null) ? null : Loaded;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException || e is ArgumentException || e is NotSupportedException)
            {
                // FileNotFoundException is an IOException, so a missing file also gives null.
                return null;
            }
        }
    }

    /// <summary>
    /// One device's settings, each taken from the LA1Device member of the same name.
    /// </summary>
    public class DeviceParam
    {
        public string DeviceName;
        public string HostMacAddress;
        public string GroupMacStr;
        public byte AudioSpec;
        public byte SetPosition;
        public uint CurrSRate;
        /// <summary>
        /// Initialized so that a record with no Subscription element still has an empty list.
        /// </summary>
        public List<string> Subscription = new List<string>();
        public byte CurrentBank;
        public BeamDirectry BeamDirectryObj;
        public ushort Delay;
        public sbyte AnalogGain;
        public sbyte[] EQ;
        public byte DanteIPAuto;
        public string DanteIPAddress;
        public string DanteSubnetMask;
        public string DanteGateway;
        public byte HostIPAuto;
        public string HostIPAddress;
        public string HostSubnetMask;
        public string HostGateway;
        public byte LED;
        public byte PowerControl;

        /// <summary>
        /// Used by XmlSerializer and by object initializers that fill only some fields, as the
        /// network dialog does; fields left out keep their defaults.
        /// </summary>
        public DeviceParam()
        {
        }

        public DeviceParam(LA1Device Device)
        {
            DeviceName = Device.Dante.DeviceName;
            HostMacAddress = Device.HostMacAddress;
            GroupMacStr = Device.GroupMacStr;
            AudioSpec = Device.AudioSpec;
            SetPosition = Device.SetPosition;
            CurrSRate = Device.CurrSRate;
            // The list and the EQ array are copied, so later changes to the device's own list or
            // array do not alter this record.
            Subscription = new List<string>(Device.Subscription);
            CurrentBank = Device.CurrentBank;
            BeamDirectryObj = Device.BeamDirectryObj;
            Delay = Device.Delay;
            AnalogGain = Device.AnalogGain;
            EQ = (sbyte[])Device.EQ.Clone();
            DanteIPAuto = Device.DanteIPAuto;
            DanteIPAddress = Device.DanteIPAddress;
            DanteSubnetMask = Device.DanteSubnetMask;
            DanteGateway = Device.DanteGateway;
            HostIPAuto = Device.HostIPAuto;
            HostIPAddress = Device.HostIPAddress;
            HostSubnetMask = Device.HostSubnetMask;
            HostGateway = Device.HostGateway;
            LED = Device.LED;
            PowerControl = Device.PowerControl;
        }
    }
}
