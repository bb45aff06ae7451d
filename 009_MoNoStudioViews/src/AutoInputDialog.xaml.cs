/*
 * Modal window over a VmInputDialog: its item list fills the list box, OK calls the view model's
 * Ok and closes with a true result, and Cancel just closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// AutoInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoInputDialog : Window
    {
        public AutoInputDialog(VmInputDialog vm)
        {
            InitializeComponent();
            #region Emulation
            this.DataContext = vm;
            this.listBox.ItemsSource = vm.InputItems;
            #endregion
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as VmInputDialog)?.Ok();
            // Setting DialogResult throws unless the window was opened with ShowDialog, so the
            // empty catch lets Close still run in either case.
            try
            {
                this.DialogResult = true;
            }
            catch
            {
            }
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
