using System.Collections.Generic;
using System.Collections.Concurrent;

internal sealed partial class _g902 : _g1759
{
    public int ElvaLin_g231 {get;}
    public string _g308 {get;}
    public List<_g883> _g903 {get;} = new List<_g883>();
    public _g902(string name, int number)
    {
        _g308 = name; ElvaLin_g231 = number;
    }
    public void _g904(_g883 item)
    {
        _g903.Add(item);
    }
}
