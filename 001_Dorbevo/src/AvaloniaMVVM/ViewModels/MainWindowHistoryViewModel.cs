/*
 * Builds the list of past conversions from the string arrays in OutputPreferences.HistoryEntries,
 * turning each array into a HistoryItem holding source location, target location, conversion date
 * and original messages. The constructor fills the collection once and keeps the order of the
 * entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;

using CPlusToPythonLogic;

namespace AvaloniaMVVM.ViewModels;

public class MainWindowHistoryViewModel : ViewModelBase
{
    public ObservableCollection<HistoryItem> _historyItemList { get; }

    /// <summary>
    /// Keeps all members of HistoryItem in a trimmed build.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(HistoryItem))]
    public MainWindowHistoryViewModel()
    {
        _historyItemList = new ObservableCollection<HistoryItem>();

        List<string[]> listOfHistoryStrings = OutputPreferences.HistoryEntries;
        foreach (string[] currentHistoryItem in listOfHistoryStrings)
        {
            // Fields are read by position 0 to 3, so each entry needs at least four elements; a
            // shorter array throws IndexOutOfRangeException.
            HistoryItem item = new HistoryItem(currentHistoryItem[0], currentHistoryItem[1], currentHistoryItem[2], currentHistoryItem[3]);
            this._historyItemList.Add(item);
        }
    }
}

public class HistoryItem
{
    public string _sourceLocation { get; }
    public string _targetLocation { get; }
    public string _dateConverted { get; }
    public string _originalMessages { get; }

    public HistoryItem(string _p0, string _p1, string _p2, string _p3)
    {
        _sourceLocation = _p0;
        _targetLocation = _p1;
        _dateConverted = _p2;
        _originalMessages = _p3;
    }
}
