/*
 * Builds a bindable list of the header names in IncludeFileHelper.s_cppFiles, each paired with a
 * selection flag. A header starts selected when IncludeFileHelper.IsIncludeFileToProcess returns
 * false for it.
 */
namespace AvaloniaMVVM.ViewModels
{
    public class DefaultSystemHeadersViewModel : ViewModelBase
    {
        /// <summary>
        /// Keeps all SystemHeader members through trimming so that reflection can still reach them.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(SystemHeader))]
        public DefaultSystemHeadersViewModel()
        {
            _systemHeaders = new System.Collections.ObjectModel.ObservableCollection<SystemHeader>();
            foreach (string str in IncludeFileHelper.s_cppFiles)
            {
                _systemHeaders.Add(new SystemHeader(str, !IncludeFileHelper.IsIncludeFileToProcess(str)));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SystemHeader> _systemHeaders { get; }
    }

    public class SystemHeader
    {
        public SystemHeader(string text, bool selected)
        {
            _text = text;
            _selected = selected;
        }

        public string _text { get; }
        public bool _selected { get; set; }
    }
}
