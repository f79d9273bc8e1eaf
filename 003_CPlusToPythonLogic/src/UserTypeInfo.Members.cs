/*
 * Keeps the members added to a user type in the order they were added and hands out that same list
 * read-only. Each entry is an immutable record of a name, a static flag, an origin and a public
 * flag.
 */
using System.Collections.Generic;

// The members (fields, enum members) registered for a user type.
internal abstract partial class UserTypeInfo
{
    private readonly List<MemberDescriptor> members = new();

    public IReadOnlyList<MemberDescriptor> Members => members;

    /// <summary>
    /// The name is not checked against existing entries, so adding the same name twice gives two
    /// entries.
    /// </summary>
    public void AddMember(string name, bool isStatic, DeclarationSource origin, bool isPublic) => members.Add(new MemberDescriptor(name, isStatic, origin, isPublic));
}

internal sealed class MemberDescriptor
{
    public string Name { get; }
    public bool IsStatic { get; }
    public DeclarationSource Origin { get; }
    public bool IsPublic { get; }

    public MemberDescriptor(string name, bool isStatic, DeclarationSource origin, bool isPublic)
    {
        Name = name;
        IsStatic = isStatic;
        Origin = origin;
        IsPublic = isPublic;
    }
}
