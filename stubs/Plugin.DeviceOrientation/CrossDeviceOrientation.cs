// Stand-in for Plugin.DeviceOrientation (no registry here serves it): the phone's orientation lock.
// There is no device here to turn, so the lock changes nothing.
namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations { Undefined, Landscape, Portrait }

    public interface IDeviceOrientation
    {
        void LockOrientation(DeviceOrientations orientation);
    }
}

namespace Plugin.DeviceOrientation
{
    using Plugin.DeviceOrientation.Abstractions;

    public class CrossDeviceOrientation : IDeviceOrientation
    {
        public static IDeviceOrientation Current { get; } = new CrossDeviceOrientation();

        public void LockOrientation(DeviceOrientations orientation)
        {
        }
    }
}
