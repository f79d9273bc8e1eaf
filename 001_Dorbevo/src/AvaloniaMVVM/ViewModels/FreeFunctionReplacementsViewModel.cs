namespace AvaloniaMVVM.ViewModels
{
    public class FreeFunctionReplacementsViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ObservableCollection<ElvaLin_g831> _freeFunctionReplacementList { get; private set; }

        public FreeFunctionReplacementsViewModel()
        {
            _freeFunctionReplacementList = new System.Collections.ObjectModel.ObservableCollection<ElvaLin_g831>(_g1912._g1962);
        }

        public void SortList()
        {
            System.Collections.Generic.List<ElvaLin_g831> list = new System.Collections.Generic.List<ElvaLin_g831>(_freeFunctionReplacementList);
            list.Sort((x, y) => x._functionToReplace.CompareTo(y._functionToReplace));
            _freeFunctionReplacementList = new System.Collections.ObjectModel.ObservableCollection<ElvaLin_g831>(list);
        }
    }
}
