using System.Collections.Generic;
using System.Collections.Concurrent;

internal sealed class _g883
{
    private readonly string _name;
    private readonly bool _flag;
    private readonly int _argumentIndex;
    private readonly bool _secondFlag;
    private readonly int _code;
    public int _g493 {get;}
    public string ElvaLin_g886 {get;}
    public _g883(string name, int code, int number, string defaultValue, int argumentIndex, bool flag, bool secondFlag)
    {
        _name = name; _code = code; _g493 = number; ElvaLin_g886 = defaultValue; _argumentIndex = argumentIndex; _flag = flag; _secondFlag = secondFlag;
    }
    public void _g888(string arguments)
    {
        string value = ElvaLin_g886;
        if (_argumentIndex > -1 && arguments.Length > 0)
        {
            IReadOnlyList<string> parts = GenericsHelper.SplitCommaList(arguments);
            if (parts.Count > _argumentIndex)
                value = parts[_argumentIndex];
        }
        _g2669.ElvaLin_g2136._g1408(_code, _g493, _name, value, _flag);
    }
    public bool _g890(int code)
    {
        return _code == code;
    }
    public bool ElvaLin_g891(string name)
    {
        return _name == name;
    }
    public void _g892(ref string line, string text, ref int start, ref int end)
    {
    }
}
