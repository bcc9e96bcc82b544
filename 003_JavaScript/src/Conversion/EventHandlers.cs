using System.Text;

// Event subscriptions: "source.Event += handler;" becomes "AddHandler source.Event, AddressOf handler"
// ("-=": RemoveHandler). In InitializeComponent the wireups of the class's own methods become 'Handles'
// clauses of those methods instead (the pre-pass registers them with ClassScope.RegisterAddHandler).
internal static class EventHandlers
{
    // Is the statement an event subscription (+=) or unsubscription (-=) of a handler?
    public static bool IsHandlerStatement(string statement, HandlerStatement kind, bool inInitializeComponent, StringBuilder output)
    {
        SplitHandlerStatement(statement, kind, out string eventReference, out string handlerName, out bool isExcluded, out int start, out _);
        if (start == -1 || !IdentifierHelper.IsValidQualifiedName(eventReference))
            return false;

        string handler = statement.Substring(start).Trim().TrimEnd(';').TrimEnd();
        if (StringUtils.StartsWithOrdinal(handler, "new ") || StringUtils.StartsWithOrdinal(handler, "New ") || StringUtils.StartsWithOrdinal(handler, "AddressOf ") || StringUtils.StartsWithOrdinal(handler, "delegate") || CodeText.IndexOfOutsideLiterals(handler, "=>", 0) > -1 || StringUtils.StartsWithOrdinal(handler, VBKeywords.Sub + "(") || StringUtils.StartsWithOrdinal(handler, VBKeywords.Function + "("))
            return true;

        // a method group: accepted in designer code, for the class's own methods and for known events
        return handlerName.Length > 0 && (inInitializeComponent || SymbolTable.Instance.IsMethod(handlerName) || SymbolTable.Instance.IsEventInTypeHierarchy(IdentifierHelper.ParseIdentifierBefore(eventReference, -1)));
    }

    // "x.E -= h;" -> "RemoveHandler x.E, AddressOf h"
    public static void ConvertRemoveHandler(ref string statement) => ConvertHandlerStatement(ref statement, HandlerStatement.RemoveHandlerStatement);

    // "x.E += h;" -> "AddHandler x.E, AddressOf h"; in InitializeComponent a wireup that became a 'Handles'
    // clause is dropped (handled) and a note with the original line is written to output instead.
    public static void ConvertAddHandler(ref string statement, CSharpToVbConverter context, StringBuilder output, out bool handled)
    {
        SplitHandlerStatement(statement, HandlerStatement.AddHandlerStatement, out _, out string handlerName, out bool isExcluded, out _, out _);
        handled = context != null && context.InInitializeComponent && Options.CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles && handlerName.Length > 0 && !isExcluded;
        if (handled)
        {
            ConversionNotes.Add(WarningKind.InitializeComponentEventWireupsConvertedToHandles);
            if (output != null)
                ConversionNotes.Flush(output);
            return;
        }

        ConvertHandlerStatement(ref statement, HandlerStatement.AddHandlerStatement);
    }

    // Splits "source.Event += handler;": eventReference = "source.Event" (without this./Me.), handlerName = the
    // method of this class that handles it ("" for a lambda); isExcluded if the handler is not such a method
    // (another object's method). start..end = the handler expression (start -1 if not a subscription).
    public static void SplitHandlerStatement(string statement, HandlerStatement kind, out string eventReference, out string handlerName, out bool isExcluded, out int start, out int end)
    {
        eventReference = "";
        handlerName = "";
        isExcluded = true;
        end = statement.TrimEnd().TrimEnd(';').TrimEnd().Length;
        int operatorIndex = CodeText.IndexOfOutsideLiterals(statement, kind == HandlerStatement.AddHandlerStatement ? "+=" : "-=", 0);
        start = operatorIndex == -1 ? -1 : operatorIndex + 2;
        if (start == -1)
            return;

        eventReference = WithoutSelf(statement.Substring(0, operatorIndex).Trim());
        string handler = statement.Substring(start, System.Math.Max(end - start, 0)).Trim();
        if (StringUtils.StartsWithOrdinal(handler, "new ") || StringUtils.StartsWithOrdinal(handler, "New "))
        {
            int openIndex = handler.IndexOf('(');
            handler = openIndex == -1 ? "" : Brackets.GetContents(handler, openIndex);
        }
        else if (StringUtils.StartsWithOrdinal(handler, "AddressOf "))
            handler = handler.Substring("AddressOf ".Length).Trim();

        handler = WithoutSelf(handler);
        if (IdentifierHelper.IsValidIdentifier(handler))
        {
            handlerName = handler;
            isExcluded = false;
        }
    }

    private static void ConvertHandlerStatement(ref string statement, HandlerStatement kind)
    {
        int operatorIndex = CodeText.IndexOfOutsideLiterals(statement, kind == HandlerStatement.AddHandlerStatement ? "+=" : "-=", 0);
        if (operatorIndex == -1)
            return;

        string eventReference = statement.Substring(0, operatorIndex).Trim();
        string handler = statement.Substring(operatorIndex + 2).Trim().TrimEnd(';').TrimEnd();
        if (StringUtils.StartsWithOrdinal(handler, "new ") || StringUtils.StartsWithOrdinal(handler, "New "))
        {
            int openIndex = handler.IndexOf('(');
            if (openIndex > -1 && Brackets.FindClosingBracket(handler, openIndex) == handler.Length - 1)
                handler = Brackets.GetContents(handler, openIndex);
        }

        if (!StringUtils.StartsWithOrdinal(handler, "AddressOf ") && CodeText.IndexOfOutsideLiterals(handler, "=>", 0) == -1 && !StringUtils.StartsWithOrdinal(handler, "delegate") && IdentifierHelper.IsValidQualifiedName(handler))
            handler = "AddressOf " + handler;

        string keyword = kind == HandlerStatement.AddHandlerStatement ? "AddHandler " : "RemoveHandler ";
        statement = CodeText.GetLeadingWhitespace(statement) + keyword + eventReference + ", " + handler;
    }

    private static string WithoutSelf(string name)
    {
        if (StringUtils.StartsWithOrdinal(name, "this."))
            return name.Substring("this.".Length);
        return StringUtils.StartsWithOrdinal(name, "Me.") ? name.Substring("Me.".Length) : name;
    }
}
