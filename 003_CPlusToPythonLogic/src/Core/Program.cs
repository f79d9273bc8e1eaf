// The library's view of the program being converted: the user types, static members and free functions it declares.
internal static class Program
{
    internal sealed class TypeTable
    {
        public readonly HashSet<string> TypeNames = new(StringComparer.Ordinal);
        public readonly HashSet<string> StaticMembers = new(StringComparer.Ordinal); // "Type.Member"
        public readonly HashSet<string> UserFunctions = new(StringComparer.Ordinal);

        public bool IsTypeName(string name) => TypeNames.Contains(name);
        public bool IsStaticMember(string qualifiedName) => StaticMembers.Contains(qualifiedName);
        public bool IsUserFunction(string name) => UserFunctions.Contains(name);

        public void Clear()
        {
            TypeNames.Clear();
            StaticMembers.Clear();
            UserFunctions.Clear();
        }
    }

    public static readonly TypeTable Types = new();
}
