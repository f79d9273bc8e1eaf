/*
 * Holds the configured string replacements in an observable collection for binding, filled once
 * from OptionsStore.StringReplacements when constructed.
 */
namespace AvaloniaMVVM.ViewModels
{
    public class CustomStringReplacementsViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ObservableCollection<CustomStringReplacement> _stringReplacementList { get; }

        public CustomStringReplacementsViewModel()
        {
            _stringReplacementList = new System.Collections.ObjectModel.ObservableCollection<CustomStringReplacement>(OptionsStore.StringReplacements);
        }
    }
}
