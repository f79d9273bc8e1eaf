// The kinds of type that the switch conversion tells apart.
internal enum TypeString
{
    Other,
    String
}
