/*
 * Builds one table of C++ standard container names paired with the target language's collection
 * and iterator names, and answers lookups against it. The static constructor picks the table once,
 * from the active converter direction. ConvertContainerTypes rewrites container spellings in two
 * passes: first it swaps container names, then it collapses '::iterator'-style nested types into
 * the table's iterator name. ConvertIteratorTypes reshapes those iterator names further for Java
 * or C#. Every lookup scans the table in order and returns the first hit, so entries that share a
 * name resolve to the earliest one.
 */
using System;
using System.Collections.Generic;

internal static class ContainerTypes
{
    /// <summary>
    /// Filled with ExpressionHelper.GetUnqualifiedTypeName of each row's target name as the row is
    /// built. Rows that share a target name, such as dict in the Python table, add it twice.
    /// </summary>
    private static readonly List<string> TargetTypeNames;
    /// <summary>
    /// Which container kinds this covers depends on the language: the Python table holds only
    /// vector, map and unordered_map.
    /// </summary>
    private static readonly List<ContainerMapping> Mappings;

    static ContainerTypes()
    {
        // Must exist before Mappings is assigned, because each ContainerMapping constructor
        // appends to it while the table initializer runs.
        TargetTypeNames = new();

        if (ConverterLanguages.IsCppToJava)
        {
            Mappings = new()
            {
                new ContainerMapping("std::vector", "java.util.ArrayList", StlContainerType.STLVector, "java.util.ArrayListIterator"),
                new ContainerMapping("std::map", "java.util.TreeMap", StlContainerType.STLMap, "java.util.TreeMapIterator"),
                new ContainerMapping("std::unordered_map", "java.util.HashMap", StlContainerType.STLUnorderedMap, "java.util.HashMapIterator"),
                new ContainerMapping("std::list", "java.util.LinkedList", StlContainerType.STLLinkedList, "java.util.LinkedListIterator"),
                new ContainerMapping("std::stack", "java.util.Stack", StlContainerType.STLStack, "java.util.StackIterator"),
                new ContainerMapping("std::queue", "java.util.Queue", StlContainerType.STLQueue, "java.util.QueueIterator"),
                new ContainerMapping("std::deque", "java.util.LinkedList", StlContainerType.STLDeque, "java.util.LinkedListIterator"),
                new ContainerMapping("std::set", "java.util.TreeSet", StlContainerType.STLSet, "java.util.TreeSetIterator"),
                new ContainerMapping("std::unordered_set", "java.util.HashSet", StlContainerType.STLUnorderedSet, "java.util.HashSetIterator")
            };
        }
        else if (ConverterLanguages.IsCppToPython)
        {
            Mappings = new()
            {
                new ContainerMapping("std::vector", "list", StlContainerType.STLVector, "list_iterator"),
                new ContainerMapping("std::map", "dict", StlContainerType.STLMap, "dict_iterator"),
                new ContainerMapping("std::unordered_map", "dict", StlContainerType.STLUnorderedMap, "dict_iterator")
            };
        }
        else if (ConverterLanguages.IsCppToCSharp)
        {
            Mappings = new()
            {
                new ContainerMapping("std::vector", "System.Collections.Generic.List", StlContainerType.STLVector, "System.Collections.Generic.ListIterator"),
                new ContainerMapping("std::map", "System.Collections.Generic.SortedDictionary", StlContainerType.STLMap, "System.Collections.Generic.SortedDictionaryIterator"),
                new ContainerMapping("std::unordered_map", "System.Collections.Generic.Dictionary", StlContainerType.STLUnorderedMap, "System.Collections.Generic.DictionaryIterator"),
                new ContainerMapping("std::list", "System.Collections.Generic.LinkedList", StlContainerType.STLLinkedList, "System.Collections.Generic.LinkedListIterator"),
                new ContainerMapping("std::stack", "System.Collections.Generic.Stack", StlContainerType.STLStack, "System.Collections.Generic.StackIterator"),
                new ContainerMapping("std::queue", "System.Collections.Generic.Queue", StlContainerType.STLQueue, "System.Collections.Generic.QueueIterator"),
                new ContainerMapping("std::deque", "System.Collections.Generic.LinkedList", StlContainerType.STLDeque, "System.Collections.Generic.LinkedListIterator"),
                new ContainerMapping("std::set", "System.Collections.Generic.SortedSet", StlContainerType.STLSet, "System.Collections.Generic.SortedSetIterator"),
                new ContainerMapping("std::unordered_set", "System.Collections.Generic.HashSet", StlContainerType.STLUnorderedSet, "System.Collections.Generic.HashSetIterator")
            };
        }
    }

