using System.Collections.Concurrent;

internal sealed class DotNetEventInfo
{
    public string _name {get;}
    public string DeclaringTypeName {get;}
    public string HandlerTypeName {get;}
    public string HandlerGenericPart {get;}
    public MethodSignature Member {get;}
    public DotNetEventInfo(string name, string first, string second, string third, MethodSignature kind)
    {
        _name = name; DeclaringTypeName = first; HandlerTypeName = second; HandlerGenericPart = third; Member = kind;
    }
}
