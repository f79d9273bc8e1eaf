/*
 * Lists every key of MessageConstants.isActiveDict as a SingleMessage that carries its text and
 * its current active flag. The messages are sorted by text before the observable collection is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

using CPlusToPythonLogic;

namespace AvaloniaMVVM.ViewModels;

public class MessageActivationViewModel : ViewModelBase
{
    public ObservableCollection<SingleMessage> _messages { get; }

    [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(SingleMessage))]
    public MessageActivationViewModel()
    {
        List<SingleMessage> list = new List<SingleMessage>();
        // The text comes from the dictionary value, while the flag comes from IsMessageActive(key)
        // rather than from that value.
        foreach (var kvp in CPlusToPythonLogic.MessageConstants.isActiveDict)
            list.Add(new SingleMessage(kvp.Key, kvp.Value.ToString(), CPlusToPythonLogic.MessageConstants.IsMessageActive(kvp.Key)));
        // Sorting the plain list first means the collection starts in order and raises no change
        // events; string.CompareTo compares by culture, not by ordinal.
        list.Sort((x, y) => x._text.CompareTo(y._text));
        _messages = new ObservableCollection<SingleMessage>(list);
    }
}

public class SingleMessage
{
    public Message _messageEnum { get; }
    public string _text { get; }
    /// <summary>
    /// This is the only settable property, and this class does not write changes back to
    /// MessageConstants.
    /// </summary>
    public bool _selected { get; set; }

    public SingleMessage(Message _p0, string _p1, bool _p2)
    {
        _messageEnum = _p0;
        _text = _p1;
        _selected = _p2;
    }
}
