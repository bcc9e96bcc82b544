/*
 * Describes the declared type of one member in C# source being rewritten as VB, and uses that
 * description to rewrite the expression text around each use of the member. The constructor
 * classifies the type once as primitive, string, char, unsigned, nullable, enum, delegate,
 * interface, reference or enumerable. It also looks up the type's static member names and
 * indexers, and builds nested instances for an array's element type, a generic collection's first
 * type argument and an indexer's return type. ConvertMemberExpression then walks a use such as
 * x[i][j], stepping through those nested instances one bracket group at a time and applying the
 * rewrites each level calls for. The rewrites share one expression string through ref parameters,
 * together with startIndex and endIndex, which mark the member's text for the steps that follow.
 */
#pragma warning disable 0219

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Instances are built per member type. The classifying flags are readonly and fixed in the
/// constructor, while the collection, indexer and enumerable fields, HasIndexer and TypeName are
/// filled in by helper methods the constructor calls.
/// </summary>
internal sealed class MemberTypeInfo
{
    /// <summary>
    /// A null memberType leaves the expression and the indices unchanged; otherwise all the work is
    /// done by ConvertMemberExpression.
    /// </summary>
    public static void ApplyTo(MemberTypeInfo memberType, ref string expression, ref int startIndex, ref int endIndex, string scopeName) { if (memberType is not null) ConvertMemberExpression(memberType, ref expression, ref startIndex, ref endIndex, scopeName); }

    /// <summary>
    /// Tokens that replace a '+' or '+=' in the expression text. TempAmpersand marks concatenation
    /// with a string member. TempAddition and TempAdditionEquals mark a member of an addition-using
    /// type meeting a string operand.
    /// </summary>
    public const string TempAmpersand = "ConverterTempAmpersand";
    public const string TempAddition = "InstantVBTempAddition";
    public const string TempAdditionEquals = "InstantVBTempAdditionEquals";

    /// <summary>
    /// Built last in the constructor from the final TypeName, GenericArguments and ArraySuffix, so
    /// it reflects any renaming done during resolution. ConvertMemberExpression runs it at each
    /// indexing level.
    /// </summary>
    private readonly MemberNameAdjuster _memberNameAdjuster;
    private readonly bool _isReferenceType;
    /// <summary>
    /// True only for reference types whose resolved type reports an equality operator; when it is
    /// false, comparisons on the member are turned into reference comparisons.
    /// </summary>
    private readonly bool _hasEqualityOperator;
    /// <summary>
    /// This flag, _usesAdditionOperator and _requiresToStringForConcatenation come from
    /// TypeConversionRules by TypeName. They are computed only for non-primitive, non-enum,
    /// non-delegate, non-nullable, non-array types; an enum gets only
    /// _requiresToStringForConcatenation.
    /// </summary>
    private readonly bool _requiresEqualsComparison;
    private readonly bool _isInterface;
    private readonly bool _usesAdditionOperator;
    private readonly bool _requiresToStringForConcatenation;
    private readonly bool _isString;
    private readonly bool _isChar;
    private readonly bool _isNumeric;
    /// <summary>
    /// Both unsigned flags come with _isNumeric and decide which cast ConvertMemberExpression
    /// applies to an operand next to the member.
    /// </summary>
    private readonly bool _isUnsignedLong;
    private readonly bool _isUnsignedInt;
    private readonly bool _isNullable;
    /// <summary>
    /// Names of static members of the type. Stays null for enums, primitives, nullables, delegates,
    /// arrays and types found only in the source symbol table, which turns off the static-access
    /// prefix insertion.
    /// </summary>
    private readonly List<string> _staticMemberNames;
    /// <summary>
    /// Number of '(' in ArraySuffix, e.g. 1 for "()" and 2 for "()()". ApplyIndexer requires a
    /// bracket group to report the same count before it yields ElementType.
    /// </summary>
    private readonly int _arrayDimensionCount;
    /// <summary>
    /// Count of type arguments in GenericArguments, 0 when there are none. It is passed to the type
    /// lookups so that generic and non-generic types of the same name stay apart.
    /// </summary>
    private readonly int _genericParameterCount;
    /// <summary>
    /// Set by ResolveIndexerTypes when TypeName is a generic collection whose first type argument
    /// can become _collectionElementType; HasIndexer is then also forced true.
    /// </summary>
    private bool _isGenericCollection;
    private MemberTypeInfo _collectionElementType;
    /// <summary>
    /// Type of the value returned by the first indexer of a non-generic type. It is null when there
    /// is no indexer, or when it was skipped to stop self-referential recursion.
    /// </summary>
    private MemberTypeInfo _indexerReturnType;
    /// <summary>
    /// Set once any name, alias or base type checked counts as enumerable; CheckEnumerable returns
    /// at once afterwards.
    /// </summary>
    private bool _isEnumerable;
    /// <summary>
    /// Static, so it is shared by every instance and every nested construction: while it is true,
    /// no MemberTypeInfo built in the meantime resolves its own indexer return type.
    /// ResolveIndexerTypes sets it when an indexer returns the declaring type and clears it in a
    /// finally block, so the chain stops after one nested level.
    /// </summary>
    private static bool _resolvingIndexerType;

    public bool IsDelegate { get; }

    public bool IsEnum { get; }

    public IReadOnlyList<IndexerInfo> Indexers { get; }

    public GenericParameterInfo GenericMap { get; }

    /// <summary>
    /// Set only when ArraySuffix is non-empty. It has the same TypeName and GenericArguments with
    /// no suffix at all, so "()()" drops both dimensions in one step.
    /// </summary>
    public MemberTypeInfo ElementType { get; }

    /// <summary>
    /// True when the lookups found indexers, or when the type is a generic collection with a usable
    /// first type argument.
    /// </summary>
    public bool HasIndexer { get; private set; }

    public string ArraySuffix { get; } = "";

    /// <summary>
    /// Starts as the constructor's name argument; ResolveDeclaredType may swap it for a source
    /// class's full name or for a replacement type.
    /// </summary>
    public string TypeName { get; private set; } = "";

    public string GenericArguments { get; private set; } = "";

