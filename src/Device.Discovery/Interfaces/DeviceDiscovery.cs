using System;

namespace Talvedex.Device.Discovery
{
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(IDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        public IDeviceInfo DeviceInfo { get; set; }
    }

    /// <summary>
    /// Events are raised synchronously on the thread that calls Discover, and only when a handler
    /// is attached.
    /// </summary>
    public abstract class DeviceDiscovery
    {
        public event EventHandler<DeviceDiscoveryStatusChangedEventArgs> DiscoveryStatusChanged;
        public event EventHandler<DeviceEventArgs> DeviceFound;
        public event EventHandler<EventArgs> ControllerListChanged;
        
        public abstract bool AutoDetectEnabled { get; set; }

        /// <summary>
        /// The message to use to broadcast on the network to locate devices that can respond to the message
        /// </summary>
        public abstract string BroadcastMessage { get; set; }

        /// <summary>
        /// Uses a standard discovery protocol to locate compatible devices
        /// Notifies potential users using DiscoveryStatusChanged event - used to indicate status of the discovery process
        /// Notifies potential users using DeviceFound event - used to indicate when a device has been found
        /// </summary>
        public abstract void Discover();

        /// <summary>
        /// Discover implementations raise InProgress at the start and Complete at the end.
        /// </summary>
        protected virtual void NotifyDeviceDiscoveryStatusChanged(Enums.Enums.DeviceDiscoveryStatus deviceDiscoveryStatus)
        {
            DiscoveryStatusChanged?.Invoke(this, new DeviceDiscoveryStatusChangedEventArgs(deviceDiscoveryStatus));
        }

        protected virtual void NotifyDeviceFound(IDeviceInfo deviceInfo)
        {
            DeviceFound?.Invoke(this, new DeviceEventArgs(deviceInfo));
        }

        protected virtual void NotifyControllerListChanged()
        {
            ControllerListChanged?.Invoke(this, new EventArgs());
        }
    }
}
