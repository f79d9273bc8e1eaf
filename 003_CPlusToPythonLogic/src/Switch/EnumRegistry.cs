// The enum types of the code being converted (held by the registry DeclarationRegistry).
internal sealed class EnumRegistry
{
    public static EnumRegistry Instance { get; } = new();

    /// <summary>
    /// Reads whichever DeclarationRegistry is current at the time of the call.
    /// </summary>
    public bool IsEnum(string typeName) => DeclarationRegistry.CurrentInstance.IsRegisteredEnum(typeName);
}
