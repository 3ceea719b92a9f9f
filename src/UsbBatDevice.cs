/*
 * Connects to one USB HID device chosen by vendor and product ID, passes its incoming reports on
 * through ReportReceived and its removal through DeviceDisconnected, and sends output reports. The
 * constructor hooks the port's arrival event, and each arrival hooks the data and removal events
 * of the device the port then holds. Write failures are shown in message boxes rather than thrown.
 */
using System;
using UsbLibrary;
using System.Windows;

namespace Ixsalia.misc.usb_bat
{
    public class UsbBatDevice
    {
        private UsbHidPort usb;

        public event DataRecievedEventHandler ReportReceived;

        public event EventHandler DeviceDisconnected;

        public UsbBatDevice()
        {
            this.usb = new UsbHidPort();
            // The IDs are set and the arrival handler is attached before CheckDevicePresent runs,
            // so the check looks for this device and its arrival can be handled.
            this.usb.VendorId = 0x18EF;
            this.usb.ProductId = 0xE01A;
            this.usb.OnSpecifiedDeviceArrived += new EventHandler(this.OnSpecifiedDeviceArrived);
            this.usb.CheckDevicePresent();
        }

        private void OnSpecifiedDeviceArrived(object sender, EventArgs e)
        {
            this.usb.SpecifiedDevice.DataRecieved += new DataRecievedEventHandler(this.SpecifiedDevice_DataRecieved);
            this.usb.SpecifiedDevice.OnDeviceRemoved += new EventHandler(this.SpecifiedDevice_OnDeviceRemoved);
        }

        private void SpecifiedDevice_DataRecieved(object sender, DataRecievedEventArgs args)
        {
            // The event is read once, so a handler removed on another thread cannot leave it null
            // at the call.
            DataRecievedEventHandler reportReceived = this.ReportReceived;
            if (reportReceived != null)
            {
                reportReceived(this, args);
            }
        }

        private void SpecifiedDevice_OnDeviceRemoved(object sender, EventArgs e)
        {
            // Presence is checked again before DeviceDisconnected is raised, so a handler that
            // reads DeviceConnected sees the port's updated state.
            this.usb.CheckDevicePresent();
            EventHandler deviceDisconnected = this.DeviceDisconnected;
            if (deviceDisconnected != null)
            {
                deviceDisconnected(this, e);
            }
        }

        public bool DeviceConnected => this.usb.SpecifiedDevice != null;

        private void WriteToDevice(byte[] outputReportBuffer)
        {
            // A missing device gets one more presence check, so a device attached after
            // construction can still be written to.
            if (!this.DeviceConnected)
            {
                this.usb.CheckDevicePresent();
            }
            try
            {
                if (this.usb.SpecifiedDevice != null)
                {
                    this.usb.SpecifiedDevice.SendData(outputReportBuffer);
                }
                else
                {
                    MessageBox.Show("Es wurde kein Gerät gefunden.\r\nÜberprüfen Sie die Verbindung zum Gerät.");
                }
            }
            catch (Exception Ex)
            {
                // Exceptions from sending are caught here and shown, so WriteData returns normally
                // even when the write fails.
                MessageBox.Show("Fehler in Kommunikation mit dem Gerät\r\n" + Ex.Message);
            }
        }

        public void WriteData(byte[] data)
        {
            this.WriteToDevice(data);
        }
    }
}
