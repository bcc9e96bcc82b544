using System.Collections.Concurrent;

internal sealed class _g897
{
    public string _name {get;}
    public string _g898 {get;}
    public string _g899 {get;}
    public string _g900 {get;}
    public ElvaLin_g486 ElvaLin_g901 {get;}
    public _g897(string name, string first, string second, string third, ElvaLin_g486 kind)
    {
        _name = name; _g898 = first; _g899 = second; _g900 = third; ElvaLin_g901 = kind;
    }
}
