// Stand-in for HSUCF.WPF.Controls of the outside HSUCF framework that no registry serves: its
// message box, handing on to WPF's MessageBox. It builds; WPF does not run under Mono.
using System.Windows;

namespace HSUCF.WPF.Controls
{
    public static class HsMessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(text, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string text)
        {
            return MessageBox.Show(owner, text);
        }
    }
}
