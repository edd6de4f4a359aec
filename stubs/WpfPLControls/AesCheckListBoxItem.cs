// Stand-in for the host's engineering controls (AspenTech.WpfControls.Engineering): one item of a
// check list, raising change notification so that its check box follows the code.
namespace AspenTech.WpfControls.Engineering
{
    using System.ComponentModel;

    public class AesCheckListBoxItem : INotifyPropertyChanged
    {
        private bool _isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
    }
}
