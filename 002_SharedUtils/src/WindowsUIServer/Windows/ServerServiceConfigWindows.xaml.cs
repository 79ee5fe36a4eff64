/*
 * Window whose constructor only builds the content declared in its XAML.
 */
using System.Windows;

namespace WindowsUIServer.Windows
{
    public partial class ServerServiceConfigWindows : Window
    {
        public ServerServiceConfigWindows()
        {
            InitializeComponent();
        }
    }
}
