using System.Collections.Generic;

internal static partial class CodeFormatting
{
    /// <summary>
    /// Conditional compilation in the main pass: at #if the converter state and the scope are saved; every
    /// #elif/#else branch starts again from the saved state (each branch is converted as if it were the only one);
    /// #endif drops the saved state, so conversion goes on with the state the last branch left.
    /// </summary>
    public static void HandleConditionalDirective(string line, List<string> lines, int lineIndex, Stack<CSharpToVbConverter> stateStack, ref CSharpToVbConverter state, Stack<ConversionScope> scopeStack)
    {
        string keyword = IdentifierHelper.ParseQualifiedNameAt(line, 1).ToLowerInvariant();
        switch (keyword)
        {
            case "if":
                stateStack.Push(state.Clone);
                scopeStack.Push(ConversionScope.Instance.Snapshot);
                break;
            case "elif":
            case "elseif":
            case "else":
                if (stateStack.Count > 0)
                {
                    state = stateStack.Peek().Clone;
                    ConversionScope.RestoreFrom(scopeStack);
                }
                break;
            case "endif":
            case "end":
                if (stateStack.Count > 0 && (keyword == "endif" || line.TrimEnd().EndsWith("If", System.StringComparison.OrdinalIgnoreCase)))
                {
                    stateStack.Pop();
                    scopeStack.Pop();
                }
                break;
        }
    }
}
