using System.Collections.Generic;

namespace UsbEject
{
    /// <summary>
    /// Represents a volume device class that supports the <see cref="IReadOnlyCollection{T}"/> interface.
    /// </summary>
    public sealed class VolumeDeviceClass : DeviceClass, IReadOnlyCollection<Volume>
    {
        #region Fields

        private readonly System.Lazy<IDictionary<string, string>> _logicalDrives;
        private readonly System.Lazy<IReadOnlyCollection<Volume>> _volumes;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeDeviceClass"/> class.
        /// </summary>
        public VolumeDeviceClass()
          : base(Native.GUID_DEVINTERFACE_VOLUME)
        {
            // Both lists are built on first access only, so enumerating drives and devices costs
            // nothing until a caller reads them; the results are then cached for the life of this
            // instance.
            _logicalDrives = new System.Lazy<IDictionary<string, string>>(this.GetLogicalDrives);
            _volumes = new System.Lazy<IReadOnlyCollection<Volume>>(this.GetVolumes);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Creates a device object associated with the instance.
        /// </summary>
        /// <param name="deviceInfoData">The device information data (<see cref="Native.SP_DEVINFO_DATA"/>).</param>
        /// <param name="path">The path.</param>
        /// <param name="index">The index.</param>
        /// <returns>A device object associated with the instance.</returns>
        internal override Device CreateDevice(Native.SP_DEVINFO_DATA deviceInfoData, string path, int index)
        {
            return new Volume(this, deviceInfoData, path, index);
        }

        #region GetLogicalDrives

        internal IDictionary<string, string> LogicalDrives
        {
            get { return _logicalDrives.Value; }
        }

        private IDictionary<string, string> GetLogicalDrives()
        {
            var results = new Dictionary<string, string>();
            var buffer = new System.Text.StringBuilder(1024);

            foreach (var logicalDrive in System.Environment.GetLogicalDrives())
            {
                // Drives whose volume name cannot be resolved, such as some network or empty
                // drives, are skipped rather than failing the whole map.
                if (Native.GetVolumeNameForVolumeMountPoint(logicalDrive, buffer, buffer.Capacity))
                {
                    var logicalDriveKey = buffer.ToString();
                    // Keyed by the volume GUID path returned for the mount point; the value drops
                    // backslashes, so "E:\" is stored as "E:". Add throws if two drive roots
                    // report the same volume name.
                    results.Add(logicalDriveKey, logicalDrive.Replace(@"\", string.Empty));
                }
            }

            return results;
        }

        #endregion GetLogicalDrives

        #region GetVolumes

        public IReadOnlyCollection<Volume> Volumes
        {
            get { return _volumes.Value; }
        }

        private IReadOnlyCollection<Volume> GetVolumes()
        {
            var list = new List<Volume>();

            // Every device created for this class comes from CreateDevice, which always builds a
            // Volume, so the cast cannot fail for entries produced here.
            foreach (Volume volume in this.Devices)
            {
                list.Add(volume);
            }
            return list;
        }

        #endregion GetVolumes

        #region IReadOnlyCollection

        //
        // Zusammenfassung:
        //     Gibt einen Enumerator zurück, der eine Auflistung durchläuft.
        //
        // Rückgabewerte:
        //     Ein System.Collections.Generic.IEnumerator mit der Elementtyp Volume.
        public IEnumerator<Volume> GetEnumerator()
        {
            // Enumeration and Count go through the cached Volumes list, so devices attached after
            // the first access are not seen by this instance.
            return this.Volumes.GetEnumerator();
        }

        //
        // Zusammenfassung:
        //     Gibt einen Enumerator zurück, der eine Auflistung durchläuft.
        //
        // Rückgabewerte:
        //     Ein System.Collections.Generic.IEnumerator mit der Elementtyp Volume.
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.Volumes.GetEnumerator();
        }

        //
        // Zusammenfassung:
        //     Ruft die Anzahl der Elemente ab.
        //
        // Rückgabewerte:
        //     Die Anzahl der Elemente.
        public int Count
        {
            get { return this.Volumes.Count; }
        }

        #endregion IReadOnlyCollection

        #endregion Methods
    }
}
