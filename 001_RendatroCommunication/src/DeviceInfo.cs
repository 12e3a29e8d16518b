/*
 * Holds a device's id, name, type and version behind IDeviceInfo; the values come from a
 * constructor and can be replaced later through SetDevice.
 */
using Rendatro.Communication.Common;

namespace Rendatro.Communication
{
    public class DeviceInfo : IDeviceInfo
    {
        /// <summary>
        /// Set to this instance by both constructors, since the parameterless one chains to the
        /// four-argument one.
        /// </summary>
        protected internal readonly IDeviceInfo IDeviceInfo;


        private long _id;
        private string _name;
        private string _type;
        private string _version;

        public DeviceInfo()
            : this(0, string.Empty, string.Empty, string.Empty)
        {
        }

        public DeviceInfo(long id, string name, string type, string version)
        {
            IDeviceInfo = this;
            SetDevice(id, name, type, version);
        }

        /// <summary>
        /// Overwrites all four values without checks, so nulls are stored as given.
        /// </summary>
        public void SetDevice(long id, string name, string type, string version)
        {
            _id = id;
            _name = name;
            _type = type;
            _version = version;
        }

        /// <summary>
        /// Returns this same object, so later SetDevice calls show through it.
        /// </summary>
        public IDeviceInfo GetInfo() => this;


        public long ID => _id;
        public string Name => _name;
        public string Type => _type;
        public string Version => _version;
    }
}
