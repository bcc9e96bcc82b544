using System.Collections.Generic;
using System.Collections.Concurrent;

internal sealed partial class ArgumentCaptureType : ITypeReference
{
    public int TypeParameterCount {get;}
    public string TypeName {get;}
    public List<ArgumentRule> Rules {get;} = new List<ArgumentRule>();
    public ArgumentCaptureType(string name, int number)
    {
        TypeName = name; TypeParameterCount = number;
    }
    public void AddRule(ArgumentRule item)
    {
        Rules.Add(item);
    }
}
