using System.Collections.Concurrent;

internal sealed partial class SimpleTypeReference : ITypeReference
{
    public string TypeName {get;}
    public int TypeParameterCount {get;}
    public SimpleTypeReference(string name, int number)
    {
        TypeName = name; TypeParameterCount = number;
    }
}
