internal static class WarningMessages
{
    public static void AddMessages(System.Collections.Generic.Dictionary<WarningKind, WarningMessage> messages)
    {
        CommonWarningMessages.AddMessages(messages);
        SharedWarningMessages.AddMessages(messages);

        messages.Add(WarningKind.PartialEvents, new WarningMessage("Partial events are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.StaticInterfaceMethod, new WarningMessage("Static interface methods are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.RenamedDueToSameNameAsType, new WarningMessage("'...' was renamed since it may cause conflicts with calls to static members of the user-defined type with this name:", MessageSeverity.Note, false));
        messages.Add(WarningKind.RenamedFieldDueToSameNameAsOtherClassMember, new WarningMessage("'...' was renamed since Visual Basic does not allow fields to have the same case-insensitive name as other class members:", MessageSeverity.Note, false));
        messages.Add(WarningKind.RenamedDueToSameNameAsEnclosingMethod, new WarningMessage("'...' was renamed since Visual Basic will not allow parameters or local variables with the same case-insensitive name as their enclosing function or property:", MessageSeverity.Note, false));
        messages.Add(WarningKind.RenamedDueToSameNameOtherLocal, new WarningMessage("'...' was renamed since Visual Basic will not allow local variables with the same case-insensitive name as parameters or other local variables:", MessageSeverity.Note, false));
        messages.Add(WarningKind.RenamedDueToSameNameLocalAsMethodGenericTypeParameter, new WarningMessage("'...' was renamed since Visual Basic does not allow parameters or local variables with the same case-insensitive name as method-level generic type parameters:", MessageSeverity.Note, false));
        messages.Add(WarningKind.RenamedDueToSameNameFieldAsClassGenericTypeParameter, new WarningMessage("'...' was renamed since Visual Basic does not allow fields with the same case-insensitive name as class-level generic type parameters:", MessageSeverity.Note, false));
        messages.Add(WarningKind.RenamedDueToSameSignatureMethods, new WarningMessage("'...' was renamed since Visual Basic does not allow methods with the same case-insensitive signature:", MessageSeverity.Note, false));
        messages.Add(WarningKind.RenamedDueToSameNameProperty, new WarningMessage("'...' was renamed since Visual Basic does not allow properties with the same case-insensitive name:", MessageSeverity.Note, false));
        messages.Add(WarningKind.NoEquivalentToWord, new WarningMessage("There is no VB equivalent to '...':", MessageSeverity.Task, true));
        messages.Add(WarningKind.UnconvertedConstraint, new WarningMessage("The following constraint has no equivalent in VB:", MessageSeverity.Task, true));
        messages.Add(WarningKind.PartialProperty, new WarningMessage("There is no equivalent in VB to C# partial properties:", MessageSeverity.Task, false));
        messages.Add(WarningKind.UnderscoreIdentifier, new WarningMessage("An underscore by itself is not a valid identifier in VB:", MessageSeverity.Note, true));
        messages.Add(WarningKind.AssignmentsWithinExpressions, new WarningMessage("The following line contains an assignment within expression that was not extracted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.ExtractedAssignmentWithinExpression, new WarningMessage("An assignment within expression was extracted from the following statement:", MessageSeverity.Warning, true));
        messages.Add(WarningKind.PossibleIntegerDivision, new WarningMessage(AppCore.CurrentProductName + " cannot determine whether both operands of this division are integer types - if they are then you should use the VB integer division operator:", MessageSeverity.Warning, false));
        messages.Add(WarningKind.CasePatternVariable, new WarningMessage("The following 'case' pattern variable is not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.CaseWhenKeyword, new WarningMessage("The 'when' keyword in 'case' statements is not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.DelegateOptionalParameter, new WarningMessage("VB does not allow delegate parameter default values:", MessageSeverity.Task, true));
        messages.Add(WarningKind.LambdaDefaultParameterValue, new WarningMessage("VB does not allow lambda parameter default values:", MessageSeverity.Task, true));
        messages.Add(WarningKind.ResourceManagerConstructor, new WarningMessage("The ResourceManager constructor call's first argument may need adjustment:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToInterfaceFields, new WarningMessage("There is no equivalent in VB to C# interface fields:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToInterfaceDefaultMethods, new WarningMessage("There is no equivalent in VB to C# default interface methods:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToInterfacePrivateMethods, new WarningMessage("There is no equivalent in VB to C# private interface methods:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToAwaitForEach, new WarningMessage("There is no equivalent to 'await foreach' in VB:", MessageSeverity.Task, true));
        messages.Add(WarningKind.PossibleButUnconfirmedEventWireup, new WarningMessage("The following is a possible conversion of the following statement, but " + AppCore.CurrentProductName + " cannot confirm that the left side is an event or that the right side is a method:", MessageSeverity.Note, true));
        messages.Add(WarningKind.InParameter, new WarningMessage("VB has no equivalent to C# 'in' parameters, so they will convert the same as by value parameters:", MessageSeverity.Warning, true));
        messages.Add(WarningKind.UnderscoreDiscard, new WarningMessage("Underscore 'discards' are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.SwitchExpressionNotConverted, new WarningMessage("The following 'switch expression' was not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.StaticLambda, new WarningMessage("VB does not have static lambdas:", MessageSeverity.Note, true));
        messages.Add(WarningKind.ReturnTypeOfAnonymousMethodNotDetermined, new WarningMessage("The return type of this anonymous method could not be determined by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.LambdaExpressionsNotConvertedIfLocalsReferenced, new WarningMessage("Lambda expressions and anonymous methods are not converted by " + AppCore.CurrentProductName + " if local variables of the outer method are referenced within the anonymous method:", MessageSeverity.Task, false));
        messages.Add(WarningKind.EndOfCheckedBlock, new WarningMessage("End of the original C# 'checked' block.", MessageSeverity.Task, false));
        messages.Add(WarningKind.EndOfUnCheckedBlock, new WarningMessage("End of the original C# 'unchecked' block.", MessageSeverity.Task, false));
        messages.Add(WarningKind.EndOfFixedBlock, new WarningMessage("End of the original C# 'fixed' block.", MessageSeverity.Note, false));
        messages.Add(WarningKind.NoEquivalentToReadOnlyStructMembers, new WarningMessage(AppCore.CurrentProductName + " has no equivalent to readonly struct members:", MessageSeverity.Task, true));
        messages.Add(WarningKind.ComparisonInvolvingNullableTypeInstances, new WarningMessage("Comparisons involving nullable type instances require Option Strict Off:", MessageSeverity.Warning, false));
        messages.Add(WarningKind.MethodHasOverloadWhichDiffersOnlyInParameterByRef, new WarningMessage("VB does not allow method overloads which differ only in parameter ByVal/ByRef:", MessageSeverity.Task, true));
        messages.Add(WarningKind.EventWithNonVoidDelegateType, new WarningMessage("VB does not allow events to be declared with a delegate type that has a return type:", MessageSeverity.Task, false));
        messages.Add(WarningKind.ValueTypeComparedWithNull, new WarningMessage("VB does not allow comparing non-nullable value types with 'null' - they are never equal to 'null':", MessageSeverity.Warning, true));
        messages.Add(WarningKind.InitializeComponentEventWireupsConvertedToHandles, new WarningMessage("The following InitializeComponent event wireup was converted to a 'Handles' clause:", MessageSeverity.Note, true));
        messages.Add(WarningKind.NoEquivalentToSizeOf, new WarningMessage("There is no VB equivalent to 'sizeof':", MessageSeverity.Task, false));
        messages.Add(WarningKind.VBDoesNotAllowAliasingInterfaces, new WarningMessage("VB does not allow aliasing interfaces:", MessageSeverity.Note, false));
        messages.Add(WarningKind.CannotAssignToEventsInEventDeclaration, new WarningMessage("VB does not allow assigning to events in the event declaration:", MessageSeverity.Task, false));
        messages.Add(WarningKind.ConstructorDeclaredOutsideOfClass, new WarningMessage("The following constructor is declared outside of its associated class:", MessageSeverity.Warning, true));
        messages.Add(WarningKind.GenericOperators, new WarningMessage("Generic operators are not available in VB:", MessageSeverity.Task, true));
        messages.Add(WarningKind.GenericIndexers, new WarningMessage("Generic indexers are not available in VB:", MessageSeverity.Task, true));
        messages.Add(WarningKind.GenericProperties, new WarningMessage("Generic properties are not available in VB:", MessageSeverity.Task, true));
        messages.Add(WarningKind.NoEquivalentToPreprocessorError, new WarningMessage("There is no equivalent to #error in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToPreprocessorWarning, new WarningMessage("There is no equivalent to #warning in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToPreprocessorNullable, new WarningMessage("There is no equivalent to #nullable in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToPreprocessorLine, new WarningMessage("There is no equivalent to #line in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToVoidPointerType, new WarningMessage("There is no equivalent to the 'void*' type in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NoEquivalentToArglistKeyword, new WarningMessage("There is no equivalent to the undocumented C# '__arglist' keyword in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.FixedBlock, new WarningMessage("There is no equivalent to a 'fixed' block in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.ExternAlias, new WarningMessage("There is no equivalent to 'extern alias' in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.NonSerializedAttributeOnEvents, new WarningMessage("The 'NonSerialized' attribute cannot be used on events in VB:", MessageSeverity.Note, false));
        messages.Add(WarningKind.FixedSizeBuffers, new WarningMessage("Fixed-size buffers aren't available in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.DifferentFormatsForEmbeddedResourceNames, new WarningMessage("VB & C# use different formats for embedded resource names. You may need to adjust references to these names:", MessageSeverity.Warning, false));
        messages.Add(WarningKind.StackAlloc, new WarningMessage("There is no equivalent to 'stackalloc' in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.SubstitutedObjectForDynamic, new WarningMessage("In the following line, " + AppCore.CurrentProductName + " substituted 'Object' for 'dynamic' - this will work in VB with Option Strict Off:", MessageSeverity.Note, false));
        messages.Add(WarningKind.OptionStrictOffForDynamicTyping, new WarningMessage("'Option Strict Off' is used here since dynamic typing is used:", MessageSeverity.Note, false));
        messages.Add(WarningKind.CheckedBlock, new WarningMessage("There is no equivalent to a 'checked' block in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.UncheckedBlock, new WarningMessage("There is no equivalent to an 'unchecked' block in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.BitwiseOperatorsAppliedToNullableTypes, new WarningMessage("VB does not support usage of the bitwise operators on nullable types:", MessageSeverity.Task, false));
        messages.Add(WarningKind.OverloadingIncrementOperator, new WarningMessage("There is no equivalent to overloading the '++' operator in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.OverloadingDecrementOperator, new WarningMessage("There is no equivalent to overloading the '--' operator in VB:", MessageSeverity.Task, false));
    }
}
