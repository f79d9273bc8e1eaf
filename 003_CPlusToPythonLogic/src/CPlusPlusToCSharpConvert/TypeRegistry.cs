/*
 * Holds the type knowledge of the conversion. It keeps user types registered by name, possibly
 * several variants per name with different template signatures. It also tracks the class currently
 * being converted and a C++-to-Python type name table. Lookups go through the shared
 * TypeRegistry.Current. GetTypeInfo compares signatures in the form SignatureHelper builds. The
 * operator and macro queries succeed when any registered variant of the name has the member or
 * macro.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CPlusPlusToCSharpConvert
{
    // A base class or member named in a class declaration: 'Base<int>' has name "Base<int>", base name "Base" and specialization "<int>".
    internal sealed class AlreadyDefinedIdentifer
    {
        /// <summary>
        /// All four are set once in the constructor; accessorName is stored as given.
        /// </summary>
        public readonly string name, baseName, specialization, accessorName;

        public AlreadyDefinedIdentifer(string name, string accessorName)
        {
            this.name = name;
            // Only the first '<' splits, so "A<B<C>>" gives base name "A" and specialization
            // "<B<C>>". Without '<' the specialization is empty.
            int angle = name.IndexOf('<');
            baseName = angle > -1 ? name.Substring(0, angle) : name;
            specialization = angle > -1 ? name.Substring(angle) : "";
            this.accessorName = accessorName;
        }
    }

    // A user type: its base classes and the member functions (with their parameter counts) and macros that apply to it.
    internal sealed class TypeInfo
    {
        public string Name { get; }
        public string Signature { get; }
        public IReadOnlyList<AlreadyDefinedIdentifer> BaseClasses { get; }
        /// <summary>
        /// Member name mapped to its parameter count; only one count can be held per name.
        /// </summary>
        public Dictionary<string, int> Members { get; } = new Dictionary<string, int>();
        public HashSet<string> Macros { get; } = new HashSet<string>();

        public TypeInfo(string name, string signature, IReadOnlyList<AlreadyDefinedIdentifer> baseClasses)
        {
            Name = name;
            Signature = signature;
            BaseClasses = baseClasses;
        }
    }

    internal static class SignatureHelper
    {
        // the template arguments of a type, without spaces: "<int,char*>"
        public static string ComputeSignature(string typeName)
        {
            int angle = typeName.IndexOf('<');
            // All whitespace from the first '<' on is removed: "vector< int >" gives "<int>", and
            // a name with no '<' gives an empty signature.
            return angle < 0 ? "" : Regex.Replace(typeName.Substring(angle), @"\s+", "");
        }
    }

    internal sealed class TypeRegistry
    {
        /// <summary>
        /// Each name maps to its variants in registration order. Add never removes, so entries with
        /// the same signature sit side by side.
        /// </summary>
        private readonly Dictionary<string, List<TypeInfo>> types = new Dictionary<string, List<TypeInfo>>();

        /// <summary>
        /// A static, settable instance shared by every caller until it is replaced.
        /// </summary>
        public static TypeRegistry Current { get; set; } = new TypeRegistry();

        public void Add(TypeInfo type)
        {
            if (!types.TryGetValue(type.Name, out var list))
                types[type.Name] = list = new List<TypeInfo>();
            list.Add(type);
        }

        public bool IsKnownType(string name) => types.ContainsKey(name);

        public TypeInfo GetTypeInfo(string name, string signature) =>
            types.TryGetValue(name, out var list) ? list.Find(t => t.Signature == signature) ?? (signature.Length == 0 ? list[0] : null) : null;

        /// <summary>
        /// The count must be equal: a member stored with 2 parameters does not match a query for 1.
        /// </summary>
        public bool IsCppOperatorApplicableToType(string member, int parameterCount, string typeName) =>
            types.TryGetValue(typeName, out var list) && list.Exists(t => t.Members.TryGetValue(member, out int count) && count == parameterCount);

        /// <summary>
        /// Ignores parameter counts; any variant holding the member name is enough.
        /// </summary>
        public bool IsCppOperatorApplicableToType(string member, string typeName) =>
            types.TryGetValue(typeName, out var list) && list.Exists(t => t.Members.ContainsKey(member));

        public bool IsCppMacroApplicableToType(string macro, string typeName) =>
            types.TryGetValue(typeName, out var list) && list.Exists(t => t.Macros.Contains(macro));

        // 'ns::Known' -> 'Known' for the registered types
        public void CorrectTypeNames(ref string text, bool isDeclaration)
        {
            // Every registered name is tried in turn. One or more leading 'word::' qualifiers are
            // dropped, so "a::b::Known" becomes "Known". The name is escaped, so any regex
            // characters in a key match literally.
            foreach (string name in types.Keys)
                text = Regex.Replace(text, @"\b(?:\w+::)+" + Regex.Escape(name) + @"\b", name);
        }
    }

    // The class whose members are being converted.
    internal sealed class ClassBeingConverted
    {
        public string Name { get; }
        public List<AlreadyDefinedIdentifer> DerivedCPlusBaseClassNames { get; }
        public int NumNonReplacementFunctionBodiesOpened { get; set; }

        /// <summary>
        /// Starts as a placeholder with an empty name and null base classes, so
        /// DerivedCPlusBaseClassNames can be null.
        /// </summary>
        public static ClassBeingConverted Current { get; set; } = new ClassBeingConverted("", null);

        public ClassBeingConverted(string name, List<AlreadyDefinedIdentifer> baseClasses)
        {
            Name = name;
            DerivedCPlusBaseClassNames = baseClasses;
        }

        // 'ns::Stack<T>' -> 'ns.Stack'
        public string GetCsharpifiedName()
        {
            int angle = Name.IndexOf('<');
            // A name without '<' only has its '::' separators changed.
            return (angle > -1 ? Name.Substring(0, angle) : Name).Replace("::", ".");
        }
    }

    // C++ type names in declarations become the target language's
    internal static class TypeNameConverter
    {
        /// <summary>
        /// Order matters: "long long" comes before "long", so it becomes "int" rather than "int
        /// int".
        /// </summary>
        private static readonly (string CPlusType, string PythonType)[] Types =
        {
            ("std::string", "str"), ("std::wstring", "str"), ("unsigned int", "int"), ("long long", "int"), ("short", "int"), ("long", "int"), ("double", "float")
        };

        public static void Convert(ref string text)
        {
            // For any target other than Python the text is left unchanged.
            if (!TargetLanguage.IsPython)
                return;
            foreach (var (cplusType, pythonType) in Types)
                text = CodeAnalysisHelper.ReplaceIdentifier(text, cplusType, pythonType, true, true);
        }
    }
}