    /// <summary>
    /// Order matters here. Type-argument and array counts are taken first because the lookups need
    /// them. ResolveDeclaredType may then rename the type, classification runs only for non-array
    /// types, and the name adjuster and ElementType are built last from the final names.
    /// </summary>
    public MemberTypeInfo(string name, string genericArguments, string arraySuffix, GenericParameterInfo options, bool nameIsTypeName)
    {
        TypeName = name;
        GenericMap = options;

        if (genericArguments.Length > 0)
        {
            GenericArguments = genericArguments;

            string temp = GenericArguments;
            // Properties cannot be passed by ref, so the text is converted through a local and
            // written back.
            Adjustments.ConvertTypeNames(ref temp);
            GenericArguments = temp;

            _genericParameterCount = GenericsHelper.CountTypeArguments(GenericArguments);
        }

        if (arraySuffix.Length > 0)
        {
            ArraySuffix = arraySuffix;

            _arrayDimensionCount = CodeText.CountChar(ArraySuffix, '(');
        }

        // classType is a type from the source symbol table and nameType a looked-up .NET type.
        // typeName holds a resolved .NET name and namespaceName an alias-resolved name; each stays
        // empty when not found. A non-null classType means both strings are empty.
        ResolveDeclaredType(nameIsTypeName, out var classType, out var nameType, out var typeName, out var namespaceName);

        // The source class's base type is kept for the enumerable search through base classes
        // further down.
        ITypeReference definedInUnconvertedFileType;
        if (classType is not null)
            definedInUnconvertedFileType = classType.BaseType;
        else
            definedInUnconvertedFileType = null;

        // Arrays skip classification entirely: every flag stays false, and only the member-name
        // adjuster and ElementType are set for them.
        if (ArraySuffix.Length == 0)
        {
            // Source classes and generic types never count as primitive; otherwise the resolved
            // .NET name is tried before the raw TypeName.
            PrimitiveType type;
            if (classType is not null)
                type = PrimitiveType.None;
            else if (ArraySuffix.Length > 0 || GenericArguments.Length > 0)
                type = PrimitiveType.None;
            else if (typeName.Length > 0)
                type = TypeAnalysis.GetPrimitiveType(typeName);
            else
                type = TypeAnalysis.GetPrimitiveType(TypeName);

            // Only char, string, uint and ulong get their own flag; other primitives set only
            // _isNumeric, where TypeAnalysis counts them as numeric.
            if (type != PrimitiveType.None)
            {
                _isNumeric = TypeAnalysis.IsNumeric(type);
                switch (type)
                {
                    case PrimitiveType.Char:
                        _isChar = true;
                        break;
                    case PrimitiveType.String:
                        _isString = true;
                        break;
                    case PrimitiveType.UnsignedInt:
                        _isUnsignedInt = true;
                        break;
                    case PrimitiveType.UnsignedLong:
                        _isUnsignedLong = true;
                        break;
                }
            }

            // Nullable is recognised only by the exact resolved name System.Nullable, so an
            // unresolved or alias-resolved name never sets it.
            if (!_isNumeric && !_isChar && !_isString && typeName.Length > 0 && typeName == "System.Nullable")
                _isNullable = true;

            // The first matching rule decides whether this is a reference type. Object is one; any
            // other primitive (string included) and Nullable are not. Next come the kind of the
            // .NET type, then the kind of the source class, and last the interface and delegate
            // lookups by raw name. A struct only raises typeIsDotNetStructType, which later forces
            // ToString on concatenation.
            bool typeIsDotNetStructType = false;
            if (type == PrimitiveType.Object)
            {
                _isReferenceType = true;
            }
            else if (type != PrimitiveType.None)
            {
                _isReferenceType = false;
            }
            else if (_isNullable)
            {
                _isReferenceType = false;
            }
            else if (nameType is not null)
            {
                switch (nameType.Kind)
                {
                    case TypeKind.ClassType:
                        _isReferenceType = true;
                        break;
                    case TypeKind.EnumType:
                        IsEnum = true;
                        break;
                    case TypeKind.DotNetStructType:
                        typeIsDotNetStructType = true;
                        break;
                    case TypeKind.InterfaceType:
                        _isInterface = true;
                        _isReferenceType = true;
                        break;
                    case TypeKind.DelegateType:
                        IsDelegate = true;
                        _isReferenceType = true;
                        break;
                }

                if (_isReferenceType)
                {
                    if (typeName.Length > 0)
                    {
                        // The operator lookup uses whichever of the resolved name or the alias
                        // name exists; with neither, _hasEqualityOperator stays false.
                        _hasEqualityOperator = InstantVBLogic.OperationSupport.Instance.HasEqualityOperator(typeName, _genericParameterCount);
                    }
                    else if (namespaceName.Length > 0)
                    {
                        _hasEqualityOperator = InstantVBLogic.OperationSupport.Instance.HasEqualityOperator(namespaceName, _genericParameterCount);
                    }
                }
            }
            else if (classType is not null)
            {
                switch (classType.Kind)
                {
                    case TypeKind.ClassType:
                        _isReferenceType = true;
                        break;
                    case TypeKind.EnumType:
                        IsEnum = true;
                        break;
                    case TypeKind.DotNetStructType:
                        typeIsDotNetStructType = true;
                        break;
                    case TypeKind.InterfaceType:
                        _isInterface = true;
                        _isReferenceType = true;
                        break;
                    case TypeKind.DelegateType:
                        IsDelegate = true;
                        _isReferenceType = true;
                        break;
                }

                if (_isReferenceType)
                {
                    _hasEqualityOperator = classType.HasEqualityOperator;
                }
            }
            else
            {
                // Nothing resolved the name, so only interface and delegate status can be found
                // here, and either one makes the member a reference type.
                if (DeclarationParser.IsInterface(TypeName, _genericParameterCount))
                    _isInterface = true;
                else if (PostConversionAction.IsDelegate(TypeName, _genericParameterCount))
                    IsDelegate = true;

                if (_isInterface || IsDelegate)
                    _isReferenceType = true;
            }

            // Enums only need ToString when concatenated. Delegates, nullables and primitives skip
            // the rest, so they get no operator rules, static names, indexers, enumerable check or
            // indexer types.
            if (IsEnum)
            {
                _requiresToStringForConcatenation = true;
            }
            else if (!(IsDelegate || _isNullable || type != PrimitiveType.None))
            {
                _usesAdditionOperator = TypeConversionRules.UsesAdditionOperator(TypeName);
                _requiresEqualsComparison = TypeConversionRules.RequiresEqualsComparison(TypeName);
                _requiresToStringForConcatenation = typeIsDotNetStructType || TypeConversionRules.RequiresToStringForConcatenation(TypeName);

                if (typeName.Length > 0)
                {
                    // Static member names come from the resolved name, else the alias, else the
                    // raw TypeName when nothing resolved at all; a source class gets none.
                    _staticMemberNames = InstantVBLogic.OperationSupport.Instance.GetStaticMemberNames(typeName, _genericParameterCount);
                }
                else if (namespaceName.Length > 0)
                {
                    _staticMemberNames = InstantVBLogic.OperationSupport.Instance.GetStaticMemberNamesByAlias(namespaceName, _genericParameterCount);
                }
                else if (classType is null)
                {
                    _staticMemberNames = InstantVBLogic.OperationSupport.Instance.GetStaticMemberNames(TypeName, _genericParameterCount);
                }

                // Indexers follow the same preference, except that a source class is looked up in
                // the symbol table by full name, and an unresolved name gets no indexers.
                if (typeName.Length > 0)
                {
                    Indexers = InstantVBLogic.OperationSupport.Instance.GetIndexers(typeName, _genericParameterCount);
                }
                else if (namespaceName.Length > 0)
                {
                    Indexers = InstantVBLogic.OperationSupport.Instance.GetIndexersByAlias(namespaceName, _genericParameterCount);
                }
                else if (classType is not null)
                {
                    Indexers = SymbolTable.Instance.GetIndexers(classType.FullName, _genericParameterCount);
                }

                HasIndexer = Indexers is not null && Indexers.Count > 0;

                // The first check uses the names already resolved. When the type is not a resolved
                // .NET name, its base types are searched as well.
                CheckEnumerable(TypeName, _genericParameterCount, true, classType is not null ? classType.FullName : "", typeName, namespaceName);

                if (typeName.Length == 0)
                    CheckBaseTypesForEnumerable(definedInUnconvertedFileType, TypeName, _genericParameterCount, classType is not null);

                // Runs after HasIndexer is known, because the non-generic branch reads Indexers[0]
                // and relies on the list being non-empty.
                ResolveIndexerTypes(nameIsTypeName);
            }
        }

        _memberNameAdjuster = new MemberNameAdjuster(TypeName, GenericArguments, ArraySuffix);

        if (ArraySuffix.Length > 0)
        {
            // Recursion ends here because the nested call gets an empty suffix.
            ElementType = new MemberTypeInfo(TypeName, GenericArguments, "", GenericMap, nameIsTypeName);
        }
    }

    /// <summary>
    /// Tries the name in a fixed order and stops at the first hit. With nameIsTypeName it does a
    /// direct type lookup; otherwise it tries the alias table, then the source symbol table, then
    /// an alias lookup of .NET types, then a direct .NET lookup. Without nameIsTypeName, TypeName
    /// is then rewritten to the source class's full name, or, when nothing matched, to a
    /// replacement type.
    /// </summary>
    private void ResolveDeclaredType(bool nameIsTypeName, out ClassScope classType, out DotNetTypeInfo nameType, out string typeName, out string namespaceName)
    {
        classType = null;
        nameType = null;
        typeName = "";
        namespaceName = "";

        string memberName = TypeName;
        // typeName is set even if FindType finds nothing, so later checks still treat the name as
        // resolved.
        if (nameIsTypeName)
        {
            typeName = memberName;
            nameType = InstantVBLogic.OperationSupport.Instance.FindType(typeName, _genericParameterCount);
        }
        else
        {
            string possibleTypeName = TypeAnalysis.GetAliasedTypeName(memberName);
            if (possibleTypeName.Length > 0)
            {
                typeName = possibleTypeName;
                nameType = InstantVBLogic.OperationSupport.Instance.FindType(typeName, _genericParameterCount);
            }
            else if (!SymbolTable.Instance.TryGetType(memberName, _genericParameterCount, out classType))
            {
                nameType = InstantVBLogic.OperationSupport.Instance.FindTypeByAlias(memberName, _genericParameterCount);
                if (nameType is not null)
                {
                    // namespaceName receives the alias target's type name here; later lookups pass
                    // it to the ByAlias variants.
                    namespaceName = nameType.TypeName;
                }
                else
                {
                    nameType = InstantVBLogic.OperationSupport.Instance.FindType(memberName, _genericParameterCount);
                    if (nameType is not null)
                    {
                        typeName = nameType.TypeName;
                    }
                }
            }
        }

        if (!nameIsTypeName)
        {
            if (classType is not null)
            {
                TypeName = classType.FullName;
            }
            else if (typeName.Length == 0 && namespaceName.Length == 0)
            {
                TryResolveReplacementType();
            }
        }
    }

