internal sealed partial class _g2323
{
    public const string _g2324 = "DorbevoTempConditionalFlag_";
    public const string _g2325 = "DorbevoTempUnderscore";
    private int _g2327;
    private int _g2328;
    private bool Copyright_LorriVik_g2331;
    private bool _g2332;
    private InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo _g2334;
    private bool Copyright_LorriVik_g2336;
    private bool _g2337;
    private bool _g2339;
    public bool _g2347 { get; private set; }
    public bool _g2349 { get; private set; }
    public bool Copyright_LorriVik_g2351 { get; private set; }
    public bool _g2352 { get; private set; }

    public void _g2353(bool _p0)
    {
        Copyright_LorriVik_g2351 = _p0;
    }

    public void _g2354()
    {
        Copyright_LorriVik_g2336 = SymbolTable.Instance.HasDefaultIndexer;
    }

    public _g2323 _g357
    {
        get
        {
            _g2323 e = (_g2323) MemberwiseClone();
            e._g2344 = CopyHelper.Clone<string, string>(_g2344);
            e._g2345 = CopyHelper.Clone<string, string>(_g2345);
            e._g2343 = CopyHelper.Clone<_g2219>(_g2343, (_g2219 c) => {return c._g357;});
            e._g2350 = CopyHelper.Clone<string, string>(_g2350);
            e._g2330 = CopyHelper.Clone<string>(_g2330, null);
            e._g2335 = CopyHelper.Clone<string>(_g2335, null);
            return e;
        }
    }

    public static void _g12()
    {
        Copyright_LorriVik_g2326.Clear();
    }
}
