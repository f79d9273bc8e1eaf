// The kind of a type scope that the context trackers push.
internal enum _g185
{
    None,
    Class,
    Struct,
    Union,
    Enum,
    Interface,
    Namespace
}
