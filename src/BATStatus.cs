/*
 * Decodes a four-byte status report into a WPF dependency object whose properties describe an ink
 * control and three buttons (ink, A and B), so bindings can show them. FromBytes fills every
 * property from one report: button flags from byte 0, position and change from bytes 1 and 2, and
 * release flags from byte 3. Each call builds a fresh object rather than updating an existing one.
 */
using System.Windows;

namespace Ixsalia.misc.usb_bat
{
    /// <summary>
    /// Being a DependencyObject, an instance belongs to the thread that creates it, so its
    /// properties should be read on the thread that called FromBytes.
    /// </summary>
    public class BATStatus : DependencyObject
    {
        /// <summary>
        /// Each property is registered with a default of zero or false, which a new instance shows
        /// until FromBytes assigns it.
        /// </summary>
        public static readonly DependencyProperty InkPositionProperty = DependencyProperty.Register("InkPosition", typeof(byte), typeof(BATStatus), new UIPropertyMetadata(default(byte)));

        /// <summary>
        /// Holds raw byte 1 of the report, copied without scaling, so it ranges from 0 to 255.
        /// </summary>
        public byte InkPosition
        {
            get => (byte)GetValue(InkPositionProperty);
            set => SetValue(InkPositionProperty, value);
        }

        public static readonly DependencyProperty InkChangeProperty = DependencyProperty.Register("InkChange", typeof(byte), typeof(BATStatus), new UIPropertyMetadata(default(byte)));

        /// <summary>
        /// Holds raw byte 2 of the report, copied as is; the code does not treat it as signed.
        /// </summary>
        public byte InkChange
        {
            get => (byte)GetValue(InkChangeProperty);
            set => SetValue(InkChangeProperty, value);
        }

        public static readonly DependencyProperty InkPressedProperty = DependencyProperty.Register("InkPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool InkPressed
        {
            get => (bool)GetValue(InkPressedProperty);
            set => SetValue(InkPressedProperty, value);
        }

        public static readonly DependencyProperty InkLongPressedProperty = DependencyProperty.Register("InkLongPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool InkLongPressed
        {
            get => (bool)GetValue(InkLongPressedProperty);
            set => SetValue(InkLongPressedProperty, value);
        }

        /// <summary>
        /// The IsNotPressed flags come from byte 3, not byte 0, so nothing stops a button from
        /// having both its Pressed and IsNotPressed flags set in one report.
        /// </summary>
        public static readonly DependencyProperty InkIsNotPressedProperty = DependencyProperty.Register("InkIsNotPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool InkIsNotPressed
        {
            get => (bool)GetValue(InkIsNotPressedProperty);
            set => SetValue(InkIsNotPressedProperty, value);
        }


        public static readonly DependencyProperty APressedProperty = DependencyProperty.Register("APressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool APressed
        {
            get => (bool)GetValue(APressedProperty);
            set => SetValue(APressedProperty, value);
        }

        public static readonly DependencyProperty ALongPressedProperty = DependencyProperty.Register("ALongPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool ALongPressed
        {
            get => (bool)GetValue(ALongPressedProperty);
            set => SetValue(ALongPressedProperty, value);
        }

        public static readonly DependencyProperty AIsNotPressedProperty = DependencyProperty.Register("AIsNotPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool AIsNotPressed
        {
            get => (bool)GetValue(AIsNotPressedProperty);
            set => SetValue(AIsNotPressedProperty, value);
        }


        public static readonly DependencyProperty BPressedProperty = DependencyProperty.Register("BPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool BPressed
        {
            get => (bool)GetValue(BPressedProperty);
            set => SetValue(BPressedProperty, value);
        }

        public static readonly DependencyProperty BLongPressedProperty = DependencyProperty.Register("BLongPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool BLongPressed
        {
            get => (bool)GetValue(BLongPressedProperty);
            set => SetValue(BLongPressedProperty, value);
        }

        public static readonly DependencyProperty BIsNotPressedProperty = DependencyProperty.Register("BIsNotPressed", typeof(bool), typeof(BATStatus), new UIPropertyMetadata(false));

        public bool BIsNotPressed
        {
            get => (bool)GetValue(BIsNotPressedProperty);
            set => SetValue(BIsNotPressedProperty, value);
        }

        /// <summary>
        /// The array needs at least four elements: a shorter one throws IndexOutOfRangeException,
        /// null throws NullReferenceException, and bytes past index 3 are ignored.
        /// </summary>
        public static BATStatus FromBytes(byte[] value)
        {
            var result = new BATStatus();
            // In byte 0, bits 0x01, 0x02 and 0x04 are the press flags and 0x10, 0x20 and 0x40 the
            // long-press flags for ink, A and B, while bits 0x08 and 0x80 are not read; for
            // example, 0x23 sets InkPressed, APressed and ALongPressed and leaves the rest false.
            result.InkPressed = (value[0] & 0x01) != 0;
            result.APressed = (value[0] & 0x02) != 0;
            result.BPressed = (value[0] & 0x04) != 0;
            result.InkLongPressed = (value[0] & 0x10) != 0;
            result.ALongPressed = (value[0] & 0x20) != 0;
            result.BLongPressed = (value[0] & 0x40) != 0;
            result.InkPosition = value[1];
            result.InkChange = value[2];
            // Byte 3 uses the same bit order (ink 0x01, A 0x02, B 0x04), so 0x05 marks ink and B
            // as not pressed.
            result.InkIsNotPressed = (value[3] & 0x01) != 0;
            result.AIsNotPressed = (value[3] & 0x02) != 0;
            result.BIsNotPressed = (value[3] & 0x04) != 0;
            return result;
        }
    }
}
