/*
 * Fills a caller-supplied dictionary with a text, a severity and a boolean flag for each
 * conversion notification MessageID. SetMessageDetails is one straight run of Add calls, so the
 * dictionary must not already hold any of these keys, and a second call on the same dictionary
 * throws at its first key. Many texts splice in TCBLanguageParserLogic.CurrentTargetLanguage or
 * SW.AppCore.CurrentProductName, which are read during the call, so the stored strings keep the
 * values current at that moment. Every text ends with a colon.
 */
using System.Collections.Generic;

/// <summary>
/// Stateless: it keeps nothing of its own and writes only into the dictionary it is handed.
/// </summary>
internal static class ConversionNotificationMessages
{
    /// <summary>
    /// A null dictionary fails with NullReferenceException on the first Add. If an Add throws
    /// partway, for instance on a duplicate key, the entries added before it stay in the dictionary
    /// and the later ones are never added.
    /// </summary>
    public static void SetMessageDetails(Dictionary<MessageID, MessageDetails> messageDetailsByMessageID)
    {
        // The text ends with the product name followed by the char ':', which string concatenation
        // turns into a colon character. The severity is Task and the flag is true.
        messageDetailsByMessageID.Add(MessageID.ConstraintsNotConverted,
            new MessageDetails("C++ 'constraints' are not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        // This entry and the next split pointer-arithmetic reports by variable versus parameter.
        // Both are Task with the flag true.
        messageDetailsByMessageID.Add(MessageID.PointerArithmeticDetectedOnVariable,
            new MessageDetails("Pointer arithmetic is detected on this variable:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // The literal '...' is kept as-is in the stored text; nothing in this method substitutes a
        // parameter name into it.
        messageDetailsByMessageID.Add(MessageID.PointerArithmeticDetectedOnParameter,
            new MessageDetails("Pointer arithmetic is detected on the parameter '...':",
            SW.SharedClasses.MessageSeverity.Task, true));

        // A Warning whose flag is false, whereas most Warning entries in this method pass true.
        messageDetailsByMessageID.Add(MessageID.StatementInterruptedByPreprocessor,
            new MessageDetails("Statement interrupted by a preprocessor statement:",
            SW.SharedClasses.MessageSeverity.Warning, false));

        // The text is composed from CurrentTargetLanguage, so its wording follows whichever target
        // language is set when SetMessageDetails runs.
        messageDetailsByMessageID.Add(MessageID.ExplicitObjectParameter,
            new MessageDetails("C++23 explicit object parameters are not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        // Same Task severity as ConstraintsNotConverted but with the flag false, so the two differ
        // in text and flag only.
        messageDetailsByMessageID.Add(MessageID.UsingEnum,
            new MessageDetails("The 'using enum' feature is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // ConstexprLambda and ConstexprVirtual share Warning severity and the flag true; their
        // texts differ only in 'lambda' versus 'method'.
        messageDetailsByMessageID.Add(MessageID.ConstexprLambda,
            new MessageDetails("The 'constexpr' keyword was removed from the following lambda:",
            SW.SharedClasses.MessageSeverity.Warning, true));

        messageDetailsByMessageID.Add(MessageID.ConstexprVirtual,
            new MessageDetails("The 'constexpr' keyword was removed from the following method:",
            SW.SharedClasses.MessageSeverity.Warning, true));

        // Unlike the two PointerArithmeticDetected entries, array pointer arithmetic passes the
        // flag false rather than true.
        messageDetailsByMessageID.Add(MessageID.PointerArithmeticOnArray,
            new MessageDetails("Pointer arithmetic on arrays is not converted:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // EnumsMustBeNamed and ClassesMustBeNamed are Note entries with the flag false. Each text
        // is built from two literal pieces placed around the target language name.
        messageDetailsByMessageID.Add(MessageID.EnumsMustBeNamed,
            new MessageDetails("Enums must be named in " + TCBLanguageParserLogic.CurrentTargetLanguage +
            ", so the following enum has been named by the converter:",
            SW.SharedClasses.MessageSeverity.Note, false));

        messageDetailsByMessageID.Add(MessageID.ClassesMustBeNamed,
            new MessageDetails("Classes must be named in " + TCBLanguageParserLogic.CurrentTargetLanguage +
            ", so the following class has been named by the converter:",
            SW.SharedClasses.MessageSeverity.Note, false));

        // ConstEvalMethod and ConstInitField are Note with the flag true, unlike the Note/false
        // naming entries just above.
        messageDetailsByMessageID.Add(MessageID.ConstEvalMethod,
            new MessageDetails("There is no equivalent to 'consteval' methods in " +
            TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.ConstInitField,
            new MessageDetails("There is no equivalent to 'constinit' fields in " +
            TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        // Matches ConstraintsNotConverted in wording but carries the flag false where that entry
        // carries true.
        messageDetailsByMessageID.Add(MessageID.ConceptsNotConverted,
            new MessageDetails("C++ 'concepts' are not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // The spaceship operator, coroutine and undetermined-return-type entries are all Task with
        // the flag false.
        messageDetailsByMessageID.Add(MessageID.SpaceshipOperator,
            new MessageDetails("The three-way comparison operator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.CPlus20Coroutines,
            new MessageDetails("C++20 coroutines are not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // No dynamic name appears in this text, so it stays the same whatever product or target
        // language is set.
        messageDetailsByMessageID.Add(MessageID.AutoFunctionTypeNotDetermined,
            new MessageDetails("The return type of the following function could not be determined:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Two literals joined into one text; Task with the flag true.
        messageDetailsByMessageID.Add(MessageID.CopyConstructor,
            new MessageDetails("The following line was determined to contain a copy constructor call - " +
            "this should be verified and a copy constructor should be created:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // Splices Common.CopyMethodName in quotes, the same name the next entry uses, so both
        // texts name the same method whatever value it holds.
        messageDetailsByMessageID.Add(MessageID.CopyAssignment,
            new MessageDetails("The following line was determined to be a copy assignment (rather than a reference assignment) - " +
            "this should be verified and a '" + Common.CopyMethodName + "' method should be created:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // Note rather than Task: this text reports a method that the converter produced, while the
        // preceding entry says one should be created.
        messageDetailsByMessageID.Add(MessageID.CopyFromMethodConvertedFromCopyAssignmentOperator,
            new MessageDetails("This '" + Common.CopyMethodName +
            "' method was converted from the original copy assignment operator:",
            SW.SharedClasses.MessageSeverity.Note, true));

        // RValueReference, IfConsteval and FunctionTryBlock are Task/false, while IfConstexpr
        // between them is Task/true.
        messageDetailsByMessageID.Add(MessageID.RValueReference,
            new MessageDetails("'rvalue references' have no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.IfConstexpr,
            new MessageDetails("The 'if constexpr' syntax has no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.IfConsteval,
            new MessageDetails("The 'if consteval' syntax has no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.FunctionTryBlock,
            new MessageDetails("Function try blocks have no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // Note with the flag false; the text reports a rename already made, not a construct left
        // unconverted.
        messageDetailsByMessageID.Add(MessageID.MemberNamedSameAsNestedType,
            new MessageDetails("This member was renamed since " + TCBLanguageParserLogic.CurrentTargetLanguage +
            " does not allow members with the same name as nested types of the enclosing type:",
            SW.SharedClasses.MessageSeverity.Note, false));

        // Task with the flag false, naming the target language at the end of the text.
        messageDetailsByMessageID.Add(MessageID.ClassCannotInheritFromTypeParameter,
            new MessageDetails("Classes cannot inherit from generic type parameters in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // The four cin manipulator entries share Task severity, the flag true and the product-name
        // suffix; only the quoted manipulator differs.
        messageDetailsByMessageID.Add(MessageID.CinBoolAlpha,
            new MessageDetails("The cin 'boolalpha' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CinNoBoolAlpha,
            new MessageDetails("The cin 'noboolalpha' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CinHex,
            new MessageDetails("The cin 'hex' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CinOct,
            new MessageDetails("The cin 'oct' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        // Keeps a literal '...' placeholder. This entry and the next are the macro counterparts of
        // the two typedef entries further down, and all four are Task with the flag false.
        messageDetailsByMessageID.Add(MessageID.DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced,
            new MessageDetails("The #define macro '...' was defined in multiple preprocessor conditionals and cannot be replaced in-line:",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.DefineMacroDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope,
            new MessageDetails("#define macros defined in multiple preprocessor conditionals can only be replaced within the scope of the preprocessor conditional:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // The only entry whose flag is not a literal. It is copied from
        // TCBLanguageParserLogic.FollowDirectiveDefineIsIgnored when this line runs, so a later
        // change to that value does not reach the stored details.
        messageDetailsByMessageID.Add(MessageID.DefineMacroIgnored,
            new MessageDetails("The following #define macro was ignored, as specified on the Miscellaneous Options dialog:",
            SW.SharedClasses.MessageSeverity.Task, TCBLanguageParserLogic.FollowDirectiveDefineIsIgnored));

        // Worded like the macro entry above, with "typedef '...'" in place of "#define macro
        // '...'"; the placeholder again stays literal.
        messageDetailsByMessageID.Add(MessageID.TypedefDefinedInMultiplePreprocessorConditionalsAndCannotBeReplaced,
            new MessageDetails("The typedef '...' was defined in multiple preprocessor conditionals and cannot be replaced in-line:",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.TypedefsDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope,
            new MessageDetails("Typedefs defined in multiple preprocessor conditionals can only be replaced within the scope of the preprocessor conditional:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Task with the flag false; it uses the product name instead of the target language in its
        // text.
        messageDetailsByMessageID.Add(MessageID.ConditionalTypeDef,
            new MessageDetails("Conditional typedefs are not handled by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // Warning with the flag true, with the target language placed at the start of the text
        // rather than the end.
        messageDetailsByMessageID.Add(MessageID.MethodReturningPointerToValueType,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no equivalent to methods returning pointers to value types:",
            SW.SharedClasses.MessageSeverity.Warning, true));

        // Fixed text with no dynamic part; Task with the flag true.
        messageDetailsByMessageID.Add(MessageID.ConstructorHasCallsToMultipleBaseClassConstructors,
            new MessageDetails("The original C++ constructor header had calls to multiple base class constructors:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // FriendClassesNotSupported is Task/false, while
        // TargetLanguageHasNoConceptOfFriendFunction further down is Task/true.
        messageDetailsByMessageID.Add(MessageID.FriendClassesNotSupported,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no concept of a 'friend' class:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // AccessDeclarations and ExternVariableDeclarations are both Note with the flag false.
        messageDetailsByMessageID.Add(MessageID.AccessDeclarations,
            new MessageDetails("Access declarations are not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, false));

        messageDetailsByMessageID.Add(MessageID.ExternVariableDeclarations,
            new MessageDetails("'extern' variable declarations are not required in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, false));

        // MethodFormatNotRecognized and StatementNotRecognized share their wording and Task/false;
        // only the kind of construct named differs.
        messageDetailsByMessageID.Add(MessageID.MethodFormatNotRecognized,
            new MessageDetails("The following method format was not recognized, possibly due to an unrecognized macro:",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.StatementNotRecognized,
            new MessageDetails("The following statement was not recognized, possibly due to an unrecognized macro:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // DataMemberPointer is Note, whereas ExceptBlocks and UnionsNotSupported after it are
        // Task; all three pass false.
        messageDetailsByMessageID.Add(MessageID.DataMemberPointer,
            new MessageDetails("Data member pointers are not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, false));

        messageDetailsByMessageID.Add(MessageID.ExceptBlocks,
            new MessageDetails("Except blocks are not supported in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.UnionsNotSupported,
            new MessageDetails("Unions are not supported in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // Both lambda-capture entries are Task with the flag true.
        messageDetailsByMessageID.Add(MessageID.LambdasCapturingParameterPacksCannotBeConverted,
            new MessageDetails("Lambdas which capture parameter packs cannot be converted to " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted,
            new MessageDetails("Only lambdas having all locals passed by reference can be converted to " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        // Task with the flag false; the target language sits in the middle of the text.
        messageDetailsByMessageID.Add(MessageID.ClassicTypeId,
            new MessageDetails("There is no " + TCBLanguageParserLogic.CurrentTargetLanguage + " equivalent to the C++ 'typeid' operator:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // MethodImplementationNotFound is Task/false, while its counterpart
        // MethodDeclarationNotFound further down is Warning/true.
        messageDetailsByMessageID.Add(MessageID.MethodImplementationNotFound,
            new MessageDetails("The implementation of the following method could not be found:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Note with the flag true; the text reports an in-line replacement that was carried out.
        messageDetailsByMessageID.Add(MessageID.MacroReplacedInLine,
            new MessageDetails("The following #define macro was replaced in-line:",
            SW.SharedClasses.MessageSeverity.Note, true));

        // Task with the flag true, unlike the escaping entry right after it, which is Task/false.
        messageDetailsByMessageID.Add(MessageID.CPlusAttributesIgnored,
            new MessageDetails("C++ attributes are not converted to " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.NoEscapingQuestionMark,
            new MessageDetails("There is no equivalent to escaping the '?' character in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // StaticAssert, InlineNamespaces, AlignAs and AlignOf share the "There is no equivalent in
        // ... to" pattern. Only StaticAssert and AlignOf pass false.
        messageDetailsByMessageID.Add(MessageID.StaticAssert,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to 'static_assert':",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.InlineNamespaces,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to 'inline' namespaces:",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.AlignAs,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to 'alignas':",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.AlignOf,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to 'alignof':",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Task with the flag false, covering macros in general rather than one named macro.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToTheFollowingMacro,
            new MessageDetails("There is no direct equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to the following C++ macro:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // The import and export template-class entries are Note/false and differ only in the verb.
        messageDetailsByMessageID.Add(MessageID.NoNeedToImportTemplateClasses,
            new MessageDetails("There is no need to import template classes in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, false));

        messageDetailsByMessageID.Add(MessageID.NoNeedToExportTemplateClasses,
            new MessageDetails("There is no need to export template classes in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, false));

        // Warning with the flag true. The text says 'Most', so it does not claim that every
        // '__declspec' modifier fails to convert.
        messageDetailsByMessageID.Add(MessageID.MostDeclSpecModifiersCannotBeConverted,
            new MessageDetails("Most '__declspec' modifiers cannot be converted to " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Warning, true));

        // Names neither the target language nor the product, so this text is fixed.
        messageDetailsByMessageID.Add(MessageID.OpExplicitMustBeConvertedManually,
            new MessageDetails("Occurrences of 'op_Explicit' must be converted manually:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // The template-alias and base-class 'using' entries are both Task with the flag false.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToCPlusTemplatesAliases,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to C++ template aliases:",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToUsingDeclarationsWhichOperateOnBaseClassMembers,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to C++ 'using' declarations which operate on base class members:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Warning with the flag true; the text reports that a 'sizeof' ratio was swapped for the
        // array length.
        messageDetailsByMessageID.Add(MessageID.SizeOfRatioWasReplaced,
            new MessageDetails("This 'sizeof' ratio was replaced with a direct reference to the array length:",
            SW.SharedClasses.MessageSeverity.Warning, true));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToDecltype,
            new MessageDetails("There is no " + TCBLanguageParserLogic.CurrentTargetLanguage + " equivalent to 'decltype':",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Warning with the flag true and fixed text.
        messageDetailsByMessageID.Add(MessageID.OriginalTypeDeclarationContainedUnconvertedModifiers,
            new MessageDetails("The original type declaration contained unconverted modifiers:",
            SW.SharedClasses.MessageSeverity.Warning, true));

        // The four C++ template entries from here are all Task with the flag true;
        // TemplateOnVariable after them is Task/false.
        messageDetailsByMessageID.Add(MessageID.CPlusTemplateSpecializationIsRemoved,
            new MessageDetails("C++ template specialization was removed by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CPlusNestedTemplates,
            new MessageDetails("C++ nested templates cannot be converted to " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CPlusTemplateSpecifierCannotBeConverted,
            new MessageDetails("The following C++ template specifier cannot be converted to " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CPlusTemplateSpecifiersContainingDefaultsCannotBeConverted,
            new MessageDetails("C++ template specifiers containing defaults cannot be converted to " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.TemplateOnVariable,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to templates on variables:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Variadic templates are Task/true, whereas the reinterpret_cast and const_cast entries
        // after them are Task/false.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToVariadicTemplates,
            new MessageDetails("There is no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + " to C++ variadic templates:",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToReinterpretCast,
            new MessageDetails("There is no equivalent to 'reinterpret_cast' in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToConstCast,
            new MessageDetails("There is no equivalent to 'const_cast' in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.MethodDeclarationNotFound,
            new MessageDetails("The original C++ declaration of the following method implementation was not found:",
            SW.SharedClasses.MessageSeverity.Warning, true));

        // Warning with the flag false and fixed text.
        messageDetailsByMessageID.Add(MessageID.FollowingIncludeDirectiveIgnored,
            new MessageDetails("The following #include directive was ignored:",
            SW.SharedClasses.MessageSeverity.Warning, false));

        // The target language leads the text; Task with the flag true.
        messageDetailsByMessageID.Add(MessageID.CantSetMaximumStringWidthInFormatSpecifier,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " does not allow setting maximum string width in format specifiers:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // Two-argument 'setf' is Task with the flag false, unlike the cout entries after it.
        messageDetailsByMessageID.Add(MessageID.CallsToSetfUsingTwoArgs,
            new MessageDetails("Calls to 'setf' using two arguments are not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // From here through CoutSetFill, each cout entry is Task with the flag true, and the
        // product name is the last part of the text before the colon.
        messageDetailsByMessageID.Add(MessageID.CoutFillFunction,
            new MessageDetails("The 'cout.fill' function is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutInternal,
            new MessageDetails("The cout 'internal' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutShowBase,
            new MessageDetails("The cout 'showbase' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutShowPoint,
            new MessageDetails("The cout 'showpoint' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutShowPos,
            new MessageDetails("The cout 'showpos' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutUnitBuf,
            new MessageDetails("The cout 'unitbuf' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutUppercase,
            new MessageDetails("The cout 'uppercase' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutFlush,
            new MessageDetails("The cout 'flush' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        // The 'no...' cout manipulators repeat the severity and flag of their positive
        // counterparts, so turning a manipulator on or off gets the same details apart from the
        // text.
        messageDetailsByMessageID.Add(MessageID.CoutNoShowBase,
            new MessageDetails("The cout 'noshowbase' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutNoShowPoint,
            new MessageDetails("The cout 'noshowpoint' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutNoShowPos,
            new MessageDetails("The cout 'noshowpos' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutNoUnitBuf,
            new MessageDetails("The cout 'nounitbuf' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutNoUppercase,
            new MessageDetails("The cout 'nouppercase' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        // setbase and setfill close the cout group with the same Task/true settings.
        messageDetailsByMessageID.Add(MessageID.CoutSetBase,
            new MessageDetails("The cout 'setbase' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.CoutSetFill,
            new MessageDetails("The cout 'setfill' manipulator is not converted by " + SW.AppCore.CurrentProductName + ':',
            SW.SharedClasses.MessageSeverity.Task, true));

        // Keeps a literal '...' in its text; Task with the flag false.
        messageDetailsByMessageID.Add(MessageID.MemoryMgtFunction,
            new MessageDetails("The memory management function '...' has no equivalent in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // The STL queue, list and vector entries that follow are all Task with the flag false and
        // use the "no direct equivalent" wording.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToSTLQueueBackMethod,
            new MessageDetails("There is no direct equivalent to the STL queue 'back' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToSTLListEraseMethod,
            new MessageDetails("There is no direct equivalent to the STL list 'erase' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToSTLListInsertMethod,
            new MessageDetails("There is no direct equivalent to the STL list 'insert' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToSTLVectorEraseMethod,
            new MessageDetails("There is no direct equivalent to the STL vector 'erase' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToSTLVectorInsertMethod,
            new MessageDetails("There is no direct equivalent to the STL vector 'insert' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // By their text, the three standard string entries apply only when the call is used as an
        // rvalue; all three are Task/false.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToStandardStringEraseIfUsedAsRValue,
            new MessageDetails("There is no equivalent to the standard string 'erase' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + " if it's used as an rvalue:",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToStandardStringInsertIfUsedAsRValue,
            new MessageDetails("There is no equivalent to the standard string 'insert' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + " if it's used as an rvalue:",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToStandardStringReplaceIfUsedAsRValue,
            new MessageDetails("There is no equivalent to the standard string 'replace' method in " + TCBLanguageParserLogic.CurrentTargetLanguage + " if it's used as an rvalue:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Fixed text that names 'while' and 'for' loops; Task with the flag false.
        messageDetailsByMessageID.Add(MessageID.IteratorContext,
            new MessageDetails("Iterators are only converted within the context of 'while' and 'for' loops:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Task with the flag true. The text states that the argument is ignored, not that the call
        // is dropped.
        messageDetailsByMessageID.Add(MessageID.HWDArgumentInMessageBoxCallIgnored,
            new MessageDetails("The HWND argument in the MessageBox call is ignored:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // noexcept is Task/true, while ' = delete' and ' = default' after it are Task/false; the
        // leading space inside those quotes is part of the stored text.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToNoExcept,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no equivalent to 'noexcept':",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToEqualsDelete,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no equivalent to ' = delete':",
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToEqualsDefault,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no equivalent to ' = default':",
            SW.SharedClasses.MessageSeverity.Task, false));

        // The calling-convention and linkage keyword entries through CDeclNotAvailable are all
        // Note with the flag true, and each puts its keyword first in the text.
        messageDetailsByMessageID.Add(MessageID.CallbackNotAvailable,
            new MessageDetails("CALLBACK is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.WINAPINotAvailable,
            new MessageDetails("WINAPI is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.APIENTRYNotAvailable,
            new MessageDetails("APIENTRY is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.EXPORTNotAvailable,
            new MessageDetails("EXPORT is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.EXAPINotAvailable,
            new MessageDetails("EXAPI is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.FastcallNotAvailable,
            new MessageDetails("_fastcall is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        // Unlike its neighbours, this text says "is not used in" rather than "is not available
        // in".
        messageDetailsByMessageID.Add(MessageID.SaveregsNotAvailable,
            new MessageDetails("_saveregs is not used in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.StdcallNotAvailable,
            new MessageDetails("__stdcall is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.CheckReturnNotAvailable,
            new MessageDetails("__checkReturn is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.CDeclNotAvailable,
            new MessageDetails("__cdecl is not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        // The 'interrupt' and 'far' modifier entries are Task/false, breaking the Note/true run on
        // either side.
        messageDetailsByMessageID.Add(MessageID.InterruptModifer,
            new MessageDetails("The 'interrupt' modifier is not used in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        messageDetailsByMessageID.Add(MessageID.FarModifier,
            new MessageDetails("The 'far' modifier is not used in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Task, false));

        // The segment-register entry and the 'auto', 'huge' and 'register' variable entries are
        // all Note with the flag true.
        messageDetailsByMessageID.Add(MessageID.SegmentRegisterKeywordsNotSupported,
            new MessageDetails("Segment register keywords are not supported in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.AutoVariables,
            new MessageDetails("'auto' variable declarations are not supported in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.HugeVariables,
            new MessageDetails("'huge' variable declarations are not supported in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        messageDetailsByMessageID.Add(MessageID.RegisterVariables,
            new MessageDetails("'register' variable declarations are not supported in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Note, true));

        // The three entries on references and pointers to value types and to variables are Task
        // with the flag true, with the target language leading the text.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToReferencesToValueTypes,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " does not have an equivalent to references to value types:",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToPointersToValueTypes,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " does not have an equivalent to pointers to value types:",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.NoEquivalentToReferencesToVariables,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " does not have an equivalent to references to variables:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // The suffix return type and friend function entries are both Task/true.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToCPlusSuffixReturnTypeSyntax,
            new MessageDetails("There is no " + TCBLanguageParserLogic.CurrentTargetLanguage + " equivalent to C++ suffix return type syntax:",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.TargetLanguageHasNoConceptOfFriendFunction,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no concept of a 'friend' function:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // Warning with the flag false and fixed text; it reports where a constructor is placed
        // rather than a missing language feature.
        messageDetailsByMessageID.Add(MessageID.ConstructorDeclaredOutsideOfClass,
            new MessageDetails("The following constructor is declared outside of its associated class:",
            SW.SharedClasses.MessageSeverity.Warning, false));

        // Forward class declarations are Note/false; ImplementationOfTypeNotFound after it is
        // Task/false.
        messageDetailsByMessageID.Add(MessageID.NoNeedOfForwardClassDeclarations,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no need of forward class declarations:",
            SW.SharedClasses.MessageSeverity.Note, false));

        messageDetailsByMessageID.Add(MessageID.ImplementationOfTypeNotFound,
            new MessageDetails("The implementation of the following type could not be found:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // Embedded assembly is Task/false, with the target language leading the text.
        messageDetailsByMessageID.Add(MessageID.TargetLanguageDoesNotAllowEmbeddedAssemblyInstructions,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " does not allow embedded assembly instructions:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // The only entry that opens its text with the product name rather than the target
        // language; Task with the flag false.
        messageDetailsByMessageID.Add(MessageID.NoEquivalentToDefiningStructInParameterList,
            new MessageDetails(SW.AppCore.CurrentProductName + " does not convert the long-outdated C practice of defining a struct in a parameter list:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // The private and protected inheritance entries are Task/true and differ only in the
        // quoted keyword.
        messageDetailsByMessageID.Add(MessageID.NoConceptOfPrivateInheritance,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no concept of 'private' inheritance:",
            SW.SharedClasses.MessageSeverity.Task, true));

        messageDetailsByMessageID.Add(MessageID.NoConceptOfProtectedInheritance,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " has no concept of 'protected' inheritance:",
            SW.SharedClasses.MessageSeverity.Task, true));

        // Bit fields are Task with the flag false.
        messageDetailsByMessageID.Add(MessageID.TargetLanguageDoesNotAllowBitFields,
            new MessageDetails(TCBLanguageParserLogic.CurrentTargetLanguage + " does not allow bit fields:",
            SW.SharedClasses.MessageSeverity.Task, false));

        // The last three entries cover 'const volatile', 'const' and 'volatile' methods, each
        // Warning with the flag true. Being the final keys added, they are missing from the
        // dictionary whenever an earlier Add throws.
        messageDetailsByMessageID.Add(MessageID.ConstVolatileMethodsNotAvailable,
            new MessageDetails("'const volatile' methods are not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Warning, true));

        messageDetailsByMessageID.Add(MessageID.ConstMethodsNotAvailable,
            new MessageDetails("'const' methods are not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Warning, true));

        messageDetailsByMessageID.Add(MessageID.VolatileMethodsNotAvailable,
            new MessageDetails("'volatile' methods are not available in " + TCBLanguageParserLogic.CurrentTargetLanguage + ':',
            SW.SharedClasses.MessageSeverity.Warning, true));
    }
}
