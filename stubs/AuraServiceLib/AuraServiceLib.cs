// Plain stand-in for the Aura RGB lighting SDK (AuraServiceLib COM interop): no lighting device here, so Enumerate returns an empty collection.
using System.Collections;
using System.Collections.Generic;

namespace AuraServiceLib
{
    public interface IAuraRgbLight
    {
        uint Color { get; set; }
    }

    public interface IAuraSyncDevice
    {
        IEnumerable<IAuraRgbLight> Lights { get; }

        void Apply();
    }

    public interface IAuraSyncDeviceCollection : IEnumerable
    {
    }

    public interface IAuraSdk
    {
        void SwitchMode();

        IAuraSyncDeviceCollection Enumerate(int deviceType);
    }

    public class AuraSdkClass : IAuraSdk
    {
        /// <summary>
        /// Does nothing in this stub, whereas the real SDK's SwitchMode hands control of the
        /// lighting over to the calling program.
        /// </summary>
        public void SwitchMode()
        {
        }

        public IAuraSyncDeviceCollection Enumerate(int deviceType)
        {
            return new DeviceCollection();
        }

        private class DeviceCollection : IAuraSyncDeviceCollection
        {
            private readonly List<IAuraSyncDevice> _devices = new List<IAuraSyncDevice>();

            public IEnumerator GetEnumerator()
            {
                return _devices.GetEnumerator();
            }
        }
    }
}
