using System.Windows;

namespace Picturebox_rectangle_mouse1
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
