internal sealed partial class CSharpToVbConverter
{
    public const string ConditionalColonPlaceholder = "DorbevoTempConditionalFlag_";
    public const string UnderscorePlaceholder = "DorbevoTempUnderscore";
    private int caseCount;
    private int catchVariableCount;
    private bool importsPropertiesNamespace;
    private bool inRootNamespace;
    private InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo returnConverter;
    private bool keepGetItem;
    private bool inEnum;
    private bool declarationsStarted;
    public bool InSharedMember { get; private set; }
    public bool InInitializeComponent { get; private set; }
    // statements can be extracted out of an expression only where statements are allowed
    public bool InMethodBody { get; private set; }
    public bool InGlobalNamespace { get; private set; }

    public void SetInMethodBody(bool _p0)
    {
        InMethodBody = _p0;
    }

    public void InitializeKeepGetItem()
    {
        keepGetItem = SymbolTable.Instance.HasDefaultIndexer;
    }

    /// <summary>
    /// Each read builds a new converter with MemberwiseClone, so value fields are copied and
    /// reference fields are shared. The listed dictionaries and lists are then replaced with copies
    /// so that changes on the clone don't reach the original. Reference fields not listed, such as
    /// returnConverter, stay shared.
    /// </summary>
    public CSharpToVbConverter Clone
    {
        get
        {
            CSharpToVbConverter e = (CSharpToVbConverter) MemberwiseClone();
            e.InterfaceAliases = CopyHelper.Clone<string, string>(InterfaceAliases);
            e.UsingAliases = CopyHelper.Clone<string, string>(UsingAliases);
            // Each block header is cloned as well, not just the list, so the clone can change open
            // blocks independently.
            e.OpenBlocks = CopyHelper.Clone<InstantVBLogic.BlockHeader>(OpenBlocks, (InstantVBLogic.BlockHeader c) => {return c.Clone;});
            e.TypeParameterConstraints = CopyHelper.Clone<string, string>(TypeParameterConstraints);
            e.importedNamespaces = CopyHelper.Clone<string>(importedNamespaces, null);
            e.pendingLines = CopyHelper.Clone<string>(pendingLines, null);
            return e;
        }
    }

    /// <summary>
    /// The set being cleared is static and shared by all converter instances, so it keeps entries
    /// across runs until this is called.
    /// </summary>
    public static void ResetForConversionRun()
    {
        typesWithInterfaceImplementations.Clear();
    }
}
