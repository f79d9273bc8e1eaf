/*
 * A dialog that collects or edits one rule for replacing a C++ free function with an instance or
 * static method or property, and hands it back as a FunctionReplacementData. The constructors seed
 * the controls, and the radio buttons switch which fields are enabled. cmdOK_Click checks the
 * inputs in a fixed order and stops at the first problem. Only when every check passes does it
 * build the result, set DialogResult to OK and close. The caller reads NewFunctionReplacement and
 * DialogResult after the window closes.
 */
using System;
using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using PPLogic;

namespace Dorbevo
{
    // this window is used both for adding new free function replacements and for modifying existing free function replacements
    internal partial class winCPlusFreeFunctionReplacementItem : Window, IResultWindow
    {
        /// <summary>
        /// True only when built by the add constructor; it forces the duplicate check in
        /// cmdOK_Click whatever the name is.
        /// </summary>
        private readonly bool _newMode;
        /// <summary>
        /// Stays null until cmdOK_Click passes every check, so callers should check DialogResult
        /// before reading it.
        /// </summary>
        private CPlusToPythonLogic.FunctionReplacementData _newFunctionReplacement;
        /// <summary>
        /// The existing rules, used only for the duplicate search. The empty default covers the
        /// parameterless constructor, which receives no list.
        /// </summary>
        private readonly ObservableCollection<CPlusToPythonLogic.FunctionReplacementData> _currentFunctionReplacements = new();
        /// <summary>
        /// Stays empty in add mode; in edit mode it lets an unchanged name skip the duplicate
        /// search, so the edited rule does not match itself.
        /// </summary>
        private readonly string _originalFunctionToReplace = "";

        /// <summary>
        /// Starts as Cancel and changes only on a successful OK, so closing the window any other
        /// way reports Cancel.
        /// </summary>
        public DialogResult DialogResult
        {
            get;
            private set;
        } = DialogResult.Cancel;

        public winCPlusFreeFunctionReplacementItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Add mode starts with "instance method" selected, so the instance-related fields are
        /// enabled to match that choice.
        /// </summary>
        public winCPlusFreeFunctionReplacementItem(ObservableCollection<CPlusToPythonLogic.FunctionReplacementData> currentFunctionReplacements) : this()
        {
            _currentFunctionReplacements = currentFunctionReplacements;
            _newMode = true;
            optInstanceMethod.IsChecked = true;
            EnableInstancePerspective();
            if (!ConversionOptions.IsDotNetTarget)
                CustomizeForNonDotNetTarget();
        }

        /// <summary>
        /// Edit mode copies each stored field into its control, and the stored instance flag picks
        /// which set of fields is enabled.
        /// </summary>
        public winCPlusFreeFunctionReplacementItem(CPlusToPythonLogic.FunctionReplacementData FreeFunctionReplacement, ObservableCollection<CPlusToPythonLogic.FunctionReplacementData> currentFunctionReplacements) : this()
        {
            _currentFunctionReplacements = currentFunctionReplacements;
            _originalFunctionToReplace = FreeFunctionReplacement._functionToReplace;
            if (FreeFunctionReplacement._isInstanceMember)
                EnableInstancePerspective();
            else
                EnableStaticPerspective();
            // The name is locked in edit mode, so the duplicate check in cmdOK_Click normally sees
            // the original name and is skipped.
            txtFunctionToReplace.IsEnabled = false;
            txtFunctionToReplace.Text = FreeFunctionReplacement._functionToReplace;
            txtFunctionNamespace.Text = FreeFunctionReplacement._functionNamespace;
            numMinNumberArgs.Value = FreeFunctionReplacement._minExpectedArguments;
            numMaxNumberArgs.Value = FreeFunctionReplacement._maxExpectedArguments;
            // The two stored flags map onto exactly one of the four radio buttons; for example,
            // instance true and method false checks only optInstanceProperty.
            optInstanceMethod.IsChecked = FreeFunctionReplacement._isInstanceMember && FreeFunctionReplacement._isMethod;
            optInstanceProperty.IsChecked = FreeFunctionReplacement._isInstanceMember && !FreeFunctionReplacement._isMethod;
            optStaticMethod.IsChecked = !FreeFunctionReplacement._isInstanceMember && FreeFunctionReplacement._isMethod;
            optStaticProperty.IsChecked = !FreeFunctionReplacement._isInstanceMember && !FreeFunctionReplacement._isMethod;
            txtReplacementMethod.Text = FreeFunctionReplacement._replacementMember;
            // Only the field that belongs to the chosen kind is loaded; the other keeps its
            // default.
            if (FreeFunctionReplacement._isInstanceMember)
                numArgBecomingInstance.Value = FreeFunctionReplacement._positionOfArgumentBecomingInstance;
            else
                txtStaticMemberClass.Text = FreeFunctionReplacement._staticMemberClassName;
            if (!ConversionOptions.IsDotNetTarget)
                CustomizeForNonDotNetTarget();
        }

