using System.Collections.Concurrent;

internal sealed partial class _g905 : _g1759
{
    public string _g308 {get;}
    public int ElvaLin_g231 {get;}
    public _g905(string name, int number)
    {
        _g308 = name; ElvaLin_g231 = number;
    }
}
