/*
 * Shows the replacement entries from a view model list in a grid and lets the user add, edit and
 * delete them, saving the list only when OK is pressed. The constructor builds and sorts the view
 * model and binds it to the grid. Add and edit open an item dialog, put its result into the list,
 * re-sort it and rebind the grid. The Edit and Delete buttons follow whether the grid has a
 * selection.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using static System.Net.Mime.MediaTypeNames;
using System.Collections.Generic;
using AvaloniaMVVM.ViewModels;
using FunctionReplacementData = CPlusToPythonLogic.FunctionReplacementData;

namespace Dorbevo;
internal partial class winCPlusFreeFunctionReplacements : Window, IDialogResultWindow
{
    /// <summary>
    /// Starts as Cancel, so closing through Cancel or the window frame reports Cancel; only the OK
    /// handler sets OK.
    /// </summary>
    public DialogResult DialogResult { get; private set; } = DialogResult.Cancel;
    FreeFunctionReplacementsViewModel _viewModel = null;

    // avalonia constructor
    public winCPlusFreeFunctionReplacements()
    {
        InitializeComponent(true);
        // In the designer this returns before the view model is created, so _viewModel stays null
        // there.
        if (Avalonia.Controls.Design.IsDesignMode)
            return;

        Title = "Library Free Function Replacements";

        _viewModel = new FreeFunctionReplacementsViewModel();

        _viewModel.SortList();

        grdFunctionReplacements.DataContext = _viewModel;

        EnableOrDisableEditAndDeleteAbility();
    }

    protected override void OnOpened(System.EventArgs e)
    {
        base.OnOpened(e);
        if (Avalonia.Controls.Design.IsDesignMode)
            return;

        Dorbevo.UiAssistant.WindowSetup(this);
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        base.OnClosing(e);

        UiAssistant.WindowClosing(this);
    }

    #region Events

    public async void cmdHelp_Click(object _p0, RoutedEventArgs e)
    {
        await new winHelp(Title, _Help.CSHARP_TO_PYTHON_LIBRARY_FREE_FUNCTION_REPLACEMENTS).ShowDialog(this);
    }

    private void cmdOK_Click(object _p0, RoutedEventArgs e)
    {
        // A new list copy of the view model's entries is handed to the save, not the view model's
        // own list.
        Dorbevo.ReplacementData.SaveFreeFunctionReplacementList(new List<FunctionReplacementData>(_viewModel._freeFunctionReplacementList));

        DialogResult = DialogResult.OK;
        Close();
    }

    private void cmdCancel_Click(object _p0, RoutedEventArgs e)
    {
        Close();
    }

    private async void cmdAdd_Click(object _p0, RoutedEventArgs e)
    {
        winCPlusFreeFunctionReplacementItem inst = new winCPlusFreeFunctionReplacementItem(_viewModel._freeFunctionReplacementList);
        await inst.ShowDialog(this);

        // The list is only changed when the item dialog reports OK, and its new entry is then
        // added and the list re-sorted.
        if (inst.DialogResult == DialogResult.OK)
        {
            FunctionReplacementData f = inst.NewFunctionReplacement;
            _viewModel._freeFunctionReplacementList.Add(f);
            _viewModel.SortList();

            // The list was changed in place, so the grid's DataContext is cleared and set again to
            // make it rebind; assigning the same object alone would not register as a change.
            grdFunctionReplacements.DataContext = null;
            grdFunctionReplacements.DataContext = _viewModel;

            EnableOrDisableEditAndDeleteAbility();
        }
    }

    private async void cmdEdit_Click(object _p0, RoutedEventArgs e)
    {
        await EditFunctionReplacement();
    }

    private async System.Threading.Tasks.Task EditFunctionReplacement()
    {
        if (grdFunctionReplacements.SelectedItem != null)
        {
            FunctionReplacementData functionReplacement = grdFunctionReplacements.SelectedItem as FunctionReplacementData;
            winCPlusFreeFunctionReplacementItem inst = new winCPlusFreeFunctionReplacementItem(functionReplacement, _viewModel._freeFunctionReplacementList);
            await inst.ShowDialog(this);

            if (inst.DialogResult == DialogResult.OK)
            {
                // The selected grid index is used as the list index, so the edited entry replaces
                // the old one in the same slot before the sort can move it.
                int i = grdFunctionReplacements.SelectedIndex;
                _viewModel._freeFunctionReplacementList.RemoveAt(i);
                _viewModel._freeFunctionReplacementList.Insert(i, inst.NewFunctionReplacement);
                _viewModel.SortList();

                grdFunctionReplacements.DataContext = null;
                grdFunctionReplacements.DataContext = _viewModel;
            }
        }
    }

    private void cmdDelete_Click(object _p0, RoutedEventArgs e)
    {
        if (grdFunctionReplacements.SelectedItem != null)
        {
            _viewModel._freeFunctionReplacementList.Remove(grdFunctionReplacements.SelectedItem as FunctionReplacementData);
            grdFunctionReplacements.DataContext = null;
            grdFunctionReplacements.DataContext = _viewModel;

            EnableOrDisableEditAndDeleteAbility();
        }
    }

    private async void grdFunctionReplacements_DoubleTapped(object _p0, TappedEventArgs e)
    {
        // A double-tap edits only while Edit is enabled, which means a row is selected.
        if (cmdEdit.IsEnabled)
        {
            await EditFunctionReplacement();
        }
    }

    private void grdFunctionReplacements_SelectionChanged(object _p0, SelectionChangedEventArgs e)
    {
        EnableOrDisableEditAndDeleteAbility();
    }

    private void EnableOrDisableEditAndDeleteAbility()
    {
        // A SelectedIndex of -1 means no row is selected, which disables both Edit and Delete.
        bool hasSelection = (grdFunctionReplacements.SelectedIndex > -1);
        cmdEdit.IsEnabled = hasSelection;
        cmdDelete.IsEnabled = hasSelection;
    }

    #endregion  // Events
}
