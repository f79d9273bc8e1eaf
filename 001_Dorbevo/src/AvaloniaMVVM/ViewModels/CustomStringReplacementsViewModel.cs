namespace AvaloniaMVVM.ViewModels
{
    public class CustomStringReplacementsViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ObservableCollection<_g420> _stringReplacementList { get; }

        public CustomStringReplacementsViewModel()
        {
            _stringReplacementList = new System.Collections.ObjectModel.ObservableCollection<_g420>(OptionsStore.StringReplacements);
        }
    }
}
