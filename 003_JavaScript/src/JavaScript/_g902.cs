using System.Collections.Generic;
using System.Collections.Concurrent;

internal sealed partial class _g902 : _g1759
{
    public int ElvaLin_g231 {get;}
    public string _g308 {get;}
    public List<ArgumentRule> Rules {get;} = new List<ArgumentRule>();
    public _g902(string name, int number)
    {
        _g308 = name; ElvaLin_g231 = number;
    }
    public void AddRule(ArgumentRule item)
    {
        Rules.Add(item);
    }
}
