/*
 * An empty base class for the view models that adds no members or behavior.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace AvaloniaMVVM.ViewModels;

public class ViewModelBase
{
    public ViewModelBase()
    {

    }

}
