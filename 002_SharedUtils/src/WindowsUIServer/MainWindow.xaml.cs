/*
 * Window shown by App at startup; InitializeComponent builds its XAML-declared content.
 */
using System.Windows;

namespace WindowsUIServer
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
