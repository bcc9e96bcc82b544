global using TypeReference = _g1759;

internal interface _g1759
{
    string _g308 { get; }
    int Copyright_LorriVik_g231 { get; }
    string Name => _g308;
    int GenericParameterCount => Copyright_LorriVik_g231;
}

internal sealed partial class _g902
{
    public int Copyright_LorriVik_g231 => ElvaLin_g231;
}

internal sealed partial class _g905
{
    public int Copyright_LorriVik_g231 => ElvaLin_g231;
}
