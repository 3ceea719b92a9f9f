/*
 * Drives a USB device from a WPF window by sending fixed-length output records and showing its
 * replies. Each command handler fills a record with report number 1, a count byte, a function ID
 * and parameters, then passes it to WriteData. Replies arrive through ReportReceived on another
 * thread and are handed to SetReport through the Dispatcher. SetReport turns execution replies
 * into Message text and status replies into currentStatus. The window is its own DataContext, so
 * the XAML binds to Message, Time, TimeString and currentStatus. The Time slider feeds both
 * TimeString and the time parameter built by TimeByte.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using UsbLibrary;
using System.Windows.Threading;

namespace Ixsalia.misc.usb_bat
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in the constructor, which also subscribes to its report and disconnect events.
        /// Every button handler writes through this instance.
        /// </summary>
        UsbBatDevice usbBatDevice;
        /// <summary>
        /// Length of every output record, with the report number at index 0, the count at index 1,
        /// the function ID at index 2 and parameters from index 3. Each handler allocates a new
        /// array of this size.
        /// </summary>
        int bufferSize = 64;

        /// <summary>
        /// Status and reply text shown in the window. SetReport and the disconnect handler write
        /// it, always on the UI thread.
        /// </summary>
        public readonly static DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(String),
            typeof(MainWindow), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Wrapper over MessageProperty so bindings and code share one value.
        /// </summary>
        public String Message
        {
            get { return (String)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Time in seconds, taken from the slider. The default 0.0 is below the 0.01 threshold, so
        /// it stands for "unendlich" in both TimeString and TimeByte.
        /// </summary>
        public readonly static DependencyProperty TimeProperty =
            DependencyProperty.Register("Time", typeof(Double),
            typeof(MainWindow), new UIPropertyMetadata(0.0));

        /// <summary>
        /// TimeByte reads this value when the display or beeper commands are sent.
        /// </summary>
        public Double Time
        {
            get { return (Double)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        /// <summary>
        /// Text form of Time. Its default "unendlich" matches what Slider_ValueChanged produces for
        /// Time below 0.01.
        /// </summary>
        public readonly static DependencyProperty TimeStringProperty =
            DependencyProperty.Register("TimeString", typeof(String),
            typeof(MainWindow), new UIPropertyMetadata("unendlich"));

        /// <summary>
        /// Set only by Slider_ValueChanged.
        /// </summary>
        public String TimeString
        {
            get { return (String)GetValue(TimeStringProperty); }
            set { SetValue(TimeStringProperty, value); }
        }

        /// <summary>
        /// Last decoded device status. It is registered without metadata, so the constructor
        /// assigns a fresh instance before any reply arrives.
        /// </summary>
        public readonly static DependencyProperty currentStatusProperty =
            DependencyProperty.Register("currentStatus", typeof(BATStatus),
            typeof(MainWindow));

        /// <summary>
        /// SetReport replaces the whole object on each status reply instead of changing its fields.
        /// </summary>
        public BATStatus currentStatus
        {
            get { return (BATStatus)this.GetValue(currentStatusProperty); }
            set { SetValue(currentStatusProperty, value); }
        }


        /// <summary>
        /// The device is created after InitializeComponent, so handlers that fire while the XAML
        /// loads can still find usbBatDevice null.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            // Bindings in the XAML resolve against this window's dependency properties.
            this.DataContext = this;
            this.currentStatus = new BATStatus();
            
            this.usbBatDevice = new UsbBatDevice();
            // Reports are handled by UsbBat_ReportReceived, which forwards the data to SetReport
            // on the UI thread.
            this.usbBatDevice.ReportReceived += new UsbLibrary.DataRecievedEventHandler(UsbBat_ReportReceived);
            this.usbBatDevice.DeviceDisconnected += new EventHandler(UsbBat_DeviceDisconnected);
        }
        
        /// <summary>
        /// Shows a message box with the exception text, the given module name and the name of the
        /// method that threw, taken from TargetSite.
        /// </summary>
        internal static void DisplayException(string moduleName, Exception e)
        {
            string errMessage = string.Empty;
            string errTitle = string.Empty;

            // Lines are separated with CR LF, so each item appears on its own line in the box.
            errMessage = "Exception: " + e.Message +
                "\r\nModule: " + moduleName +
                "\r\nMethod: " + e.TargetSite.Name;
            errTitle = "Unexpected Exception";
            MessageBox.Show(errMessage, errTitle, MessageBoxButton.OK);
        }

        /// <summary>
        /// USB-Bat Schnittstelle wurde getrennt
        /// </summary>
        private void UsbBat_DeviceDisconnected(object sender, EventArgs e)
        {
            // The removal is raised on the library's reading thread, so Message is set on the
            // dispatcher thread.
            this.Dispatcher.BeginInvoke(new Action(() => Message = "USB-Bat Schnittstelle wurde getrennt"));
        }

        /// <summary>
        /// Daten empfangen
        /// </summary>
        private void UsbBat_ReportReceived(object sender, DataRecievedEventArgs args)
        {
            // Dependency properties must be set on the UI thread, so the raw report bytes are
            // passed as the argument of an asynchronous dispatcher call to SetReport.
            this.Dispatcher.BeginInvoke(new ReportReceivedDelegate(SetReport), args.data);
        }
        private delegate void ReportReceivedDelegate(byte[] data);
        /// <summary>
        /// Decodes a reply by its type byte at index 2. 0xa0 is an execution reply with a result
        /// code at index 3, and 0xf5 is a status reply. Other type bytes are ignored, and a null
        /// record sets an error message.
        /// </summary>
        private void SetReport(byte[] currentRecord)
        {
            if (currentRecord != null)
            {
                if (currentRecord[2] == 0xa0)
                { // Ausfuehrungsantwort
                    // Result codes other than 0x00 to 0x03 leave Message unchanged.
                    switch (currentRecord[3])
                    {
                        case 0x00:
                            Message = "PC-Anweisung erfolgreich ausgeführt";
                            break;
                        case 0x01:
                            // The high nibble is the major version and the low nibble the minor,
                            // so 0x23 gives "Firmware-Version: 2.3".
                            Message = "Firmware-Version: " + (currentRecord[4] / 0x10) + "." + (currentRecord[4] % 0x10);
                            break;
                        case 0x02:
                            Message = "Unbekannte Befehls-ID";
                            break;
                        case 0x03:
                            Message = "Falsch angegebene Byte-Anzahl zur Befehls-ID";
                            break;
                    }
                }
                else if (currentRecord[2] == 0xf5)
                { // Statusantwort
                    // The four status bytes at indices 3 to 6 are copied into their own array,
                    // which BATStatus.FromBytes decodes.
                    byte[] data = new byte[4];
                    data[0] = currentRecord[3];
                    data[1] = currentRecord[4];
                    data[2] = currentRecord[5];
                    data[3] = currentRecord[6];
                    currentStatus = BATStatus.FromBytes(data);
                }
            }
            else
            {
                Message = "Fehler bei der Kommunikation, keine Daten empfangen";
            }
        }

        /// <summary>
        /// Puffergröße initialisieren
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e)
        {
            // Sets the record length to 64, the same value the field initializer already gives.
            this.bufferSize = 64;
        }

        /// <summary>
        /// Firmwaredaten abrufen
        /// </summary>
        private void ButtonFirmware_Click(object sender, RoutedEventArgs e)
        {
            // Firmware request: only the function ID 0xf0, so the count is 1. The reply comes back
            // as result code 0x01 in SetReport.
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x01;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf0;                 // Funktion FirmwareRead
            // New byte arrays are already zero, so this loop only makes the padding explicit. The
            // same holds for every handler below.
            for (int i = 0x03; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// DispayOn ausführen
        /// </summary>
        private void ButtonDispayOn_Click(object sender, RoutedEventArgs e)
        {
            // Display-on command with the time byte as its single parameter, so the count is 2.
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x02;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf1;                 // Funktion DispayOn
            // 0 means no time limit. Otherwise the byte holds hundredths of a second, see
            // TimeByte.
            currentRecord[0x03] = this.TimeByte();
            for (int i = 0x04; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// DispayOff ausführen
        /// </summary>
        private void ButtonDispayOff_Click(object sender, RoutedEventArgs e)
        {
            // Display-off command whose single parameter is 1 when the DisplayMode box is checked
            // and 0 otherwise.
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x02;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf2;                 // Funktion DispayOff
            if ((bool)this.DisplayMode.IsChecked)
            {
                currentRecord[0x03] = 1;
            }
            else
            {
                currentRecord[0x03] = 0;
            }
            
            for (int i = 0x04; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// PiepOn ausführen
        /// </summary>
        private void ButtonPiepOn_Click(object sender, RoutedEventArgs e)
        {
            // Beeper-on command. It has the same layout as display-on, with the time byte as its
            // parameter.
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x02;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf3;                 // Funktion PiepOn
            currentRecord[0x03] = this.TimeByte();
            for (int i = 0x04; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// PiepOff ausführen
        /// </summary>
        private void ButtonPiepOff_Click(object sender, RoutedEventArgs e)
        {
            // Beeper-off command with no parameters.
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x01;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf4;                 // Funktion PiepOff
            for (int i = 0x03; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Bat-Status auslesen
        /// </summary>
        private void ButtonStatus_Click(object sender, RoutedEventArgs e)
        {
            // Sends the 0xf5 status request. The reply is decoded asynchronously by SetReport into
            // currentStatus.
            this.GetStatus();
        }

        /// <summary>
        /// ButtonInkReset ausführen
        /// </summary>
        private void ButtonInkReset_Click(object sender, RoutedEventArgs e)
        {
            // Sends function 0xf6 with no parameters.
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x01;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf6;                 // Funktion InkReset
            for (int i = 0x03; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// LcdMode ausführen
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sends the selected index of the combo box as the LCD mode parameter of function
            // 0xf7, so index 2 is sent as byte 0x02.
            ComboBox comboBox = (ComboBox)sender;
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe1 ReportNr 1
            currentRecord[0x01] = 0x02;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf7;                 // Funktion LcdMode
            currentRecord[0x03] = (Byte)comboBox.SelectedIndex;

            for (int i = 0x04; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            // The check matters if SelectionChanged fires during InitializeComponent, which runs
            // before the constructor creates the device.
            if (this.usbBatDevice != null)
                this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Updates only the text form. The time byte is computed again from Time at each send.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.Time < 0.01)
            {
                this.TimeString = "unendlich";
            }
            else
            {
                // The "F" format gives two decimals in the current culture, so a Time of 1.5 shows
                // as "1.50 s".
                this.TimeString = this.Time.ToString("F") + " s";
            }
        }
        /// <summary>
        /// Converts Time to hundredths of a second, rounded by adding 0.005 before the cast
        /// truncates. For example, 1.234 s gives 123.9, which is sent as 123. Times below 0.01 give
        /// 0, meaning no limit.
        /// </summary>
        private Byte TimeByte()
        {
            Byte time = 0x00; // unendlich
            if (this.Time >= 0.01)
            {
                time = (Byte)((this.Time + 0.005) * 100); // (wert + 0,005) * 100 = sec
            }
            return time;
        }
        /// <summary>
        /// Status abfragen
        /// </summary>
        private void GetStatus()
        {
            // Status request with function 0xf5. The same ID marks the status reply that SetReport
            // recognizes.
            Byte[] currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x01;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf5;                 // Funktion StatusRead
            for (int i = 0x03; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Writes raw bytes to one display page. The page ID is 0xd0 plus the selected index, so
        /// index 3 gives 0xd3, the same IDs the image upload uses.
        /// </summary>
        private void ButtonWritePage_Click(object sender, RoutedEventArgs e)
        {
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe1 ReportNr 1
            // The count stays 0x3e, the function ID plus 61 data bytes, whatever length the
            // payload has. Unused bytes remain zero.
            currentRecord[0x01] = 0x3e;              // Anzahl Bytes
            currentRecord[0x02] = (Byte)(0xd0 + PageID.SelectedIndex); //ID

            string payload = PageData.Text;

            // Accepts only hex digits in pairs that fit into the 61 bytes after the header, which
            // is at most 122 characters. An empty box passes all three checks and sends a page of
            // zeros.
            if (new System.Text.RegularExpressions.Regex("^([0-9a-fA-F]*)$").IsMatch(payload) && payload.Length % 2 == 0
                && payload.Length / 2 <= this.bufferSize - 0x03)//hexadecimal
            {
                for (int i = 0; i < payload.Length; i += 2)
                {
                    string str = payload.Substring(i, 2);
                    // Each pair fills the next byte from index 3, so "0AFF" sets index 3 to 0x0A
                    // and index 4 to 0xFF.
                    currentRecord[0x03+i/2] = byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
                }

                this.usbBatDevice.WriteData(currentRecord);
                // The white background clears the red mark left by earlier rejected input.
                PageData.Background = System.Windows.Media.Brushes.White;
            }
            else
            {
                PageData.Background = System.Windows.Media.Brushes.Red;
            }

        }

        /// <summary>
        /// Writes text to the display. The count 0x18 covers the function ID, the row-and-position
        /// byte, the position byte and 21 characters.
        /// </summary>
        private void ButtonWriteString_Click(object sender, RoutedEventArgs e)
        {
            Byte[] currentRecord;
            currentRecord = new Byte[this.bufferSize];

            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe1 ReportNr 1
            currentRecord[0x01] = 0x18;                 // Anzahl Bytes (21 + ggf. Lücken)
            currentRecord[0x02] = 0xd8;                 // Funktion Zeichenkette
            // The row index goes in the high nibble and the position index in the low nibble, so
            // row 2 at position 3 gives 0x23.
            currentRecord[0x03] = (Byte)(ZeileID.SelectedIndex * 0x10 + PositionsID.SelectedIndex);
            if(Position.Text.Length != 0)
            {
                // An empty box leaves the position at 0. Text that is not a number from 0 to 255
                // turns the box red and sends nothing.
                if (!Byte.TryParse(Position.Text, out currentRecord[0x04]))
                {
                    Position.Background = System.Windows.Media.Brushes.Red;
                    return;
                }
            }
            // Reached only when the position is empty or parsed, so the red mark from a failed
            // parse is cleared.
            Position.Background = System.Windows.Media.Brushes.White;

            // Reads the text box named String, which is not the System.String type.
            String s = String.Text;
            // Pads shorter text with spaces to 21 characters, so the rest of the line is
            // overwritten. Longer text is cut to the 59 bytes left in the record.
            for (int i = s.Length; i <= 20; i++)
                s += " ";
            
            // ASCIIEncoding replaces characters outside ASCII with '?', so each character still
            // takes one byte.
            Encoding ascii = new System.Text.ASCIIEncoding();
            byte[] byte_array = ascii.GetBytes(s);
            Array.Copy(byte_array, 0, currentRecord, 5, Math.Min(byte_array.Length, this.bufferSize - 5));
            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Sends function 0xd9 with no parameters.
        /// </summary>
        private void ButtonClearDisplay_Click(object sender, RoutedEventArgs e)
        {
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x01;                 // Anzahl Bytes
            currentRecord[0x02] = 0xd9;                 // Funktion ClearDisplay
            for (int i = 0x03; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Clears one page. The parameter is the index selected in PagedID.
        /// </summary>
        private void ButtonClearPage_Click(object sender, RoutedEventArgs e)
        {
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x02;                 // Anzahl Bytes
            currentRecord[0x02] = 0xda;                 // Funktion ClearPage
            currentRecord[0x03] = (Byte)PagedID.SelectedIndex;
            for (int i = 0x04; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Clears one line. The parameter is the index selected in ZeiledID.
        /// </summary>
        private void ButtonClearLine_Click(object sender, RoutedEventArgs e)
        {
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x02;                 // Anzahl Bytes
            currentRecord[0x02] = 0xdb;                 // Funktion ClearLine
            currentRecord[0x03] = (Byte)ZeiledID.SelectedIndex;
            for (int i = 0x04; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Loads a bitmap and sends it as eight pages of 61 columns, each column byte holding eight
        /// vertical pixels. Only pixels with x below 122 and y below 32 are used.
        /// </summary>
        private void ButtonWriteImage_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dlg.Filter = "Bitmap|*.bmp";

            if (dlg.ShowDialog() == true)
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(dlg.FileName);
                // Copies the image into a Bitmap so GetPixel can be used and the file can be
                // released.
                Bitmap bm = new Bitmap(image);
                // The copy no longer needs the file, so it is released here.
                image.Dispose();

                // Each array holds one page's column bytes. The pages run left to right and then
                // top to bottom in 8-row bands, two pages per band.
                Byte[] page0 = new Byte[61];
                Byte[] page1 = new Byte[61];
                Byte[] page2 = new Byte[61];
                Byte[] page3 = new Byte[61];
                Byte[] page4 = new Byte[61];
                Byte[] page5 = new Byte[61];
                Byte[] page6 = new Byte[61];
                Byte[] page7 = new Byte[61];

                for (int x = 0; x < bm.Width; x++)
                    for (int y = 0; y < bm.Height; y++)
                    {
                        System.Drawing.Color col = bm.GetPixel(x, y);
                        // A pixel counts as black when red, green and blue are all 50 or less. All
                        // other pixels leave their bit at 0.
                        if (col.B <= 50 && col.G <= 50 && col.R <= 50)
                        { //black

                            // The band is y/8 and the half is x/61, and bit y%8 of column x%61 is
                            // set. For example, a black pixel at (63, 10) adds 1 << 2 = 4 to
                            // page3[2]. Each pixel is visited once, so += acts like setting the
                            // bit.
                            if (y < 8 && x < 61)
                                page0[x % 61] += (Byte)(1 << (y % 8));
                            else if (y < 8 && x < 122)
                                page1[x % 61] += (Byte)(1 << (y % 8));
                            else if (y < 16 && x < 61)
                                page2[x % 61] += (Byte)(1 << (y % 8));
                            else if (y < 16 && x < 122)
                                page3[x % 61] += (Byte)(1 << (y % 8));
                            else if (y < 24 && x < 61)
                                page4[x % 61] += (Byte)(1 << (y % 8));
                            else if (y < 24 && x < 122)
                                page5[x % 61] += (Byte)(1 << (y % 8));
                            else if (y < 32 && x < 61)
                                page6[x % 61] += (Byte)(1 << (y % 8));
                            else if (y < 32 && x < 122)
                                page7[x % 61] += (Byte)(1 << (y % 8));
                        }
                    }
                bm.Dispose();

                //Write 0
                Byte[] currentRecord = new Byte[this.bufferSize];
                currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                currentRecord[0x02] = 0xd0;                 // Funktion Seite 0 schreiben

                // 61 bytes from index 3 fill the 64-byte record to its end.
                page0.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);

                // Blocks the UI thread for 10 ms before the next page is sent. The same pause
                // follows every page except the last.
                System.Threading.Thread.Sleep(10);

                //Write 1
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                // Page IDs run from 0xd0 to 0xd7, matching the order of page0 to page7.
                currentRecord[0x02] = 0xd1;                 // Funktion Seite 1 schreiben

                page1.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);

                System.Threading.Thread.Sleep(10);

                //Write 2
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                currentRecord[0x02] = 0xd2;                 // Funktion Seite 2 schreiben

                page2.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);

                System.Threading.Thread.Sleep(10);

                //Write 3
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                currentRecord[0x02] = 0xd3;                 // Funktion Seite 3 schreiben

                page3.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);

                System.Threading.Thread.Sleep(10);

                //Write 4
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                currentRecord[0x02] = 0xd4;                 // Funktion Seite 4 schreiben

                page4.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);

                System.Threading.Thread.Sleep(10);


                //Write 5
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                currentRecord[0x02] = 0xd5;                 // Funktion Seite 5 schreiben

                page5.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);

                System.Threading.Thread.Sleep(10);

                //Write 6
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                currentRecord[0x02] = 0xd6;                 // Funktion Seite 6 schreiben

                page6.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);

                System.Threading.Thread.Sleep(10);

                //Write 7
                currentRecord[0x01] = 0x3e;                 // Anzahl Bytes
                currentRecord[0x02] = 0xd7;                 // Funktion Seite 7 schreiben

                page7.CopyTo(currentRecord, 3);
                this.usbBatDevice.WriteData(currentRecord);
            }
        }

        /// <summary>
        /// Sends function 0xdc with no parameters.
        /// </summary>
        private void ButtonDisplayInit_Click(object sender, RoutedEventArgs e)
        {
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x01;                 // Anzahl Bytes
            currentRecord[0x02] = 0xdc;                 // Funktion DisplayInit
            for (int i = 0x03; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }

        /// <summary>
        /// Sends function 0xf8 with no parameters.
        /// </summary>
        private void ButtonDeviceReset_Click(object sender, RoutedEventArgs e)
        {
            Byte[] currentRecord;

            currentRecord = new Byte[this.bufferSize];
            currentRecord[0x00] = 0x01;                 // Reportnumber - Ausgabe ReportNr 1
            currentRecord[0x01] = 0x01;                 // Anzahl Bytes
            currentRecord[0x02] = 0xf8;                 // Funktion DeviceReset
            for (int i = 0x03; i < this.bufferSize; ++i)
                currentRecord[i] = 0x00;

            this.usbBatDevice.WriteData(currentRecord);
        }
    }
}
