/*
 * Fills the caller's dictionary with the text and options for each MessageID. Standard messages go
 * in first, then the sets from MessageCenterD and MessageCenterPL1, then the Python-specific
 * entries listed here. Every entry uses Dictionary.Add, which throws ArgumentException on a key
 * already present. So each ID may be registered only once across all these sources, and calling
 * AddMessages twice on the same dictionary fails. Each entry pairs a message prefix ending in ":"
 * or "." with an optional category and allowMultiple flag.
 */
using System.Collections.Generic;

using static Helpers.Common;
using static CPlusToPythonLogic.MessageCenterStandard;
using Message = CPlusToPythonLogic.MessageCenterHelper.Message;
using Mctr = CPlusToPythonLogic.MessageCenterHelper;

namespace CPlusToPythonLogic;

internal static class MessageCenter
{
    public static void AddMessages(Dictionary<MessageID, Message> messages)
    {
        // The order of these calls only decides which source's Add throws if two sources share an
        // ID. A later source cannot replace an earlier message.
        MessageCenterStandard.AddStandardMessages(messages);
        MessageCenterD.AddMessages(messages);
        MessageCenterPL1.AddMessages(messages);
        messages.Add(MessageID.AnonymousNamespace, new Message("Anonymous namespaces are not converted:", Mctr.MessageCategory.Note));
        // AppCore.CurrentProductName is read when the string is built, so the text holds whatever
        // name is current when AddMessages runs.
        messages.Add(MessageID.DllImportAPIDeclaration, new Message("DllImport API methods are not converted by " + AppCore.CurrentProductName + ":", Mctr.MessageCategory.Task));
        // Only allowMultiple is named here, so the category keeps Message's default value.
        messages.Add(MessageID.CoutBoolAlpha, new Message("The cout 'boolalpha' manipulator is not converted by " + AppCore.CurrentProductName + ":", allowMultiple:true));
        messages.Add(MessageID.CoutNoBoolAlpha, new Message("The cout 'noboolalpha' manipulator is not converted by " + AppCore.CurrentProductName + ":", allowMultiple:true));
        messages.Add(MessageID.FormatSpecifierZeroPaddingWithMinimumWidth, new Message("Zero padding is not converted when combined with a minimum width specifier:", allowMultiple:true));
        messages.Add(MessageID.FormatSpecifierCannotBeConverted, new Message("The following line has a C++ format specifier which cannot be directly translated to Python:"));
        messages.Add(MessageID.LockGuardBlock, new Message("Lock guards are not converted by " + AppCore.CurrentProductName + ":"));
        messages.Add(MessageID.NoGotosOrLabels, new Message("There are no gotos or labels in Python:"));
        messages.Add(MessageID.OperatorCannotBeConverted, new Message("The following operator cannot be converted to Python:"));
        messages.Add(MessageID.NoEquivalentToVolatileVariables, new Message("There are no equivalents to volatile variables in Python:", allowMultiple:true));
        messages.Add(MessageID.DeclarativeAttributes, new Message("Python decorators will not correspond to C++ attributes:", allowMultiple:true));
        // allowMultiple:false is passed explicitly here and on the #define entry, while most
        // entries leave the flag at its default.
        messages.Add(MessageID.CallsToPostIncrementAndPostIncrementInControlStatements, new Message("Calls to post-increment and post-decrement operators in control statements must be converted manually.", allowMultiple:false));
        // The two static-local notes form a pair: this one marks the declaration at its new place
        // before the method, and the next one marks where it used to be.
        messages.Add(MessageID.StaticLocalVariableMoved, new Message("This static local variable declaration (not allowed in Python) has been moved just prior to the method:", Mctr.MessageCategory.Note));
        messages.Add(MessageID.StaticLocalVariable, new Message("This was formerly a static local variable declaration (not allowed in Python):", Mctr.MessageCategory.Note));
        messages.Add(MessageID.DefineConstantDefinedInDifferentWays, new Message("The following #define constant was defined in different ways:", allowMultiple:false));
        messages.Add(MessageID.NoEquivalentToSizeOf, new Message("There is no Python equivalent to 'sizeof':"));
        messages.Add(MessageID.NoPreprocessor, new Message("There is no preprocessor in Python:"));
        messages.Add(MessageID.DecompositionDeclaration, new Message("Decomposition declarations are not available in Python:"));
        messages.Add(MessageID.NoEquivalentToNamespaceAliases, new Message("There is no Python equivalent to C++ namespace aliases:"));
        messages.Add(MessageID.NoEquivalentToDesignatedInitializers, new Message("Python has no equivalent to C++20 designated initializers:"));
    }
}