    public static IReadOnlyList<string> AllTargetTypeNames => TargetTypeNames;

    /// <summary>
    /// Exact ordinal comparison with the full target name: in the Java table 'java.util.ArrayList'
    /// matches but 'ArrayList' does not.
    /// </summary>
    public static bool IsTargetType(string typeName)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.TargetName == typeName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends full target names in table order and keeps repeats, so in the Java table
    /// java.util.LinkedList is added twice, for list and for deque.
    /// </summary>
    public static void AddTargetTypes(List<string> names)
    {
        foreach (var mapping in Mappings)
        {
            names.Add(mapping.TargetName);
        }
    }

    /// <summary>
    /// Rewrites the ref string in place. includeUnqualified also converts names written without
    /// std::. A cancel returns with the code partly converted.
    /// </summary>
    public static void ConvertContainerTypes(ref string code, bool includeUnqualified)
    {
        foreach (var mapping in Mappings)
        {
            // Both spellings, with and without a space before '<', become the target name directly
            // followed by '<'. The iterator pass below searches for exactly that form.
            code = CodeTextScanning.ReplaceToken(code, mapping.SourceName + "<", mapping.TargetName + "<", true, true);

            code = CodeTextScanning.ReplaceToken(code, mapping.SourceName + " <", mapping.TargetName + "<", true, true);

            if (includeUnqualified)
            {
                if (OrdinalStringExtensions.StartsWithExact(mapping.SourceName, "std::"))
                {
                    // Drops the std:: prefix, e.g. 'std::vector' gives 'vector'.
                    string shortName = mapping.SourceName["std::".Length..];

                    code = CodeTextScanning.ReplaceToken(code, shortName + "<", mapping.TargetName + "<", true, true);
                    code = CodeTextScanning.ReplaceToken(code, shortName + " <", mapping.TargetName + "<", true, true);
                    // Undoes the rename where the short name is itself declared as a class or
                    // struct template: under Python, 'class list<' is set back to 'class vector<'.
                    code = CodeTextScanning.ReplaceToken(code, "class " + mapping.TargetName + "<", "class " + shortName + "<", true, true);
                    code = CodeTextScanning.ReplaceToken(code, "struct " + mapping.TargetName + "<", "struct " + shortName + "<", true, true);
                }
            }
        }

        foreach (var mapping in Mappings)
        {
            int position = -1;

            // Resumes one past the last hit. In every table the iterator name does not start with
            // TargetName followed by '<', so a rewritten span is not matched again.
            while ((position = CodeTextScanning.IndexOfInCode(code, mapping.TargetName + "<", position + 1, true)) > -1)
            {
                if (AppCore.CancelFlag)
                {
                    return;
                }

                int openAngle = code.IndexOf('<', position);
                int closeAngle = BracketMatching.ClosingAngleBracketIndex(code, openAngle);

                if (closeAngle > -1)
                {
                    int end;
                    bool isIterator;

                    // Only a nested iterator type right after the closing '>' triggers a rewrite.
                    // A plain type such as list<int> keeps the first pass's text.
                    if (CodeTextScanning.HasTokenAt(code, closeAngle + 1, "::iterator", false, true))
                    {
                        // end is the index of the suffix's last character, since the suffix starts
                        // at closeAngle + 1. For 'list<int>::iterator' at position 0, closeAngle
                        // is 8 and end is 18.
                        end = closeAngle + "::iterator".Length;
                        isIterator = true;
                    }
                    else if (CodeTextScanning.HasTokenAt(code, closeAngle + 1, "::const_iterator", false, true))
                    {
                        end = closeAngle + "::const_iterator".Length;
                        isIterator = true;
                    }
                    else if (CodeTextScanning.HasTokenAt(code, closeAngle + 1, "::reverse_iterator", false, true))
                    {
                        end = closeAngle + "::reverse_iterator".Length;
                        isIterator = true;
                    }
                    else
                    {
                        end = -1;
                        isIterator = false;
                    }

                    if (isIterator)
                    {
                        string typeArguments = BracketMatching.TrimmedTextInsideBrackets(code, openAngle);
                        string replacement = mapping.IteratorName + "<" + typeArguments + ">";

                        // Replaces 1 + end - position characters, from the container name through
                        // the suffix. In the example above all 19 characters become
                        // 'list_iterator<int>'.
                        code = OrdinalStringExtensions.ReplaceCharactersAt(code, position, 1 + end - position, replacement);
                    }
                }
            }
        }
    }

