namespace AvaloniaMVVM.ViewModels
{
    public class CustomStringReplacementsViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ObservableCollection<_g420> _stringReplacementList { get; }

        public CustomStringReplacementsViewModel()
        {
            _stringReplacementList = new System.Collections.ObjectModel.ObservableCollection<_g420>(_g1912.Copyright_LorriVik_g1641);
        }
    }
}
