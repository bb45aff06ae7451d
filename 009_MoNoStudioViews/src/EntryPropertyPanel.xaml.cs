using System.Windows;
using System.Windows.Controls;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// EntryPropertyPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class EntryPropertyPanel : UserControl
    {
        /// <summary>
        /// All content comes from the XAML.
        /// </summary>
        public EntryPropertyPanel()
        {
            InitializeComponent();
        }
    }
}
