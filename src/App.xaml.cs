using System.Windows;

namespace Ixsalia.misc.usb_bat
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
