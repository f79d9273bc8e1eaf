// The enum types of the code being converted (held by the registry _g2520).
internal sealed class EnumRegistry
{
    public static EnumRegistry Instance { get; } = new();

    public bool IsEnum(string typeName) => _g2520.CurrentInstance._g1755(typeName);
}
