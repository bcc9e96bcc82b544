using System.Collections.Generic;
using System.Collections.Concurrent;

internal sealed class ArgumentRule
{
    private readonly string _name;
    private readonly bool _flag;
    private readonly int _argumentIndex;
    private readonly bool _secondFlag;
    private readonly int _code;
    public int MinArgumentCount {get;}
    public string DefaultValue {get;}
    public ArgumentRule(string name, int code, int number, string defaultValue, int argumentIndex, bool flag, bool secondFlag)
    {
        _name = name; _code = code; MinArgumentCount = number; DefaultValue = defaultValue; _argumentIndex = argumentIndex; _flag = flag; _secondFlag = secondFlag;
    }
    public void RecordArgumentValue(string arguments)
    {
        string value = DefaultValue;
        if (_argumentIndex > -1 && arguments.Length > 0)
        {
            IReadOnlyList<string> parts = GenericsHelper.SplitCommaList(arguments);
            if (parts.Count > _argumentIndex)
                value = parts[_argumentIndex];
        }
        SymbolTable.Instance.SetParameterDefault(_code, MinArgumentCount, _name, value, _flag);
    }
    public bool HasCode(int code)
    {
        return _code == code;
    }
    public bool HasName(string name)
    {
        return _name == name;
    }
    public void Apply(ref string line, string text, ref int start, ref int end)
    {
    }
}
