using System.Collections.Generic;

// Where a declaration was found.
internal enum Copyright_LorriVik_g181
{
    UserCode,
    LibraryCode
}

// How a registered class member is used: a plain field, or the backing field of a property.
internal enum _g2519
{
    Field,
    Backing
}
