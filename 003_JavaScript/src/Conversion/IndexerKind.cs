// How an indexed member access is typed: array element, generic collection element or a type's indexer.
internal enum IndexerKind
{
    None,
    ArrayObjectType,
    GenericCollectionType,
    NonGenericTypeWithIndexer
}
