// Stand-in for the host's curve selector (assembly WpfPLControls): a header over a list of check
// boxes, with one box that checks or clears them all.
namespace WpfPLControls
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using AspenTech.WpfControls.Engineering;

    public partial class CurvesSelectorControl : UserControl
    {
        public CurvesSelectorControl()
        {
            InitializeComponent();
            CurveItems.ItemsSource = Curves;
        }

        public string Header
        {
            get { return HeaderText.Text; }
            set { HeaderText.Text = value; }
        }

        public ObservableCollection<AesCheckListBoxItem> Curves { get; } = new ObservableCollection<AesCheckListBoxItem>();

        /// <summary>
        /// Setting it true checks every curve, false clears them all.
        /// </summary>
        public bool IsCheckAll
        {
            get { return CheckAll.IsChecked == true; }
            set
            {
                CheckAll.IsChecked = value;
                foreach (var item in Curves)
                {
                    item.IsChecked = value;
                }
            }
        }

        public void SetCurves(string[] curves)
        {
            Curves.Clear();
            foreach (var curve in curves)
            {
                Curves.Add(new AesCheckListBoxItem { Text = curve });
            }
        }

        /// <summary>
        /// The texts of the checked curves, taken at the call.
        /// </summary>
        public List<string> GetSelectedCurves()
        {
            return Curves.Where(c => c.IsChecked).Select(c => c.Text).ToList();
        }

        public void SetSelectedCurves(List<string> curves)
        {
            foreach (var item in Curves)
            {
                item.IsChecked = curves.Contains(item.Text);
            }
        }

        private void CheckAll_Click(object sender, RoutedEventArgs e)
        {
            IsCheckAll = CheckAll.IsChecked == true;
        }
    }
}
