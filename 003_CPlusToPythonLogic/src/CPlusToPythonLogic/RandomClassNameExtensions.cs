/*
 * Turns C++-derived type names into Python default-value literals and Python type-hint strings.
 * RandomPythonType converts generic arguments by calling itself on each part of simpleType. It
 * wraps non-primitive types in Optional[...] and array types in List or Optional[List]. Through
 * locationsToConvert it records which typing names (List, Dict, Optional, Callable) appeared; a
 * null locationsToConvert skips that recording.
 */
using System;
using System.Collections.Generic;

using static Helpers.Common;
using static CPlusToPythonLogic.CPlusToPythonConverter;
using static CPlusToPythonLogic.PrimitiveTypes;
using static CPlusToPythonLogic.Snippets;
using static CPlusToPythonLogic.StringExtensions;
using KeyValuePairList = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, bool>>;

namespace CPlusToPythonLogic;

internal static class RandomClassNameExtensions
{
    /// <summary>
    /// Types the primitive check marks as using a default assignment give "0", as do enum
    /// declarations. Strings give an empty literal, Boolean gives "False", and other non-primitive
    /// types give "None".
    /// </summary>
    public static string RandomDefaultValueFromType(string type)
    {
        var csType = GetPrimitiveType(type);

        if (CsTypeUsesDefaultForAssignment(csType))
            return "0";

        return csType switch
        {
            CsVariableType.String => "\"\"",
            CsVariableType.Object => "None",
            CsVariableType.Boolean => "False",
            CsVariableType.Double or CsVariableType.Float => "0",
            CsVariableType.Char => "'\\0'",
            _ => ClassNameExtensions.IsEnumDeclaration(type) ? "0" : "None"
        };
    }

    public static string RandomPythonType(string type, string simpleType, string arrayTypes, LocationsToConvert? locationsToConvert, bool doNotAddOptionalType = false)
    {
        string pythonType;
        // Only the primitive names below, list and dict clear allowOptional; every other type is a
        // candidate for Optional wrapping.
        bool allowOptional = true;

        switch (type)
        {
            case "String" or "str" or "char":
                pythonType = "str";
                allowOptional = false;
                break;
            case "int" or "long" or "byte" or "short":
                pythonType = "int";
                allowOptional = false;
                break;
            case "double" or "float":
                pythonType = "float";
                allowOptional = false;
                break;
            case "bool":
                pythonType = "bool";
                allowOptional = false;
                break;
            default:
                var toPythonType = "";

                // Each generic argument is split into its type, its own generic arguments and its
                // array suffix, then converted with doNotAddOptionalType true and joined with ",
                // ". For example, dict with int and str parts becomes "Dict[int, str]".
                if (simpleType.Length > 0)
                {
                    var simpleTypes = SplitSimpleTypes(simpleType);

                    for (int i = 0; i < simpleTypes.Count; i++)
                    {
                        if (i > 0)
                            toPythonType += ", ";

                        SimpleTypeParts(simpleTypes[i], out var partType, out var partSimpleType, out var partArrayTypes);
                        toPythonType += RandomPythonType(partType, partSimpleType, partArrayTypes, locationsToConvert, doNotAddOptionalType: true);
                    }
                }

                if (type == "list")
                {
                    pythonType = "List";
                    allowOptional = false;

                    locationsToConvert?.CheckListOrDictOTAParts.ListUsed();
                }
                else if (type == "dict")
                {
                    pythonType = "Dict";
                    allowOptional = false;

                    locationsToConvert?.CheckListOrDictOTAParts.DictUsed();
                }
                else if (type == "optional" || type == "std::optional")
                {
                    // The converted inner argument becomes the type itself and the bracket text is
                    // cleared, so optional with simpleType "int" gives "int", which the step below
                    // wraps as "Optional[int]".
                    pythonType = toPythonType;
                    toPythonType = "";
                }
                else
                {
                    // The generic arity from simpleType selects the archetype; function-pointer
                    // archetypes become Callable, and anything else keeps its name.
                    var archetype = ClassNameExtensions.GetArchetype(type, GenericArity(simpleType));

                    if (archetype != null && archetype.Kind == Archetype.FunctionPointerType)
                    {
                        pythonType = "Callable";
                        locationsToConvert?.CheckListOrDictOTAParts.CallableUsed();
                    }
                    else
                        pythonType = type;
                }

                if (toPythonType.Length > 0)
                    pythonType += "[" + toPythonType + "]";
                break;
        }

        if (allowOptional)
        {
            // Optional is skipped when doNotAddOptionalType and AlwaysOptionalInArgumentLists are
            // both set, or when arrays are present with that option on. The StartsWith check
            // prevents Optional[Optional[...]].
            if (!doNotAddOptionalType || !Options.AlwaysOptionalInArgumentLists)
                if (arrayTypes.Length == 0 || !Options.AlwaysOptionalInArgumentLists)
                    if (!pythonType.StartsWith("Optional["))
                    {
                        pythonType = $"Optional[{pythonType}]";
                        locationsToConvert?.CheckListOrDictOTAParts.OptionalUsed();
                    }
        }

        // For type "Foo" with arrayTypes "[]" and default flags: with the option off this gives
        // Optional[List[Optional[Foo]]]; with it on, Optional[List[Foo]]. Plain List[...] is used
        // only when doNotAddOptionalType and the option are both set.
        if (arrayTypes.Length > 0)
        {
            if (doNotAddOptionalType && Options.AlwaysOptionalInArgumentLists)
                pythonType = $"List[{pythonType}]";
            else
            {
                pythonType = $"Optional[List[{pythonType}]]";
                locationsToConvert?.CheckListOrDictOTAParts.OptionalUsed();
            }

            locationsToConvert?.CheckListOrDictOTAParts.ListUsed();
        }

        return pythonType;
    }
} // RandomClassNameExtensions
