using System.Collections.Generic;

// The Python method names of overloaded C++ operators (the names that the OperatorOverloading sample's Python gives them).
internal static partial class Common
{
    internal static readonly Dictionary<string, string> OperatorMethodNames = new()
    {
        ["+"] = "add", ["-"] = "subtract", ["*"] = "multiply", ["/"] = "divide", ["%"] = "modulus", ["^"] = "exclusive_or",
        ["&"] = "bitwise_and", ["|"] = "bitwise_or", ["<<"] = "left_shift", [">>"] = "right_shift", ["=="] = "equals_to",
        ["!="] = "not_equals_to", [">"] = "greater_than", ["<"] = "less_than", [">="] = "greater_than_or_equal_to",
        ["<="] = "less_than_or_equal_to", ["++"] = "increment", ["--"] = "decrement", ["~"] = "ones_complement", ["!"] = "not",
        ["&&"] = "logical_and", ["||"] = "logical_or",
    };

    // the operators that the classes of the file overload: "Class symbol" -> the Python method
    internal static readonly Dictionary<string, string> OverloadedOperators = new();

    // 'operator+' gives 'add' (through ResolveOperatorMethodName when the class has an 'add' of its own); "" for the others
    internal static string GetOperatorMethodName(string methodName, string className)
    {
        string symbol = methodName.Substring(Keywords.Operator.Length).Trim();
        if (!OperatorMethodNames.TryGetValue(symbol, out string name))
            return "";
        return OverloadedOperators[className + " " + symbol] = ResolveOperatorMethodName(name, className ?? "");
    }
}
