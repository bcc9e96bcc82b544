// Kinds of the notes the converter writes into converted code (texts: WarningMessages, CommonWarningMessages,
// SharedWarningMessages). Public: the message-activation dialog of the desktop program lists them.
public enum WarningKind
{
    PartialEvents,
    StaticInterfaceMethod,
    RenamedDueToSameNameAsType,
    RenamedFieldDueToSameNameAsOtherClassMember,
    RenamedDueToSameNameAsEnclosingMethod,
    RenamedDueToSameNameOtherLocal,
    RenamedDueToSameNameLocalAsMethodGenericTypeParameter,
    RenamedDueToSameNameFieldAsClassGenericTypeParameter,
    RenamedDueToSameSignatureMethods,
    RenamedDueToSameNameProperty,
    NoEquivalentToWord,
    UnconvertedConstraint,
    PartialProperty,
    UnderscoreIdentifier,
    AssignmentsWithinExpressions,
    ExtractedAssignmentWithinExpression,
    PossibleIntegerDivision,
    CasePatternVariable,
    CaseWhenKeyword,
    DelegateOptionalParameter,
    LambdaDefaultParameterValue,
    ResourceManagerConstructor,
    NoEquivalentToInterfaceFields,
    NoEquivalentToInterfaceDefaultMethods,
    NoEquivalentToInterfacePrivateMethods,
    NoEquivalentToAwaitForEach,
    PossibleButUnconfirmedEventWireup,
    InParameter,
    UnderscoreDiscard,
    SwitchExpressionNotConverted,
    StaticLambda,
    ReturnTypeOfAnonymousMethodNotDetermined,
    LambdaExpressionsNotConvertedIfLocalsReferenced,
    EndOfCheckedBlock,
    EndOfUnCheckedBlock,
    EndOfFixedBlock,
    NoEquivalentToReadOnlyStructMembers,
    ComparisonInvolvingNullableTypeInstances,
    MethodHasOverloadWhichDiffersOnlyInParameterByRef,
    EventWithNonVoidDelegateType,
    ValueTypeComparedWithNull,
    InitializeComponentEventWireupsConvertedToHandles,
    NoEquivalentToSizeOf,
    VBDoesNotAllowAliasingInterfaces,
    CannotAssignToEventsInEventDeclaration,
    ConstructorDeclaredOutsideOfClass,
    GenericOperators,
    GenericIndexers,
    GenericProperties,
    NoEquivalentToPreprocessorError,
    NoEquivalentToPreprocessorWarning,
    NoEquivalentToPreprocessorNullable,
    NoEquivalentToPreprocessorLine,
    NoEquivalentToVoidPointerType,
    NoEquivalentToArglistKeyword,
    FixedBlock,
    ExternAlias,
    NonSerializedAttributeOnEvents,
    FixedSizeBuffers,
    DifferentFormatsForEmbeddedResourceNames,
    StackAlloc,
    SubstitutedObjectForDynamic,
    OptionStrictOffForDynamicTyping,
    CheckedBlock,
    UncheckedBlock,
    BitwiseOperatorsAppliedToNullableTypes,
    OverloadingIncrementOperator,
    OverloadingDecrementOperator,
    UnsupportedFeature,
    PartialConstructors,
    WithExpressions,
    SwitchOnTuplePattern,
    RecordsNotConverted,
    LocalFunction,
    ExtensionBlock,
    CasePositionalPattern,
    IsOperatorPatternVariable,
    NonStaticIncrementOrDecrementOperator,
    CompoundAssignmentOperator,
    CSharpUnsafeCode,
    CoalesceOperator,
    ConversionError,
    UnconvertedCode
}

internal enum MessageSeverity
{
    Task,
    Note,
    Warning
}

// Text of a note kind. ShowOriginalLine: the original C# line is written as an "ORIGINAL LINE" comment below the note.
internal sealed class WarningMessage
{
    internal WarningMessage(string text, MessageSeverity severity, bool showOriginalLine)
    {
        Text = text;
        Severity = severity;
        ShowOriginalLine = showOriginalLine;
    }

    internal string Text { get; }
    internal MessageSeverity Severity { get; }
    internal bool ShowOriginalLine { get; }

    public override string ToString() => Text;
}
