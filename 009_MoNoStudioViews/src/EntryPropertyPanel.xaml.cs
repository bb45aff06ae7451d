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

        /// <summary>
        /// The combos' choice is written to their source only while they are enabled (the entry sets
        /// the property itself), so a change of entry does not write a value.
        /// </summary>
        void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxSelectedItemBinding.OnSelectionChanged(sender, e);
        }
    }
}