    public static bool IsVectorType(string typeName)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.Kind == StlContainerType.STLVector)
            {
                return mapping.TargetName == typeName;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first matching row's source name, or "" when none matches. Under Python, 'dict'
    /// yields 'std::map' because that row precedes std::unordered_map.
    /// </summary>
    public static string GetSourceName(string targetName)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.TargetName == targetName)
            {
                return mapping.SourceName;
            }
        }

        return "";
    }

    /// <summary>
    /// First match wins, so java.util.LinkedList gives STLLinkedList rather than STLDeque. Unknown
    /// names give None.
    /// </summary>
    public static StlContainerType GetKind(string targetName)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.TargetName == targetName)
            {
                return mapping.Kind;
            }
        }

        return StlContainerType.None;
    }

    /// <summary>
    /// Gives "" for a kind the current table lacks, such as STLSet under Python.
    /// </summary>
    public static string GetTargetName(StlContainerType kind)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.Kind == kind)
            {
                return mapping.TargetName;
            }
        }

        return "";
    }

    public static string GetIteratorName(StlContainerType kind)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.Kind == kind)
            {
                return mapping.IteratorName;
            }
        }

        return "";
    }

    public static bool IsIteratorType(string typeName)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.IteratorName == typeName)
            {
                return true;
            }
        }

        return false;
    }

    public static StlContainerType GetKindFromIterator(string iteratorName)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.IteratorName == iteratorName)
            {
                return mapping.Kind;
            }
        }

        return StlContainerType.None;
    }

    public static string GetTargetNameFromSource(string sourceName)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.SourceName == sourceName)
            {
                return mapping.TargetName;
            }
        }

        return "";
    }

    /// <summary>
    /// Unlike the conversion passes, this is a raw ordinal substring test over the whole text.
    /// </summary>
    public static bool ContainsVectorType(string code)
    {
        foreach (var mapping in Mappings)
        {
            if (mapping.Kind == StlContainerType.STLVector)
            {
                return code.Contains(mapping.TargetName + "<");
            }
        }

        return false;
    }

    /// <summary>
    /// Under Java, each container iterator becomes java.util.Iterator and Queue becomes LinkedList.
    /// Under C#, each iterator becomes the container's nested Enumerator. Under Python neither
    /// branch runs and the code is left unchanged.
    /// </summary>
    public static void ConvertIteratorTypes(ref string code)
    {
        foreach (var mapping in Mappings)
        {
            if (ConverterLanguages.IsCppToJava)
            {
                // In the Java table every iterator name is the target name plus 'Iterator', so
                // this matches IteratorName.
                code = CodeTextScanning.ReplaceToken(code, mapping.TargetName + "Iterator", "java.util.Iterator", true, true);

                code = CodeTextScanning.ReplaceToken(code, "java.util.Queue", "java.util.LinkedList", true, true);
            }
            else if (ConverterLanguages.IsCppToCSharp)
            {
                int position = -1;

                while ((position = CodeTextScanning.IndexOfWordInCode(code, mapping.IteratorName, position + 1, true)) > -1)
                {
                    if (AppCore.CancelFlag)
                    {
                        return;
                    }

                    // Only occurrences followed, after any spaces, by '<' are rewritten; a bare
                    // iterator name is skipped.
                    if (CodeTextScanning.NextNonSpaceCharacter(code, position + mapping.IteratorName.Length) == '<')
                    {
                        int openAngle = code.IndexOf('<', position);
                        int closeAngle = BracketMatching.ClosingAngleBracketIndex(code, openAngle);
                        // Keeps both brackets, so 'System.Collections.Generic.ListIterator<int>'
                        // becomes 'System.Collections.Generic.List<int>.Enumerator'.
                        string typeArguments = code[openAngle..(1 + closeAngle)];

                        code = OrdinalStringExtensions.ReplaceCharactersAt(code, position, 1 + closeAngle - position, mapping.TargetName + typeArguments + ".Enumerator");
                    }
                }
            }
        }
    }

    private sealed class ContainerMapping
    {
        public string SourceName { get; }
        public string TargetName { get; }
        public StlContainerType Kind { get; }
        public string IteratorName { get; }
        
        public ContainerMapping(string sourceName, string targetName, StlContainerType kind, string iteratorName)
        {
            SourceName = sourceName;
            TargetName = targetName;
            Kind = kind;
            IteratorName = iteratorName;

            // Creating a row anywhere also grows the shared name list.
            ContainerTypes.TargetTypeNames.Add(ExpressionHelper.GetUnqualifiedTypeName(targetName));
        }
    }
}
