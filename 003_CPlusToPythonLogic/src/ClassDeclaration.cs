/*
 * Collects facts about one C++ class-like declaration gathered while it is parsed: how many
 * constructors it has, which operator overloads appear, instance field text to write out again,
 * and, for function pointer types, whether it returns a value, whether it is const and a
 * comma-separated list of parameter names. Callers feed data in through AddConstructor,
 * AddInstanceField, AddOperator and SetFunctionPointerSignature, then read it back through the
 * properties, InsertInstanceFields, GetFunctionPointerSignature and Operators.
 */
using System;
using System.Collections.Generic;

internal sealed class ClassDeclaration : TypeDeclaration
{
    public int ConstructorCount {get; private set;}
    public bool HasLogicalNotOperator {get; private set;}
    public bool HasAddOperator {get; private set;}
    public bool HasAssignmentOperator {get; private set;}

    public ClassDeclaration(string name, string fullName, DeclarationKind kind, TypeCategory category,
        List<BaseClassInfo> baseClasses, IReadOnlyList<string> templateParameters) : base(name, fullName, kind, templateParameters, category, baseClasses)
    {
    }

    private readonly List<string> instanceFields = new List<string>();
    private List<OperatorOverload> operators;
    private bool returnsValue;
    private bool isConst;
    private string parameterList = "";

    public bool HasInstanceFields => instanceFields.Count > 0;

    public void AddInstanceField(string field)
    {
        instanceFields.Add(field);
    }

    public void InsertInstanceFields(List<string> lines, ref int index, string indent)
    {
        index++;
        lines.Insert(index, indent + "// instance fields found by C++ to Python Converter:");

        foreach (string field in instanceFields)
        {
            index++;
            lines.Insert(index, indent + field);
        }

        index++;
        lines.Insert(index, "");
    }

    public void AddConstructor()
    {
        ConstructorCount++;
    }

    /// <summary>
    /// Builds the parameter list from the last parenthesised group in the declaration. If no
    /// matching opening parenthesis is found, parameterList keeps its previous value.
    /// </summary>
    public void SetFunctionPointerSignature(string declaration, bool hasReturnValue)
    {
        if (hasReturnValue)
        {
            returnsValue = true;
        }

        isConst = WordSearch.IndexOfKeyword(declaration, Keywords.Const, 0, true) > -1;

        int closingIndex = declaration.LastIndexOf(')');

        int openingIndex = ParenthesisMatcher.FindOpening(declaration, closingIndex);

        if (openingIndex > -1)
        {
            string parameters = ParenthesisMatcher.GetContents(declaration, openingIndex, closingIndex);
            string names = "";

            if (parameters.Length > 0)
            {
                List<string> parameterParts = WordSearch.SplitOutsideBrackets(parameters, ',', false);

                int unnamedCount = 0;

                for (int index = 0; index < parameterParts.Count; index++)
                {
                    if (index > 0)
                    {
                        names += ", ";
                    }

                    // A trailing array bound is cut at the first '[', so "int arr[10]" is then
                    // handled as "int arr".
                    if (WordSearch.EndsWithAt(parameterParts[index], parameterParts[index].Length - 1, ']', true))
                    {
                        int bracketIndex = parameterParts[index].IndexOf('[');

                        if (bracketIndex > -1)
                        {
                            parameterParts[index] = parameterParts[index].Substring(0, bracketIndex);
                        }
                    }

                    string trimmed = parameterParts[index].TrimStart().TrimEnd('*', '&', ' ');

                    // After trailing '*', '&' and spaces are trimmed, a part with no space, or one
                    // ending in '>', holds only a type. It gets a generated name p1, p2 and so on,
                    // counting only such parts: "int, char* s, std::vector<int>" yields p1, then
                    // the parsed name of the second part, then p2. A variadic "..." goes on to the
                    // name parser instead.
                    if (trimmed.IndexOf(' ') == -1 || trimmed.EndsWith('>'))
                    {
                        if (trimmed != "...")
                        {
                            unnamedCount++;
                            names += "p" + unnamedCount;
                            continue;
                        }
                    }

                    names += ParameterNameParser.GetName(parameterParts[index].Trim(), -1);
                }
            }

            parameterList = names;
        }
    }

    /// <summary>
    /// Records what the operator declaration says about the class and sets isDereference for
    /// indirection and dereference operators. A declaration the parser does not classify is only
    /// checked for an assignment operator and is never added to the list.
    /// </summary>
    public void AddOperator(string declaration, out bool isDereference)
    {
        isDereference = false;

        OperatorKind kind = OperatorParser.GetKind(declaration);

        if (kind == OperatorKind.OpNotConverted)
        {
            if (StringEdit.FindWord(declaration, "operator =") > -1)
            {
                HasAssignmentOperator = true;
            }
        }
        else
        {
            if (kind == OperatorKind.OpAdd)
            {
                HasAddOperator = true;
            }
            else if (kind == OperatorKind.OpLogicalNot)
            {
                HasLogicalNotOperator = true;
            }
            else if (kind == OperatorKind.OpIndirection)
            {
                isDereference = true;
            }
            else if (kind == OperatorKind.OpDereference)
            {
                isDereference = true;
            }

            OperatorOverload overload;

            // For a conversion operator, the text after the operator keyword is stored, so
            // "operator bool" stores "bool". If the text does not start with that keyword, nothing
            // is recorded.
            if (kind == OperatorKind.OpExplicitCast)
            {
                string operatorText = NameParser.GetOperatorText(declaration);

                if (StringEdit.StartsWithWord(operatorText, Keywords.Operator))
                {
                    overload = new OperatorOverload(operatorText.Substring(Keywords.Operator.Length).TrimStart());
                }
                else
                {
                    return;
                }
            }
            else
            {
                overload = new OperatorOverload(kind);
            }

            // The list is created on the first recorded overload, so it stays null for a class
            // that has none.
            if (operators is null)
            {
                operators = new List<OperatorOverload>();
            }

            operators.Add(overload);
        }
    }

    /// <summary>
    /// Outside the function pointer category the stored signature is ignored, and false, false and
    /// an empty list come back.
    /// </summary>
    public void GetFunctionPointerSignature(out bool hasReturnValue, out bool hasConst, out string parameters)
    {
        if (Category == TypeCategory.FunctionPointerType)
        {
            hasReturnValue = returnsValue;
            hasConst = isConst;
            parameters = parameterList;
            return;
        }

        hasReturnValue = false;
        hasConst = false;
        parameters = "";
    }

    /// <summary>
    /// Gives the recorded overloads only for declarations of kind Class. Other kinds, and classes
    /// with no recorded operator, give null.
    /// </summary>
    public IReadOnlyList<OperatorOverload> Operators
    {
        get
        {
            if (Kind == DeclarationKind.Class)
            {
                return operators;
            }
            return null;
        }
    }
}
