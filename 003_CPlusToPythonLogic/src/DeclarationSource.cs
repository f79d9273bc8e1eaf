using System.Collections.Generic;

// Where a declaration was found.
internal enum DeclarationSource
{
    UserCode,
    LibraryCode
}

// How a registered class member is used: a plain field, or the backing field of a property.
internal enum ClassMemberKind
{
    Field,
    /// <summary>
    /// The field is reached through a property rather than directly.
    /// </summary>
    Backing
}
