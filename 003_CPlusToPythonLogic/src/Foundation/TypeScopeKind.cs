// The kind of a type scope that the context trackers push.
internal enum TypeScopeKind
{
    None,
    Class,
    Struct,
    Union,
    Enum,
    Interface,
    Namespace
}