        /// <summary>
        /// Runs after the seeding above, so it only relabels controls and hides both property
        /// options, leaving the method options.
        /// </summary>
        private void CustomizeForNonDotNetTarget()
        {
            lblReplacementMember.Content = "New method name";
            lblStaticMemberClassName.Content = "Static method class name";
            optInstanceProperty.IsVisible = false;
            optStaticProperty.IsVisible = false;
        }

        public CPlusToPythonLogic.FunctionReplacementData NewFunctionReplacement => _newFunctionReplacement;

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            txtFunctionToReplace.Focus();
        }

        public async void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            // must declare in order to avoid problems when the user first enters a valid number and then enters an incomplete number
            int minNumberArguments = Convert.ToInt32(numMinNumberArgs.Value);
            int maxNumberArguments = Convert.ToInt32(numMaxNumberArgs.Value);
            // The checks run in this order, and each one shows a message, focuses the field at
            // fault and returns, so the user sees only the first problem.
            if (maxNumberArguments < minNumberArguments)
            {
                await ConverterUtility.ShowMessage(this, "The maximum number of arguments must be greater than or equal to the minimum number of arguments.");
                numMinNumberArgs.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(txtFunctionToReplace.Text))
            {
                await ConverterUtility.ShowMessage(this, "Enter the name of the C++ free function to replace.");
                txtFunctionToReplace.Focus();
                return;
            }

            // When adding, or when the name differs from the original, a rule with the same
            // trimmed name, the same namespace and the same minimum count counts as a duplicate;
            // the maximum count is not compared.
            if (_newMode || txtFunctionToReplace.Text.Trim() != _originalFunctionToReplace)
            {
                foreach (var Item in _currentFunctionReplacements)
                {
                    if (Item._functionToReplace == txtFunctionToReplace.Text.Trim() && Item._functionNamespace == txtFunctionNamespace.Text.Trim() && Item._minExpectedArguments == minNumberArguments)
                    {
                        // The message includes the namespace with "::" only when one is set, and
                        // it uses "argument" only when the count is exactly 1.
                        if (Item._functionNamespace.Length > 0)
                            await ConverterUtility.ShowMessage(this, "A replacement for " + Item._functionNamespace + "::" + txtFunctionToReplace.Text.Trim() + " with " + minNumberArguments + " " + (minNumberArguments == 1 ? "argument" : "arguments") + " already exists.");
                        else
                            await ConverterUtility.ShowMessage(this, "A replacement for " + txtFunctionToReplace.Text.Trim() + " with " + minNumberArguments + " " + (minNumberArguments == 1 ? "argument" : "arguments") + " already exists.");
                        txtFunctionToReplace.Focus();
                        return;
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(txtReplacementMethod.Text))
            {
                await ConverterUtility.ShowMessage(this, "Enter the name of the method replacing the C++ free function.");
                txtReplacementMethod.Focus();
                return;
            }

            // A static property needs a minimum of 0 arguments, and a static member of either kind
            // needs its class name; a static method may take any count.
            if (optStaticMethod.IsChecked!.Value || optStaticProperty.IsChecked!.Value)
            {
                if (minNumberArguments > 0)
                {
                    if (optStaticProperty.IsChecked.Value)
                    {
                        await ConverterUtility.ShowMessage(this, "The number of arguments must be zero to convert to a static property.");
                        numMinNumberArgs.Focus();
                        return;
                    }
                }

                if (string.IsNullOrWhiteSpace(txtStaticMemberClass.Text))
                {
                    await ConverterUtility.ShowMessage(this, "Enter the name of the class containing the static member " + txtReplacementMethod.Text.Trim() + ".");
                    txtStaticMemberClass.Focus();
                    return;
                }
            }

            // The instance rules are: a method needs a minimum of at least 1; a property needs
            // minimum and maximum both equal to 1; the instance argument's position cannot exceed
            // the minimum. For example, min 2 with position 3 is rejected.
            if (optInstanceMethod.IsChecked!.Value || optInstanceProperty.IsChecked!.Value)
            {
                if (minNumberArguments == 0)
                {
                    if (optInstanceMethod.IsChecked.Value)
                    {
                        await ConverterUtility.ShowMessage(this, "The number of arguments must be greater than zero to convert to an instance method.");
                        numMinNumberArgs.Focus();
                        return;
                    }
                }

                if (minNumberArguments != 1 || maxNumberArguments != 1)
                {
                    if (optInstanceProperty.IsChecked.Value)
                    {
                        await ConverterUtility.ShowMessage(this, "There must be exactly one expected argument in order to convert to an instance property.");
                        numMinNumberArgs.Focus();
                        return;
                    }
                }

                if (Convert.ToInt32(numArgBecomingInstance.Value) > minNumberArguments)
                {
                    await ConverterUtility.ShowMessage(this, "The position of the argument becoming the instance variable must be less than or equal to the minimum number of expected arguments.");
                    numArgBecomingInstance.Focus();
                    return;
                }
            }

            // The instance flag is set by either instance option, and the method flag by either
            // method option. The class name and position are both stored whichever kind is chosen.
            // The counts are read from the controls again here rather than taken from the locals.
            _newFunctionReplacement = new CPlusToPythonLogic.FunctionReplacementData(txtFunctionToReplace.Text.Trim(), txtFunctionNamespace.Text.Trim(), Convert.ToInt32(numMinNumberArgs.Value), Convert.ToInt32(numMaxNumberArgs.Value), optInstanceMethod.IsChecked.Value || optInstanceProperty.IsChecked.Value, optInstanceMethod.IsChecked.Value || optStaticMethod.IsChecked.Value, txtReplacementMethod.Text.Trim(), txtStaticMemberClass.Text.Trim(), Convert.ToInt32(numArgBecomingInstance.Value));
            DialogResult = DialogResult.OK;
            Close();
        }

        public void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult keeps its Cancel default.
            Close();
        }

