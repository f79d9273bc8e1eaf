/*
 * Holds the free-function replacement entries from OptionsStore.FunctionReplacements in an
 * observable collection, and can reorder them by the name of the function being replaced.
 */
namespace AvaloniaMVVM.ViewModels
{
    public class FreeFunctionReplacementsViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ObservableCollection<CPlusToPythonLogic.FunctionReplacementData> _freeFunctionReplacementList { get; private set; }

        public FreeFunctionReplacementsViewModel()
        {
            _freeFunctionReplacementList = new System.Collections.ObjectModel.ObservableCollection<CPlusToPythonLogic.FunctionReplacementData>(OptionsStore.FunctionReplacements);
        }

        public void SortList()
        {
            System.Collections.Generic.List<CPlusToPythonLogic.FunctionReplacementData> list = new System.Collections.Generic.List<CPlusToPythonLogic.FunctionReplacementData>(_freeFunctionReplacementList);
            list.Sort((x, y) => x._functionToReplace.CompareTo(y._functionToReplace));
            // Sorting a copy and then assigning a new collection leaves the previous instance, and
            // anything still bound to it, in its old order.
            _freeFunctionReplacementList = new System.Collections.ObjectModel.ObservableCollection<CPlusToPythonLogic.FunctionReplacementData>(list);
        }
    }
}
