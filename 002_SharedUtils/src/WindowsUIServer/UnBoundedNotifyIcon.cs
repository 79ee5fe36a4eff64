/*
 * Extends the DevExpress NotifyIconService by calling base-class methods that aren't public
 * through reflection. InitializeWpfNotifyIcon is invoked as soon as the service attaches, and
 * UnsubcribeToEvents once the associated element has loaded.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace WindowsUIServer
{
    public class UnBoundedNotifyIcon : NotifyIconService
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            InitializeIcon(null, null);
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // GetMethod finds the method by its exact name; if the base class has no such method,
            // mi is null and Invoke throws.
            var mi = typeof(NotifyIconService).GetMethod("UnsubcribeToEvents"
                                           ,System.Reflection.BindingFlags.Instance
                                           | System.Reflection.BindingFlags.NonPublic
                                           | System.Reflection.BindingFlags.Public
                                           | System.Reflection.BindingFlags.Static);
            mi.Invoke(this, null);
        }

        /// <summary>
        /// The sender and event arguments are unused, and OnAttached passes nulls.
        /// </summary>
        void InitializeIcon(object sender, RoutedEventArgs e)
        {
            var mi = typeof(NotifyIconService).GetMethod("InitializeWpfNotifyIcon"
                                           , System.Reflection.BindingFlags.Instance
                                           | System.Reflection.BindingFlags.NonPublic
                                           | System.Reflection.BindingFlags.Public
                                           | System.Reflection.BindingFlags.Static);
            mi.Invoke(this, null);
        }
    }
}
