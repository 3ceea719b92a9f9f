// Replaces the HID library that USB-BAT was written against: only the members the program calls,
// with the HID work done by HidSharp.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using HidSharp;

namespace UsbLibrary
{
    public delegate void DataRecievedEventHandler(object sender, DataRecievedEventArgs args);

    public class DataRecievedEventArgs : EventArgs
    {
        /// <summary>
        /// One input report as read, report number at index 0.
        /// </summary>
        public byte[] data;

        public DataRecievedEventArgs(byte[] data)
        {
            this.data = data;
        }
    }

    public class UsbHidPort
    {
        public int VendorId { get; set; }

        public int ProductId { get; set; }

        public event EventHandler OnSpecifiedDeviceArrived;

        /// <summary>
        /// The opened device, or null while none is found.
        /// </summary>
        public SpecifiedDevice SpecifiedDevice { get; private set; }

        /// <summary>
        /// Looks the device up by vendor and product id. A device found while none is held is opened,
        /// held as a new SpecifiedDevice and announced; a device not found is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void CheckDevicePresent()
        {
            HidDevice device = DeviceList.Local.GetHidDeviceOrNull(this.VendorId, this.ProductId);
            HidStream stream;
            if (device == null)
            {
                this.SpecifiedDevice = null;
            }
            else if (this.SpecifiedDevice == null && device.TryOpen(out stream))
            {
                this.SpecifiedDevice = new SpecifiedDevice(this, stream);
                if (this.OnSpecifiedDeviceArrived != null)
                {
                    this.OnSpecifiedDeviceArrived(this, EventArgs.Empty);
                }
                // Reading starts once the arrival handlers are attached, so no report is missed.
                this.SpecifiedDevice.StartReading();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void Drop(SpecifiedDevice device)
        {
            if (this.SpecifiedDevice == device)
            {
                this.SpecifiedDevice = null;
            }
        }
    }

    public class SpecifiedDevice
    {
        private readonly UsbHidPort port;

        private readonly HidStream stream;

        public event DataRecievedEventHandler DataRecieved;

        public event EventHandler OnDeviceRemoved;

        internal SpecifiedDevice(UsbHidPort port, HidStream stream)
        {
            this.port = port;
            this.stream = stream;
        }

        internal void StartReading()
        {
            new Thread(this.ReadReports) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Raises DataRecieved for each input report until reading fails, then drops the device from
        /// the port and raises OnDeviceRemoved.
        /// </summary>
        private void ReadReports()
        {
            while (true)
            {
                byte[] report;
                try
                {
                    report = this.stream.Read();
                }
                catch (TimeoutException)
                {
                    // No report within the read timeout; the device is still there.
                    continue;
                }
                catch (Exception)
                {
                    break;
                }
                if (this.DataRecieved != null)
                {
                    this.DataRecieved(this, new DataRecievedEventArgs(report));
                }
            }
            this.stream.Dispose();
            this.port.Drop(this);
            if (this.OnDeviceRemoved != null)
            {
                this.OnDeviceRemoved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the record as one output report; byte 0 is the report number. A failure throws.
        /// </summary>
        public void SendData(byte[] data)
        {
            this.stream.Write(data);
        }
    }
}
