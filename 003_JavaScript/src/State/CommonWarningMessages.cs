using System.Collections.Generic;

// Note texts of C# language features the converter leaves commented out.
internal static class CommonWarningMessages
{
    public static void AddMessages(Dictionary<WarningKind, WarningMessage> messages)
    {
        messages.Add(WarningKind.UnsupportedFeature, new WarningMessage("The following C# language feature is not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.PartialConstructors, new WarningMessage("Partial constructors are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.WithExpressions, new WarningMessage("'with' expressions are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.SwitchOnTuplePattern, new WarningMessage("Switching on a tuple pattern is not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.RecordsNotConverted, new WarningMessage("Records are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.LocalFunction, new WarningMessage("Local functions are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.ExtensionBlock, new WarningMessage("Extension blocks are not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
        messages.Add(WarningKind.CasePositionalPattern, new WarningMessage("The following 'case' positional pattern is not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.IsOperatorPatternVariable, new WarningMessage("The following 'is' pattern variable is not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
    }
}

// Note texts shared with the other converters of the product family: operators, unsafe code, unconverted lines.
internal static class SharedWarningMessages
{
    public static void AddMessages(Dictionary<WarningKind, WarningMessage> messages)
    {
        messages.Add(WarningKind.NonStaticIncrementOrDecrementOperator, new WarningMessage("There is no equivalent in VB to instance increment or decrement operators:", MessageSeverity.Task, false));
        messages.Add(WarningKind.CompoundAssignmentOperator, new WarningMessage("There is no equivalent in VB to overloading compound assignment operators:", MessageSeverity.Task, false));
        messages.Add(WarningKind.CSharpUnsafeCode, new WarningMessage("There is no equivalent to an 'unsafe' block in VB:", MessageSeverity.Task, false));
        messages.Add(WarningKind.CoalesceOperator, new WarningMessage("The following '??' operator was not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, true));
        messages.Add(WarningKind.ConversionError, new WarningMessage("The following line could not be converted:", MessageSeverity.Task, false));
        messages.Add(WarningKind.UnconvertedCode, new WarningMessage("The following line was not converted by " + AppCore.CurrentProductName + ":", MessageSeverity.Task, false));
    }
}