    /// <summary>
    /// Looks up a replacement for TypeName and splits it into name, type-argument text and array
    /// suffix; the suffix is dropped. The replacement is rejected when its first type argument
    /// equals the current TypeName, so a type is never replaced by a generic wrapper of itself.
    /// GenericArguments keeps its old value when the replacement has no type arguments. Returns
    /// whether TypeName changed.
    /// </summary>
    private bool TryResolveReplacementType()
    {
        string memberName = PropertyTypeMap.Instance.GetReplacementType(TypeName);
        if (memberName.Length > 0)
        {
            CodeParser.SplitTypeName(memberName, out string throwawayString, out string typeName, out _);
            if (typeName.Length <= 0 || TypeName != GenericsHelper.GetFirstGenericArgument(typeName))
            {
                TypeName = TypeConversionRules.ToUnconvertedTypeName(throwawayString);

                if (typeName.Length > 0)
                {
                    GenericArguments = GenericsHelper.ConvertGenericArguments(typeName);
                }

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Feeds CheckEnumerable every base type it can reach. baseType is checked first. If it is
    /// outside System and found in the symbol table, all its collected base types are checked and
    /// its own base is walked recursively; otherwise its .NET base types are checked. For a source
    /// type, the base types recorded for typeName are then checked along with their .NET bases; for
    /// another type, typeName's .NET base types are checked unless it is under System.
    /// </summary>
    private void CheckBaseTypesForEnumerable(ITypeReference baseType, string typeName, int genericParameterCount, bool isSourceType)
    {
        if (baseType is not null)
        {
            string definedInUnconvertedType = TypeConversionRules.ToUnconvertedTypeName(baseType.Name);
            CheckEnumerable(definedInUnconvertedType, baseType.GenericParameterCount);

            // Names starting with "System." are not walked further; only their own name has been
            // checked.
            if (!StringUtils.StartsWithOrdinal(definedInUnconvertedType, "System."))
            {
                if (SymbolTable.Instance.TryGetType(baseType.Name, baseType.GenericParameterCount, out var baseClass))
                {
                    var baseClassTypes = new HashSet<ITypeReference>();
                    SymbolTable.Instance.CollectBaseTypes(baseClass.FullName, baseClass.TypeParameterCount, baseClassTypes);
                    foreach (var baseClassType in baseClassTypes)
                    {
                        string definedInUnconvertedFileBaseClassType = TypeConversionRules.ToUnconvertedTypeName(baseClassType.Name);
                        CheckEnumerable(definedInUnconvertedFileBaseClassType, baseClassType.GenericParameterCount);
                    }

                    // While tests run, the walk stops after the first source base class's
                    // collected base types.
                    if (AppCore.IsRunningTests)
                        return;
                    
                    // Recurses with isSourceType set, so the base class's recorded base types are
                    // also checked by name.
                    CheckBaseTypesForEnumerable(baseClass.BaseType, baseClass.FullName, baseClass.TypeParameterCount, true);
                }
                else
                {
                    var baseClassTypes = InstantVBLogic.OperationSupport.Instance.GetBaseTypes(baseType.Name, baseType.GenericParameterCount);
                    if (baseClassTypes is not null)
                    {
                        foreach (var baseClassType in baseClassTypes)
                        {
                            string definedInUnconvertedFileBaseClassType = TypeConversionRules.ToUnconvertedTypeName(baseClassType.TypeName);
                            CheckEnumerable(definedInUnconvertedFileBaseClassType, baseClassType.GenericParameterCount);
                        }
                    }
                }
            }
        }

        if (isSourceType)
        {
            var baseTypeFullNames = new HashSet<ITypeReference>();
            SymbolTable.Instance.CollectBaseTypesByName(typeName, genericParameterCount, baseTypeFullNames);
            foreach (var baseTypeFullName in baseTypeFullNames)
            {
                string definedInUnconvertedFileBaseTypeFullName = TypeConversionRules.ToUnconvertedTypeName(baseTypeFullName.Name);
                CheckEnumerable(definedInUnconvertedFileBaseTypeFullName, baseTypeFullName.GenericParameterCount);

                if (!StringUtils.StartsWithOrdinal(definedInUnconvertedFileBaseTypeFullName, "System."))
                {
                    var baseClassTypes = InstantVBLogic.OperationSupport.Instance.GetBaseTypes(definedInUnconvertedFileBaseTypeFullName, baseTypeFullName.GenericParameterCount);
                    if (baseClassTypes is not null)
                    {
                        foreach (var baseClassType in baseClassTypes)
                        {
                            string definedInUnconvertedFileBaseClassType = TypeConversionRules.ToUnconvertedTypeName(baseClassType.TypeName);
                            CheckEnumerable(definedInUnconvertedFileBaseClassType, baseClassType.GenericParameterCount);
                        }
                    }
                }
            }
        }
        else
        {
            if (!StringUtils.StartsWithOrdinal(typeName, "System."))
            {
                var baseClassTypes = InstantVBLogic.OperationSupport.Instance.GetBaseTypes(typeName, genericParameterCount);
                if (baseClassTypes is not null)
                {
                    foreach (var baseClassType in baseClassTypes)
                    {
                        string definedInUnconvertedFileBaseClassType = TypeConversionRules.ToUnconvertedTypeName(baseClassType.TypeName);
                        CheckEnumerable(definedInUnconvertedFileBaseClassType, baseClassType.GenericParameterCount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// With useResolvedNames, the first non-empty name decides and returns, even when its answer is
    /// false: the source full name, then the .NET name, then the alias, then a bare IEnumerable
    /// name. Without it, the type counts as enumerable when any of the exact IEnumerable names, the
    /// .NET implementation lookup, the symbol-table interface check or the bare name matches.
    /// </summary>
    private void CheckEnumerable(string typeName, int genericParameterCount, bool useResolvedNames = false, string sourceTypeFullName = "", string dotNetTypeName = "", string dotNetAliasName = "")
    {
        if (_isEnumerable)
            return;
        
        if (useResolvedNames)
        {
            if (sourceTypeFullName.Length > 0)
            {
                _isEnumerable = SymbolTable.Instance.ImplementsInterface(sourceTypeFullName, genericParameterCount, "IEnumerable");
                return;
            }

            if (dotNetTypeName.Length > 0)
            {
                // "System.Collections.Generic.IEnumerable" with 1 argument or
                // "System.Collections.IEnumerable" with 0 arguments counts directly; other names
                // go to the lookup.
                _isEnumerable =
                    (genericParameterCount == 1 && dotNetTypeName == "System.Collections.Generic.IEnumerable") ||
                    (genericParameterCount == 0 && dotNetTypeName == "System.Collections.IEnumerable") || 
                    InstantVBLogic.OperationSupport.Instance.IsEnumerableType(dotNetTypeName);
                return;
            }

            if (dotNetAliasName.Length > 0)
            {
                _isEnumerable = InstantVBLogic.OperationSupport.Instance.IsEnumerableType(dotNetAliasName);
                return;
            }

            // A bare IEnumerable counts with 0 or 1 type arguments but not with 2 or more.
            if (genericParameterCount < 2 && typeName == "IEnumerable")
            {
                _isEnumerable = true;
                return;
            }
        }
        else if ((genericParameterCount == 1 && typeName == "System.Collections.Generic.IEnumerable") || 
            (genericParameterCount == 0 && typeName == "System.Collections.IEnumerable") ||
            (InstantVBLogic.OperationSupport.Instance.ImplementsEnumerable(typeName, genericParameterCount)) ||
            SymbolTable.Instance.ImplementsInterface(typeName, genericParameterCount, "IEnumerable") ||
            (genericParameterCount < 2 && typeName == "IEnumerable"))
        {
            _isEnumerable = true;
        }
    }

    /// <summary>
    /// Arrays, strings and any type with HasIndexer, generic collections included, can be indexed.
    /// </summary>
    public bool SupportsIndexing
    {
        get
        {
            return _isString || ArraySuffix.Length > 0 || HasIndexer;
        }
    }

    public bool CollectionElementIsEnum
    {
        get
        {
            return _collectionElementType is not null && _collectionElementType.IsEnum;
        }
    }

    /// <summary>
    /// Reports the type an index operation yields. It gives one level for x[i]; with nested, it
    /// gives two levels for x[i][j] when the first result has its own indexer type, and one level
    /// otherwise. arraySuffix is always empty. Returns false with empty strings when the type has
    /// no indexer return type, which includes generic collections.
    /// </summary>
    public bool TryGetIndexerReturnType(bool nested, out string typeName, out string genericArguments, out string arraySuffix)
    {
        if (_indexerReturnType is not null)
        {
            if (nested && _indexerReturnType._indexerReturnType is not null)
            {
                typeName = _indexerReturnType._indexerReturnType.TypeName;
                genericArguments = _indexerReturnType._indexerReturnType.GenericArguments;
                arraySuffix = "";
            }
            else
            {
                typeName = _indexerReturnType.TypeName;
                genericArguments = _indexerReturnType.GenericArguments;
                arraySuffix = "";
            }
            return true;
        }

        typeName = "";
        genericArguments = "";
        arraySuffix = "";
        return false;
    }

    /// <summary>
    /// Works out what indexing yields. A generic type counts only when CodeParser calls TypeName a
    /// generic collection, and its first type argument becomes _collectionElementType. A
    /// non-generic type with indexers gets _indexerReturnType from the first indexer's return type
    /// only. A generic type that is not a collection gets neither, even when it has indexers.
    /// </summary>
    private void ResolveIndexerTypes(bool nameIsTypeName)
    {
        if (GenericArguments.Length > 0)
        {
            _isGenericCollection = CodeParser.IsGenericCollectionType(TypeName);
            if (_isGenericCollection)
            {
                // Type arguments ending in .Enumerator, .KeyCollection or .ValueCollection stop
                // the type from counting as an indexable collection.
                if (StringUtils.EndsWithOrdinal(GenericArguments, ".Enumerator") ||
                    StringUtils.EndsWithOrdinal(GenericArguments, ".KeyCollection") ||
                    StringUtils.EndsWithOrdinal(GenericArguments, ".ValueCollection"))
                {
                    _isGenericCollection = false;
                    return;
                }

                string name = GenericsHelper.GetFirstGenericArgument(GenericArguments);

                if (name.Length == 0)
                {
                    _isGenericCollection = false;
                    return;
                }

                // A first argument starting with '(' is not used as an element type.
                if (name.StartsWith('('))
                {
                    _isGenericCollection = false;
                    return;
                }

                HasIndexer = true;

                // The argument is split into name, type-argument text and array suffix, matching
                // the constructor's parameters, and the element type gets an empty
                // GenericParameterInfo.
                CodeParser.SplitTypeName(name, out var memberName, out var typeName, out var namespaceName);
                _collectionElementType = new MemberTypeInfo(memberName, typeName, namespaceName, new GenericParameterInfo(), nameIsTypeName);
            }
        }
        else if (HasIndexer)
        {
            if (!_resolvingIndexerType)
            {
                if (Indexers is not null)
                {
                    CodeParser.SplitTypeName(Indexers[0].ReturnType, out var memberName, out var typeName, out var namespaceName);

                    string typeNameName = CodeParser.GetSimpleName(memberName);
                    // E.g. TypeName "Ns.Tree" with return type "Tree" sets the flag, so the nested
                    // instance for Tree skips this branch instead of recursing without end.
                    _resolvingIndexerType = TypeName == typeNameName ||
                        StringUtils.EndsWithOrdinal(TypeName, "." + typeNameName);
                    try
                    {
                        TypeNameNormalizer.Normalize(ref typeName, ref namespaceName);
                        string unconvertedType = TypeConversionRules.ToUnconvertedTypeName(memberName);

                        _indexerReturnType = new MemberTypeInfo(unconvertedType, typeName, namespaceName, new GenericParameterInfo(), nameIsTypeName);
                    }
                    finally
                    {
                        _resolvingIndexerType = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Consumes one bracket group right after endIndex (whitespace may come before '[') and returns
    /// the type it yields, appending the bracket text to memberText and moving endIndex past ']'.
    /// For example, with "arr[i].Length", memberText "arr" and endIndex 3, the array branch finds
    /// ']' at 5, sets endIndex to 6, makes memberText "arr[i]" and returns ElementType. Returns
    /// null, with indexerKind None, when no bracket follows or the brackets cannot be matched.
    /// </summary>
    private MemberTypeInfo ApplyIndexer(ref string expression, ref string memberText, ref int endIndex, out IndexerKind indexerKind)
    {
        indexerKind = IndexerKind.None;
        if (ArraySuffix.Length > 0)
        {
            if (endIndex < expression.Length && CodeText.NextNonWhitespaceChar(expression, endIndex) == '[')
            {
                int startIndex = expression.IndexOf('[', endIndex);
                char charAfterOpeningBracket = CodeText.NextNonWhitespaceChar(expression, startIndex + 1);

                // Brackets that open with ']', ',' or another '[' are not treated as an element
                // access.
                if (charAfterOpeningBracket != ']' && charAfterOpeningBracket != ',' && charAfterOpeningBracket != '[')
                {
                    int indexOfCloseBracket = Brackets.FindClosingArrayBracket(expression, startIndex, _arrayDimensionCount, out var genericCount);

                    if (indexOfCloseBracket > -1)
                    {
                        // endIndex moves past the brackets before the count check, so a group
                        // whose count differs from _arrayDimensionCount still advances endIndex
                        // even though null is returned.
                        endIndex = indexOfCloseBracket + 1;
                        if (genericCount == _arrayDimensionCount)
                        {
                            memberText += expression.Substring(startIndex, 1 + indexOfCloseBracket - startIndex);
                            if (ElementType is not null)
                            {
                                indexerKind = IndexerKind.ArrayObjectType;
                                return ElementType;
                            }

                            return null;
                        }
                    }
                }
            }
        }
        else if (_isGenericCollection)
        {
            // A collection whose element type could not be built yields nothing.
            if (_collectionElementType is null)
                return null;

            if (endIndex < expression.Length && CodeText.NextNonWhitespaceChar(expression, endIndex) == '[')
            {
                int startIndex = expression.IndexOf('[', endIndex);
                int indexOfCloseBracket = Brackets.FindClosingBracket(expression, startIndex);

                if (indexOfCloseBracket > -1)
                {
                    // Here the appended text starts at the old endIndex, so any whitespace before
                    // '[' is kept in memberText, unlike in the array branch.
                    memberText += expression.Substring(endIndex, 1 + indexOfCloseBracket - endIndex);
                    endIndex = indexOfCloseBracket + 1;
                    indexerKind = IndexerKind.GenericCollectionType;
                    return _collectionElementType;
                }
            }
        }
        else if (_indexerReturnType is not null)
        {
            if (endIndex < expression.Length && CodeText.NextNonWhitespaceChar(expression, endIndex) == '[')
            {
                int startIndex = expression.IndexOf('[', endIndex);

                // An empty "[]" after a type with an indexer is left alone.
                if (CodeText.NextNonWhitespaceChar(expression, startIndex + 1) != ']')
                {
                    int indexOfCloseBracket = Brackets.FindClosingBracket(expression, startIndex);

                    if (indexOfCloseBracket > -1)
                    {
                        memberText += expression.Substring(endIndex, 1 + indexOfCloseBracket - endIndex);
                        endIndex = indexOfCloseBracket + 1;
                        indexerKind = IndexerKind.NonGenericTypeWithIndexer;
                        return _indexerReturnType;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Applies the rewrites for one use of a member whose text spans startIndex to endIndex. The
    /// first pass handles the member itself, and each later pass follows one bracket group through
    /// ApplyIndexer and handles the indexed result; for "list[i] + s" the second pass sees
    /// "list[i]" with the element type. The loop ends when the current type cannot be indexed, when
    /// ApplyIndexer finds no bracket, after an array is handled, or once a null comparison has
    /// replaced the member.
    /// </summary>
    public static void ConvertMemberExpression(MemberTypeInfo memberType, ref string expression, ref int startIndex, ref int endIndex, string scopeName)
    {
        // A member wrapped in parentheses has its span widened by one character on each side, so
        // the rewrites treat "(x)" as the member; the finally block narrows it back even if a
        // rewrite throws.
        bool isWithinParentheses = CodeParser.IsWithinParentheses(expression, startIndex, endIndex);

        if (isWithinParentheses)
        {
            ++endIndex;
            --startIndex;
        }

        try
        {
            // memberName grows with each bracket group consumed, while startIndex marks the start
            // of the whole access.
            string memberName = expression.Substring(startIndex, endIndex - startIndex);

            bool firstGeneric = true;
            while (firstGeneric || memberType._isGenericCollection || memberType._indexerReturnType is not null || memberType.ArraySuffix.Length > 0)
            {
                if (firstGeneric)
                {
                    firstGeneric = false;
                }
                else
                {
                    memberType = memberType.ApplyIndexer(ref expression, ref memberName, ref endIndex, out var nameTypes);
                    if (memberType is null)
                        break;
                }

                // Char arithmetic is rewritten only for a char value, not for a char array.
                if (memberType._isChar && memberType.ArraySuffix.Length == 0)
                {
                    Adjustments.ConvertCharArithmetic(ref expression, memberName, ref startIndex, ref endIndex);
                }

                memberType._memberNameAdjuster.Adjust(ref expression, ref startIndex, ref endIndex);

                // An array is either indexed next, through continue, or, when no '[' follows, has
                // only reference comparison converted before the loop ends; none of the rewrites
                // below apply to arrays. At the end of the text, the continue leads to a null
                // ApplyIndexer result and a break.
                if (memberType.ArraySuffix.Length > 0)
                {
                    if (endIndex >= expression.Length || CodeText.NextNonWhitespaceChar(expression, endIndex) == '[')
                    {
                        continue;
                    }

                    Adjustments.ConvertReferenceComparison(ref expression, memberName, scopeName, ref startIndex, ref endIndex);

                    break;
                }

                // A collection or indexer type followed by '[' is not the final value, so the
                // rewrites below wait for the indexed result.
                if ((memberType._isGenericCollection || memberType._indexerReturnType is not null) && endIndex < expression.Length && CodeText.NextNonWhitespaceChar(expression, endIndex) == '[')
                {
                    continue;
                }

                if (memberType._isInterface)
                {
                    ConvertInterfaceObjectMethodCall(ref expression, memberName, ref startIndex, ref endIndex);
                }

                // Only one of these type-specific rewrites runs, chosen in this order.
                if (memberType._isString)
                {
                    ConvertStringMember(ref expression, memberName, ref startIndex, ref endIndex);
                }
                else if (memberType.IsDelegate)
                {
                    ConvertDelegateAssignment(ref expression, memberName, memberType.TypeName, memberType.GenericArguments, ref startIndex, ref endIndex);
                }
                else if (memberType._isNumeric)
                {
                    if (memberType._isUnsignedInt)
                    {
                        CastIntOperandToUInt(ref expression, memberName, ref startIndex, ref endIndex);
                    }
                    else if (memberType._isUnsignedLong)
                    {
                        CastOperandToULong(ref expression, memberName, ref startIndex, ref endIndex);
                    }
                }
                else if (memberType._isNullable)
                {
                    ConvertNullableComparison(ref expression, memberName, ref startIndex, ref endIndex);
                }
                else if (memberType._isEnumerable && endIndex < expression.Length)
                {
                    // A Count call with arguments gets .AsEnumerable() inserted before it, e.g.
                    // "items.Count(x => x > 0)" becomes "items.AsEnumerable().Count(x => x > 0)";
                    // a parameterless Count() is left as it is. The insertion is at endIndex, so
                    // the member's indices stay valid.
                    if (CodeText.StartsWithAtIndex(expression, endIndex, ".Count(", false, true))
                    {
                        int openingBracketIndex = expression.IndexOf('(', endIndex);
                        int closingBracketIndex = Brackets.FindClosingBracket(expression, openingBracketIndex);
                        if (closingBracketIndex > -1)
                        {
                            string betweenParentheses = Brackets.GetContents(expression, openingBracketIndex, closingBracketIndex);
                            if (betweenParentheses.Length > 0)
                            {
                                expression = expression.Insert(endIndex, ".AsEnumerable()");
                            }
                        }
                    }
                }

                // These three flags can combine, and each rewrite sees the text left by the one
                // before it.
                if (memberType._usesAdditionOperator)
                {
                    MarkAdditionWithString(ref expression, ref startIndex, ref endIndex);
                }

                if (memberType._requiresToStringForConcatenation)
                {
                    AppendToStringForConcatenation(ref expression, ref startIndex, ref endIndex);
                }

                if (memberType._requiresEqualsComparison)
                {
                    ConvertEqualityToEquals(ref expression, memberName, scopeName, ref startIndex, ref endIndex);
                }


                // Reference types without their own equality operator get reference comparison.
                // Value types other than string and Nullable have a comparison with Nothing
                // replaced by a constant, after which the member text is gone and the loop must
                // stop.
                if (memberType._isReferenceType)
                {
                    if (!memberType._hasEqualityOperator)
                    {
                        Adjustments.ConvertReferenceComparison(ref expression, memberName, scopeName, ref startIndex, ref endIndex);
                    }
                }
                else if (!memberType._isNullable && !memberType._isString)
                {
                    if (ReplaceValueTypeNullComparison(ref expression, ref startIndex, ref endIndex))
                        break;
                }

                // The static prefix is inserted only when a '.' directly follows the member, the
                // type has static member names, the member is not parenthesised, and non-blank
                // text comes before it. For "y = p.Max" with Max among the static names and no '('
                // after it, the prefix and a space go before "p", and both indices shift by the
                // prefix length plus one.
                if (endIndex < expression.Length && expression[endIndex] == '.' && memberType._staticMemberNames is not null && memberType._staticMemberNames.Count > 0 && 
                    !memberName.StartsWith('(') && startIndex > 0 && !string.IsNullOrWhiteSpace(expression.Substring(0, startIndex)))
                {
                    string subMemberName = IdentifierHelper.ParseIdentifierAt(expression, endIndex + 1);
                    if (subMemberName.Length > 0)
                    {
                        int indexAfterSubMemberName = (endIndex + 1) + subMemberName.Length;
                        bool isStaticContext = false;
                        // The sub-member counts as a static context unless it is called, that is,
                        // followed by '('; a sub-member that ends the text also counts.
                        if (indexAfterSubMemberName == expression.Length)
                            isStaticContext = true;
                        else if (CodeText.NextNonWhitespaceChar(expression, indexAfterSubMemberName) != '(')
                            isStaticContext = true;

                        // Skipped when the prefix already sits just before the member, so repeated
                        // passes do not stack it.
                        if (isStaticContext && memberType._staticMemberNames.Contains(subMemberName) && !CodeText.EndsWithAtIndex(expression, startIndex - 1, VBKeywords.StaticAccessPrefix, true, true))
                        {
                            expression = expression.Insert(startIndex, VBKeywords.StaticAccessPrefix + " ");
                            int offset = VBKeywords.StaticAccessPrefix.Length + 1;
                            startIndex += offset;
                            endIndex += offset;
                        }
                    }
                }
            }
        }
        finally
        {
            if (isWithinParentheses)
            {
                ++startIndex;
                --endIndex;
            }
        }
    }

    /// <summary>
    /// Parameterless members inherited from Object. A call to one of them on an interface-typed
    /// member gets the member cast to Object first.
    /// </summary>
    private static readonly IReadOnlyList<string> ObjectMethodNames = new[] { "GetType", "GetHashCode", "ToString", "MemberwiseClone" };

    /// <summary>
    /// For a uint member, wraps one neighbouring int operand of *, /, +, - or % in CUInt(...). The
    /// operand before the member is tried first and the method returns once it is wrapped, so at
    /// most one side changes. For "5 * u", if TryGetPrimitiveType reports Int for "5", the text
    /// becomes "CUInt(5) * u" and startIndex is found again after "CUInt(". Nothing happens when a
    /// '.' follows the member, since it is then only the start of a longer access.
    /// </summary>
    private static void CastIntOperandToUInt(ref string expression, string memberName, ref int startIndex, ref int endIndex)
    {
        if (endIndex < expression.Length && expression[endIndex] == '.')
            return;

        if (startIndex > 0)
        {
            char charBefore = CodeText.PreviousNonWhitespaceChar(expression, startIndex - 1);
            if (charBefore == '*' || charBefore == '/' || charBefore == '+' || charBefore == '-' || charBefore == '%')
            {
                int stringIndex = expression.LastIndexOf(charBefore, startIndex - 1);
                string before = CodeParser.GetOperandBefore(expression, stringIndex, OperandOptions.None).Trim();

                if (TypeAnalysis.TryGetPrimitiveType(before, out PrimitiveType nameType) && nameType == PrimitiveType.Int)
                {
                    // C# automatically casts any int value to uint; VB does not.

                    int beforeIndex = StringUtils.LastIndexOfOrdinal(expression, before, stringIndex - 1);

                    int beforeIndexEnd = beforeIndex + before.Length;
                    // The ')' goes in first, so beforeIndex still points at the operand when
                    // "CUInt(" is inserted.
                    expression = expression.Insert(beforeIndexEnd, ")");
                    expression = expression.Insert(beforeIndex, "CUInt(");

                    startIndex = StringUtils.IndexOfOrdinal(expression, memberName, beforeIndex + "CUInt(".Length);
                    endIndex = startIndex + memberName.Length;

                    return;
                }
            }
        }
        if (endIndex < expression.Length)
        {
            char charAfter = CodeText.NextNonWhitespaceChar(expression, endIndex);
            if (charAfter == '*' || charAfter == '/' || charAfter == '+' || charAfter == '-' || charAfter == '%')
            {
                int stringIndex = expression.IndexOf(charAfter, endIndex);
                // An operator followed by '=', a compound assignment such as +=, is skipped.
                if (CodeText.NextNonWhitespaceChar(expression, stringIndex + 1) != '=')
                {
                    string after = CodeParser.GetOperandAfter(expression, stringIndex, OperandOptions.None).Trim();

                    if (TypeAnalysis.TryGetPrimitiveType(after, out PrimitiveType nameType) && nameType == PrimitiveType.Int)
                    {
                        // C# automatically casts any int value to uint; VB does not.

                        int afterIndex = StringUtils.IndexOfOrdinal(expression, after, stringIndex + 1);

                        int afterIndexEnd = afterIndex + after.Length;
                        // Both insertions come after endIndex, so the member's indices need no
                        // update.
                        expression = expression.Insert(afterIndexEnd, ")");
                        expression = expression.Insert(afterIndex, "CUInt(");

                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows the same scheme as CastIntOperandToUInt for a ulong member, wrapping the operand in
    /// CULng(...). It also accepts long operands, and uint operands unless TryGetPrimitiveType sets
    /// its third out flag; e.g. "x + big" with x reported as Long becomes "CULng(x) + big".
    /// </summary>
    private static void CastOperandToULong(ref string expression, string memberName, ref int startIndex, ref int endIndex)
    {
        if (endIndex < expression.Length && expression[endIndex] == '.')
            return;

        if (startIndex > 0)
        {
            char charBefore = CodeText.PreviousNonWhitespaceChar(expression, startIndex - 1);
            if (charBefore == '*' || charBefore == '/' || charBefore == '+' || charBefore == '-' || charBefore == '%')
            {
                int stringIndex = expression.LastIndexOf(charBefore, startIndex - 1);
                string before = CodeParser.GetOperandBefore(expression, stringIndex, OperandOptions.None).Trim();

                if (TypeAnalysis.TryGetPrimitiveType(before, out PrimitiveType nameType, out var unconvertedUnsignedType) && 
                    (nameType == PrimitiveType.Int || nameType == PrimitiveType.Long || (nameType == PrimitiveType.UnsignedInt && !unconvertedUnsignedType)))
                {
                    // C# automatically casts any ulong value to uint or int; VB does not.

                    int beforeIndex = StringUtils.LastIndexOfOrdinal(expression, before, stringIndex - 1);

                    int beforeIndexEnd = beforeIndex + before.Length;
                    expression = expression.Insert(beforeIndexEnd, ")");
                    expression = expression.Insert(beforeIndex, "CULng(");

                    startIndex = StringUtils.IndexOfOrdinal(expression, memberName, beforeIndex + "CULng(".Length);
                    endIndex = startIndex + memberName.Length;

                    return;
                }
            }
        }
        if (endIndex < expression.Length)
        {
            char charAfter = CodeText.NextNonWhitespaceChar(expression, endIndex);
            if (charAfter == '*' || charAfter == '/' || charAfter == '+' || charAfter == '-' || charAfter == '%')
            {
                int stringIndex = expression.IndexOf(charAfter, endIndex);
                if (CodeText.NextNonWhitespaceChar(expression, stringIndex + 1) != '=')
                {
                    string after = CodeParser.GetOperandAfter(expression, stringIndex, OperandOptions.None).Trim();

                    if (TypeAnalysis.TryGetPrimitiveType(after, out PrimitiveType nameType, out var unconvertedUnsignedType) &&
                        (nameType == PrimitiveType.Int || nameType == PrimitiveType.Long || (nameType == PrimitiveType.UnsignedInt && !unconvertedUnsignedType)))
                    {
                        // C# automatically casts any ulong value to uint or int; VB does not.

                        int afterIndex = StringUtils.IndexOfOrdinal(expression, after, stringIndex + 1);

                        int afterIndexEnd = afterIndex + after.Length;
                        expression = expression.Insert(afterIndexEnd, ")");
                        expression = expression.Insert(afterIndex, "CULng(");

                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rewrites a string member. Spacing is normalised for every occurrence of the member in the
    /// text. A single-argument index such as s[i] becomes s.Chars[i] after char arithmetic around
    /// it is handled. Finally, a '+' next to the member is marked as concatenation.
    /// </summary>
    private static void ConvertStringMember(ref string expression, string memberName, ref int startIndex, ref int endIndex)
    {
        // Ensure there are no spaces between field names and the indexer operator.
        expression = CodeText.ReplaceWordOutsideLiterals(expression, memberName + " [", memberName + "[", true, true);

        // Make sure there are spaces between field names and added operations.
        expression = CodeText.ReplaceWordOutsideLiterals(expression, memberName + "+", memberName + " +", true, true);

        if (endIndex < expression.Length && CodeText.StartsWithAtIndex(expression, endIndex, '[', true))
        {
            int openingBracketIndex = expression.IndexOf('[', endIndex);
            // A '[' followed directly by a double quote is not treated as an index.
            char charAfterOpeningBracket = expression[openingBracketIndex + 1];

            bool isInterpolation = charAfterOpeningBracket == '\"';
            if (!isInterpolation)
            {
                int ending = Brackets.FindClosingBracket(expression, openingBracketIndex);

                if (ending > -1)
                {
                    int endingBracketIndexPlusOne = ending + 1;
                    int before = startIndex;

                    // Char arithmetic gets the text from the member through ']' and may move
                    // startIndex; endIndex is then shifted by the same amount.
                    Adjustments.ConvertCharArithmetic(ref expression, expression.Substring(startIndex, 1 + ending - startIndex), ref startIndex, ref endingBracketIndexPlusOne);

                    if (before != startIndex)
                        endIndex += startIndex - before;

                    // This relies on the '[' sitting directly at endIndex, which the spacing
                    // replacement above arranges.
                    openingBracketIndex = endIndex;

                    string betweenParentheses = Brackets.GetContents(expression, openingBracketIndex);
                    if (betweenParentheses.Length > 0)
                    {
                        var parameters = CodeText.SplitAtTopLevel(betweenParentheses, ',', false);
                        // Only a single argument converts, e.g. "s[0]" becomes "s.Chars[0]"; a
                        // bracket holding several arguments is left as it is.
                        if (parameters.Count == 1)
                        {
                            expression = StringUtils.ReplaceCharAt(expression, openingBracketIndex, ".Chars[");
                        }
                    }
                }
            }
        }

        MarkStringConcatenation(ref expression, memberName, ref startIndex, ref endIndex);
    }

    /// <summary>
    /// Replaces the '+' on either side of a string member with TempAmpersand. A '+' after the
    /// member must follow exactly one space, and it is skipped when the text before the member is
    /// only the Return keyword. A '+' before the member is replaced only when no '.' follows the
    /// member. That '+' becomes the token with spaces around it, double spaces are collapsed, and
    /// the member is found again from the old '+' position.
    /// </summary>
    private static void MarkStringConcatenation(ref string expression, string memberName, ref int startIndex, ref int endIndex)
    {
        if (endIndex < expression.Length && CodeText.StartsWithAtIndex(expression, endIndex, " +", false, true) && expression.Substring(0, startIndex).Trim() != VBKeywords.Return) // check the first condition first because it is faster, since the second has to search the full string.
        {
            int plusIndex = expression.IndexOf('+', endIndex);
            expression = StringUtils.ReplaceRange(expression, plusIndex, 1, TempAmpersand);
        }

        if (CodeText.PreviousNonWhitespaceChar(expression, startIndex - 1) == '+')
        {
            if (endIndex == expression.Length || !CodeText.StartsWithAtIndex(expression, endIndex, '.', true))
            {
                int plusIndex = expression.LastIndexOf('+', startIndex);

                expression = StringUtils.ReplaceCharAt(expression, plusIndex, " " + TempAmpersand + " ");
                CodeText.RemoveDoubleSpaces(ref expression);
                CodeText.RemoveDoubleSpaces(ref expression);

                startIndex = CodeText.IndexOfWordOutsideLiterals(expression, memberName, plusIndex, true);
                endIndex = startIndex + memberName.Length;
            }
        }
    }

    /// <summary>
    /// Turns == and != involving a Nullable member into Equals calls, rewriting only the first form
    /// that matches. With the member on the left, "n != 5" becomes "Not n.Equals(5)" and startIndex
    /// moves past "Not ", while "n == 5" becomes "n.Equals(5)". With the member on the right, "5 !=
    /// n" becomes "Not n.Equals(5)" and the member is found again, while "5 == n" becomes
    /// "n.Equals(5)".
    /// </summary>
    private static void ConvertNullableComparison(ref string expression, string memberName, ref int startIndex, ref int endIndex)
    {
        TypeAnalysis.CheckNullableUsage(expression, startIndex, endIndex);

        if (endIndex < expression.Length && CodeText.StartsWithAtIndex(expression, endIndex, "!=", true, true))
        {
            int notEqualsIndex = StringUtils.IndexOfOrdinal(expression, "!=", endIndex);

            string afterExpression = CodeParser.GetOperandAfter(expression, notEqualsIndex + 1, OperandOptions.None);
            int indexOfAfterExpression = StringUtils.IndexOfOrdinal(expression, afterExpression, notEqualsIndex + 1);

            // The replaced range runs from the member through the end of the right operand, which
            // is located by searching for its text after the operator.
            expression = StringUtils.ReplaceRange(expression, startIndex, indexOfAfterExpression + afterExpression.Length - startIndex, "Not " + memberName +
                ".Equals(" + afterExpression.Trim() + ")");
            startIndex += "Not ".Length;
            endIndex = startIndex + memberName.Length;
        }
        else if (endIndex < expression.Length && CodeText.StartsWithAtIndex(expression, endIndex, "==", true, true))
        {
            int equalsIndex = StringUtils.IndexOfOrdinal(expression, "==", endIndex);

            string afterExpression = CodeParser.GetOperandAfter(expression, equalsIndex + 1, OperandOptions.None);
            int indexOfAfterExpression = StringUtils.IndexOfOrdinal(expression, afterExpression, equalsIndex + 1);

            expression = StringUtils.ReplaceRange(expression, startIndex, indexOfAfterExpression + afterExpression.Length - startIndex, memberName +
                ".Equals(" + afterExpression.Trim() + ")");
        }
        else if (CodeText.EndsWithAtIndex(expression, startIndex - 1, "!=", true, true))
        {
            int notEqualsIndex = StringUtils.LastIndexOfOrdinal(expression, "!=", startIndex);

            var beforeExpression = CodeParser.GetOperandBefore(expression, notEqualsIndex, OperandOptions.None);
            // An empty left operand leaves the text unchanged.
            if (beforeExpression.Length > 0)
            {
                int indexOfBeforeExpression = StringUtils.LastIndexOfOrdinal(expression, beforeExpression, notEqualsIndex);

                expression = StringUtils.ReplaceRange(expression, indexOfBeforeExpression, endIndex - indexOfBeforeExpression, "Not " + memberName +
                    ".Equals(" + beforeExpression.Trim() + ")");

                startIndex = CodeText.IndexOfWordOutsideLiterals(expression, memberName, indexOfBeforeExpression, true);
                endIndex = startIndex + memberName.Length;
            }
        }
        else if (CodeText.EndsWithAtIndex(expression, startIndex - 1, "==", true, true))
        {
            int equalsIndex = StringUtils.LastIndexOfOrdinal(expression, "==", startIndex);

            var beforeExpression = CodeParser.GetOperandBefore(expression, equalsIndex, OperandOptions.None);
            if (beforeExpression.Length > 0)
            {
                int indexOfBeforeExpression = StringUtils.LastIndexOfOrdinal(expression, beforeExpression, equalsIndex);

                expression = StringUtils.ReplaceRange(expression, indexOfBeforeExpression, endIndex - indexOfBeforeExpression, memberName +
                    ".Equals(" + beforeExpression.Trim() + ")");
            }
        }
    }

    /// <summary>
    /// Handles += and -= on a delegate member. When the member is the target, the rest of the text
    /// becomes a Delegate.Combine or Delegate.Remove assignment cast to the delegate type: "h += f"
    /// with type EventHandler becomes "h = DirectCast(System.Delegate.Combine(h, DirectCast(f,
    /// EventHandler)), EventHandler)". When the member is the value added or removed, the statement
    /// becomes AddHandler or RemoveHandler. Returns early when neither operator appears outside
    /// literals.
    /// </summary>
    private static void ConvertDelegateAssignment(ref string expression, string memberName, string typeName, string genericArguments, ref int startIndex, ref int endIndex)
    {
        if (CodeText.IndexOfOutsideLiterals(expression, "+=", 0, true) == -1 && CodeText.IndexOfOutsideLiterals(expression, "-=", 0, true) == -1)
            return;

        bool isFollowedByPlus = CodeText.StartsWithAtIndex(expression, endIndex, "+=", true, true);
        bool isFollowedByMinus = !isFollowedByPlus && CodeText.StartsWithAtIndex(expression, endIndex, "-=", true, true);

        if (isFollowedByPlus || isFollowedByMinus)
        {
            int equalsIndex = expression.IndexOf('=', endIndex);

            string rightSide = expression.Substring(equalsIndex + 1).TrimStart();
            string operation;
            if (isFollowedByPlus)
                operation = "Combine";
            else
                operation = "Remove";

            // Everything after the operator is taken as the right side, and the type text is
            // TypeName followed directly by GenericArguments; the member stays at startIndex.
            expression = expression.Substring(0, startIndex) + memberName + " = DirectCast(System.Delegate." + operation + "(" + memberName + ", " + 
                "DirectCast(" + rightSide + ", " + typeName + genericArguments + ")), " + typeName + genericArguments + ")";
        }
        else
        {
            bool isPlusEquals = false;
            bool isMinusEquals = false;
            int operationIndex = -1;

            // The member may follow the operator directly or sit inside a "CType(" that follows
            // it.
            if (CodeText.EndsWithAtIndex(expression, startIndex - 1, "+=", true, true) || CodeText.EndsWithAtIndex(expression, startIndex - 1, "+= CType(", true, true))
            {
                isPlusEquals = true;
                operationIndex = StringUtils.LastIndexOfOrdinal(expression, "+=", startIndex);
            }
            else if (CodeText.EndsWithAtIndex(expression, startIndex - 1, "-=", true, true) || CodeText.EndsWithAtIndex(expression, startIndex - 1, "-= CType(", true, true))
            {
                isMinusEquals = true;
                operationIndex = StringUtils.LastIndexOfOrdinal(expression, "-=", startIndex);
            }

            if (!isPlusEquals && !isMinusEquals)
                return;

            var beforeExpression = CodeParser.GetOperandBefore(expression, operationIndex, OperandOptions.None).Trim();
            if (beforeExpression.Length == 0)
                return;

            int indexOfBeforeExpression = StringUtils.LastIndexOfOrdinal(expression, beforeExpression, operationIndex);
            string afterExpression = expression.Substring(operationIndex + 2).Trim();

            // E.g. "btn.Click += OnClick" becomes VBKeywords.AddHandler followed by " btn.Click,
            // OnClick", with any text before the target kept; the member is then searched for
            // again from the start.
            if (isPlusEquals)
                expression = expression.Substring(0, indexOfBeforeExpression) + VBKeywords.AddHandler + " " + beforeExpression + ", " + afterExpression;
            else if (isMinusEquals)
                expression = expression.Substring(0, indexOfBeforeExpression) + VBKeywords.RemoveHandler + " " + beforeExpression + ", " + afterExpression;

            startIndex = CodeText.IndexOfWordOutsideLiterals(expression, memberName, 0, true);
            endIndex = startIndex + memberName.Length;
        }
    }

    /// <summary>
    /// For an interface-typed member, casts the member to Object before a call to Equals with one
    /// argument or to a parameterless Object method, e.g. "item.GetHashCode()" becomes
    /// "DirectCast(item, Object).GetHashCode()". Both indices move by the length of "DirectCast(",
    /// which is 11, so they still frame the member inside the cast.
    /// </summary>
    private static void ConvertInterfaceObjectMethodCall(ref string expression, string memberName, ref int startIndex, ref int endIndex)
    {
        if (endIndex < expression.Length && CodeText.StartsWithAtIndex(expression, endIndex, ".Equals(", false, true))
        {
            if (startIndex > 0 && expression[startIndex - 1] == ')')
            {
                // This prevents an infinite loop.
                return;
            }

            int startIndexOfArguments = expression.IndexOf('(', endIndex);
            if (Brackets.GetContents(expression, startIndexOfArguments).Length > 0 && CodeText.SplitAtTopLevel(Brackets.GetContents(expression, startIndexOfArguments), ',', false).Count == 1)
            {
                // The Equals methods with 2 parameters are static members of the Object type, which is not handled by this converter.
                expression = StringUtils.ReplaceRange(expression, startIndex, memberName.Length, "DirectCast(" + memberName + ", Object)");
                startIndex += "DirectCast(".Length;
                endIndex += "DirectCast(".Length;
            }
        }
        else
        {
            foreach (string method in ObjectMethodNames)
            {
                if (endIndex < expression.Length && CodeText.StartsWithAtIndex(expression, endIndex, "." + method + "()", false, true))
                {
                    // The replaced range covers the member, the dot, the method name and "()"; the
                    // rest of the text is untouched.
                    expression = StringUtils.ReplaceRange(expression, startIndex, memberName.Length + ".".Length + method.Length + "()".Length, "DirectCast(" + memberName + ", Object)." + method + "()");
                    startIndex += "DirectCast(".Length;
                    endIndex += "DirectCast(".Length;
                }
            }
        }
    }

    /// <summary>
    /// For a type that uses an addition operator, replaces a '+' whose other operand is a string
    /// expression with TempAddition, or a '+=' with TempAdditionEquals. The operator after the
    /// member is handled first and padded with spaces where needed. Then a '+' before the member is
    /// handled, and each space inserted there shifts both indices by one. Returns at once when the
    /// text has no '+'.
    /// </summary>
    private static void MarkAdditionWithString(ref string expression, ref int startIndex, ref int endIndex)
    {
        if (expression.IndexOf('+') == -1)
            return;

        if (CodeText.NextNonWhitespaceChar(expression, endIndex) == '+')
        {
            int plusIndex = expression.IndexOf('+', startIndex);
            if (expression[plusIndex - 1] != ' ')
            {
                expression = expression.Insert(plusIndex, " ");
                ++plusIndex;
            }

            // Get the expression after the operation
            int indexOfTextAfterOperator;
            bool isPlusEquals;
            // For += the right operand starts after the '='; for + it starts after the '+', with a
            // space inserted after the '+' when one is missing.
            if (CodeText.StartsWithAtIndex(expression, endIndex, "+=", true, true))
            {
                indexOfTextAfterOperator = expression.IndexOf('=', endIndex);
                isPlusEquals = true;
            }
            else
            {
                if (plusIndex + 1 < expression.Length && expression[plusIndex + 1] != ' ')
                {
                    expression = expression.Insert(plusIndex + 1, " ");
                }

                indexOfTextAfterOperator = expression.IndexOf('+', plusIndex);
                isPlusEquals = false;
            }

            if (TypeAnalysis.IsStringExpression(CodeParser.GetOperandAfter(expression, indexOfTextAfterOperator, OperandOptions.None).Trim()))
            {
                if (isPlusEquals)
                {
                    int index = StringUtils.IndexOfOrdinal(expression, "+=", endIndex);

                    expression = StringUtils.ReplaceRange(expression, index, "+=".Length, TempAdditionEquals);
                }
                else
                {
                    int index = expression.IndexOf('+', endIndex);

                    expression = StringUtils.ReplaceRange(expression, index, 1, TempAddition);
                }
            }
        }

        if (startIndex > 0 && CodeText.PreviousNonWhitespaceChar(expression, startIndex - 1) == '+')
        {
            int plusIndex = expression.LastIndexOf('+', startIndex);

            // Only a string operand before the member changes this side; spaces are inserted where
            // missing, and the member's indices move with them.
            if (TypeAnalysis.IsStringExpression(CodeParser.GetOperandBefore(expression, plusIndex, OperandOptions.None).Trim()))
            {
                if (plusIndex > 0 && expression[plusIndex - 1] != ' ')
                {
                    expression = expression.Insert(plusIndex, " ");
                    ++plusIndex;
                    ++startIndex;
                    ++endIndex;
                }

                if (plusIndex + 1 < expression.Length && expression[plusIndex + 1] != ' ')
                {
                    expression = expression.Insert(plusIndex + 1, " ");
                    ++startIndex;
                    ++endIndex;
                }

                expression = StringUtils.ReplaceRange(expression, plusIndex, 1, TempAddition); // VB doesn't result in a compiler error for number + string, but the behavior is not the same as C#
            }
        }
    }

    /// <summary>
    /// Runs Adjustments.ConvertEqualityOperator for "Is", "==" and "!=" in that order, with Equals
    /// as the method name. The indices are passed on by ref, so each pass starts from where the
    /// previous one left the member. Returns early when the text contains neither == nor !=.
    /// </summary>
    private static void ConvertEqualityToEquals(ref string expression, string memberName, string scopeName, ref int startIndex, ref int endIndex)
    {
        if (StringUtils.IndexOfOrdinal(expression, "==") == -1 && StringUtils.IndexOfOrdinal(expression, "!=") == -1)
            return;

        Adjustments.ConvertEqualityOperator(ref expression, memberName, "Is", "", "Equals", scopeName, ref startIndex, ref endIndex);

        Adjustments.ConvertEqualityOperator(ref expression, memberName, "==", "", "Equals", scopeName, ref startIndex, ref endIndex);

        Adjustments.ConvertEqualityOperator(ref expression, memberName, "!=", "", "Equals", scopeName, ref startIndex, ref endIndex);
    }

    /// <summary>
    /// Appends .ToString() to the member when it is concatenated with a string expression on either
    /// side. For example, day + " off" becomes day.ToString() + " off", and "On " + day becomes "On
    /// " + day.ToString(). The inserted text goes at endIndex, so the indices stay on the member.
    /// Returns at once when the text has no '+'.
    /// </summary>
    private static void AppendToStringForConcatenation(ref string expression, ref int startIndex, ref int endIndex)
    {
        if (expression.IndexOf('+') == -1)
            return;

        if (endIndex < expression.Length && CodeText.NextNonWhitespaceChar(expression, endIndex) == '+')
        {
            int plusIndex = expression.IndexOf('+', startIndex);
            if (expression[plusIndex - 1] != ' ')
            {
                expression = expression.Insert(plusIndex, " ");
                ++plusIndex;
            }

            // Get the expression after the operation
            int indexOfTextAfterOperator;
            // For += the string test looks after the '='; for + it looks after the '+', which is
            // padded with a space when needed.
            if (CodeText.StartsWithAtIndex(expression, endIndex, "+=", true, true))
            {
                indexOfTextAfterOperator = expression.IndexOf('=', endIndex);
            }
            else
            {
                if (plusIndex + 1 < expression.Length && expression[plusIndex + 1] != ' ')
                {
                    expression = expression.Insert(plusIndex + 1, " ");
                }

                indexOfTextAfterOperator = expression.IndexOf('+', plusIndex);
            }

            if (TypeAnalysis.IsStringExpression(CodeParser.GetOperandAfter(expression, indexOfTextAfterOperator, OperandOptions.None).Trim()))
            {
                expression = expression.Insert(endIndex, ".ToString()");
            }
        }

        if (startIndex > 0 && CodeText.PreviousNonWhitespaceChar(expression, startIndex - 1) == '+')
        {
            // When '.' or '[' follows, the member is only the start of the operand, so no ToString
            // is added.
            if (endIndex == expression.Length || CodeText.NextNonWhitespaceChar(expression, endIndex) is not ('.' or '['))
            {
                int plusIndex = expression.LastIndexOf('+', startIndex);

                if (TypeAnalysis.IsStringExpression(CodeParser.GetOperandBefore(expression, plusIndex, OperandOptions.None).Trim()))
                {
                    if (plusIndex > 0 && expression[plusIndex - 1] != ' ')
                    {
                        expression = expression.Insert(plusIndex, " ");
                        ++plusIndex;
                        ++startIndex;
                        ++endIndex;
                    }

                    if (plusIndex + 1 < expression.Length && expression[plusIndex + 1] != ' ')
                    {
                        expression = expression.Insert(plusIndex + 1, " ");
                        ++startIndex;
                        ++endIndex;
                    }

                    if (endIndex == expression.Length)
                    {
                        expression += ".ToString()";
                    }
                    else
                    {
                        expression = expression.Insert(endIndex, ".ToString()");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces a comparison of a value-type member with Nothing by a constant: "count == Nothing"
    /// becomes "False", "count != Nothing" becomes "True", and a ValueTypeComparedWithNull note is
    /// recorded. A match needs the member on the left and exactly "== Nothing" or "!= Nothing"
    /// after optional whitespace. Returns true when the member text was replaced, which tells the
    /// caller to stop.
    /// </summary>
    private static bool ReplaceValueTypeNullComparison(ref string expression, ref int startIndex, ref int endIndex)
    {
        if (endIndex < expression.Length)
        {
            string remainingExpression = expression.Substring(endIndex).TrimStart();

            if (StringUtils.StartsWithOrdinal(remainingExpression, "== Nothing"))
            {
                // nullIndex is the end of the word "Nothing", so the replaced range runs from the
                // member through it.
                int nullIndex = StringUtils.IndexOfOrdinal(expression, "Nothing", endIndex) + "Nothing".Length;
                expression = StringUtils.ReplaceRange(expression, startIndex, nullIndex - startIndex, "False");
                ConversionNotes.Add(WarningKind.ValueTypeComparedWithNull);

                return true;
            }

            if (StringUtils.StartsWithOrdinal(remainingExpression, "!= Nothing"))
            {
                int nullIndex = StringUtils.IndexOfOrdinal(expression, "Nothing", endIndex) + "Nothing".Length;
                expression = StringUtils.ReplaceRange(expression, startIndex, nullIndex - startIndex, "True");
                ConversionNotes.Add(WarningKind.ValueTypeComparedWithNull);

                return true;
            }
        }

        return false;
    }
}