        /// <summary>
        /// The instance kinds take their receiver from an argument position, so the static class
        /// name is disabled.
        /// </summary>
        private void EnableInstancePerspective()
        {
            txtStaticMemberClass.IsEnabled = false;
            lblStaticMemberClassName.IsEnabled = false;
            lblPosition.IsEnabled = true;
            numArgBecomingInstance.IsEnabled = true;
        }

        /// <summary>
        /// The static kinds need a class name and have no receiver argument, so the position
        /// control is disabled.
        /// </summary>
        private void EnableStaticPerspective()
        {
            txtStaticMemberClass.IsEnabled = true;
            lblStaticMemberClassName.IsEnabled = true;
            lblPosition.IsEnabled = false;
            numArgBecomingInstance.IsEnabled = false;
        }

        private void numMinNumberArgs_ValueChanged(object sender, NumericUpDownValueChangedEventArgs e)
        {
            // Raises the maximum so it is never below the minimum; for example, min 3 and max 2
            // sets max to 3. The maximum is never lowered here.
            if (numMinNumberArgs.Value > numMaxNumberArgs.Value)
                numMaxNumberArgs.Value = numMinNumberArgs.Value;
        }

        private void ReplacementTypeChanged(object sender, RoutedEventArgs e)
        {
            switch (sender)
            {
                // Reacts only to the radio button being unchecked, then reads the two instance
                // options to decide which set of fields to enable.
                case RadioButton radioButton when !radioButton.IsChecked!.Value:
                    {
                        if (optInstanceMethod.IsChecked!.Value || optInstanceProperty.IsChecked!.Value)
                        {
                            EnableInstancePerspective();
                        }
                        else
                        {
                            EnableStaticPerspective();
                        }

                        break;
                    }
            }
        }

        public async void cmdHelp_Click(object sender, RoutedEventArgs e)
        {
            // Awaits the help dialog, which is opened modally over this window with this window's
            // title and the free-function help topic.
            await new winHelp(Title!, HelpLinks.LibraryFreeFunctionReplacements).ShowDialog(this);
        }
    }
}
