internal interface ITypeReference
{
    string TypeName { get; }
    int TypeParameterCount { get; }
    string Name => TypeName;
    int GenericParameterCount => TypeParameterCount;
}

