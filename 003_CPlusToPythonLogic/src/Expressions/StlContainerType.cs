// The standard library containers that have a collection of the target language.
internal enum StlContainerType
{
    None,
    STLVector,
    STLMap,
    STLUnorderedMap,
    STLLinkedList,
    STLStack,
    STLQueue,
    STLDeque,
    STLSet,
    STLUnorderedSet
}
