/*
 * Translates C# source text into VB line by line, either as a whole file or as a fragment that
 * reuses a parent converter's state. TranslateCode and TranslateLambdaBody put a clone of the
 * parent state into the static sharedState field, call Execute, and restore the earlier value in
 * finally, so nested translations leave the outer field unchanged. Execute resets per-file globals
 * for whole files. It then sends each line through the preprocessor context, directive handling
 * and the converter.
 */
using System.Collections.Generic;

namespace InstantVBLogic;

public static class VBHelper
{
    internal static string TranslateCode(string code, bool stateOption = true, CSharpToVbConverter parentState = null, bool ignoreAppend = false)
    {
        var previousState = sharedState;
        try
        {
            // A null parent leaves sharedState null, so Execute builds a fresh converter even
            // though it is called as a fragment.
            sharedState = parentState == null ? null : parentState.Clone;
            return Execute(code, true, ignoreAppend, stateOption, "");
        }
        finally
        {
            sharedState = previousState;
        }
    }

    internal static string TranslateLambdaBody(string code, CSharpToVbConverter parentState, bool isFunction, string lambdaHeader)
    {
        if (parentState == null)
        {
            // Without a parent state the lambda body is returned untranslated.
            return code;
        }

        var previousState = sharedState;
        try
        {
            sharedState = parentState.Clone;

            sharedState.SetInMethodBody(true);

            if (isFunction)
            {
                // The pushed header tells the converter that the following lines belong to a
                // function lambda, or to a sub lambda in the else branch.
                sharedState.OpenBlocks.Push(new BlockHeader(BlockType.FunctionLambdaBlock, BlockState.HeaderState, lambdaHeader));
            }
            else
            {
                sharedState.OpenBlocks.Push(new BlockHeader(BlockType.SubLambdaBlock, BlockState.HeaderState, lambdaHeader));
            }

            // Must set ignoreAppend = true to prevent code after the lambda body is appended to the
            // end of the expression (the caller handles processing the rest of the line)
            return Execute(code, true, true, true, "");
        }
        finally
        {
            sharedState = previousState;
        }
    }

    /// <summary>
    /// Set only by the two translate methods, which restore its previous value on exit.
    /// </summary>
    private static CSharpToVbConverter sharedState;

    public static string Execute(string code, bool isFragment, bool ignoreAppend, bool stateOption, string fileName)
    {
        var startTicks = System.Environment.TickCount;
        var output = new System.Text.StringBuilder(code.Length);
        CSharpToVbConverter state;

        // A fragment with no shared state falls through to a fresh converter, as whole files do.
        if (isFragment && sharedState != null)
        {
            // For lambda/expression translation, share state with the parent to preserve
            // prior declarations.
            state = sharedState;
        }
        else
        {
            state = new CSharpToVbConverter();
            // stateOption decides whether the fresh converter starts inside a method body.
            state.SetInMethodBody(stateOption);
        }
        var stateStack = new Stack<CSharpToVbConverter>();
        var scopeStack = new Stack<ConversionScope>();

        var lines = CodeText.SplitLines(code);

        var lineContext = new PreprocessorContext();

        bool logLines;

        if (!isFragment)
        {
            // Whole-file runs reset scope, temporary names and other per-file globals so nothing
            // carries over from an earlier file.
            ConversionScope.Instance.Reset(false, fileName);

            state.InitializeKeepGetItem();

            StateReset.ResetForFile();
            CodeFormatting.ResetTempNames();
            CodeFormatting.ResetTempNames();

            if (LorriVik.GeneralConverter.Instance.IsProjectConversion)
            {
                foreach (var reference in GlobalUsings.Directives)
                {
                    var referenceCode = reference.Code;
                    // The out values are discarded; only the updates to the alias tables are kept.
                    Adjustments.ConvertUsingDirective(ref referenceCode, state.UsingAliases, state.InterfaceAliases, out _, out _, out _);
                }
            }
            else
            {
                // Outside a project conversion, global usings are collected from this file's own
                // lines.
                GlobalUsings.Collect(lines);
            }
        }

        logLines = GlobalContext.IsEnabled;

        // Starts at -1 so the increment at the loop top yields 0. ConvertSourceLine takes
        // lineIndex by ref and may move it past lines it consumes.
        var lineIndex = -1;

        while (lineIndex < lines.Count - 1)
        {
            if (AppCore.CancelRequested)
            {
                // Cancellation discards all partial output.
                return "";
            }

            lineIndex++;

            var line = lines[lineIndex];

            // Skip "ignore" entries (lambda-consumed lines) to prevent duplicate processing
            if (line == "ignore")
            {
                continue;
            }

            if (logLines)
            {
                GlobalContext.TraceLine(line, "MainPass.Execute", fileName, isFragment);
            }

            // Lines the preprocessor context leaves out or copies to the output skip conversion.
            if (lineContext.LeavesOutOrCopies(ref line, output))
            {
                continue;
            }

            // Directive = #If, #Else, #End, etc.
            if (CodeText.StartsWithAtIndex(line, 0, '#', true))
            {
                // May replace state through ref, and the directive line still goes on to
                // ConvertSourceLine.
                CodeFormatting.HandleConditionalDirective(line.TrimStart(), lines, lineIndex, stateStack, ref state, scopeStack);
            }

            state.ConvertSourceLine(ref line, lines, ref lineIndex, output, isFragment, ignoreAppend, lineContext);
        }

        if (!isFragment)
        {
            ConversionState.CurrentLine = "";
        }

        if (logLines)
        {
            GlobalContext.RecordTiming(fileName, System.Environment.TickCount - startTicks, "MP");
        }

        // close the namespace that was opened for the converted code
        if (!ConversionState.IsSnippet && state.InGlobalNamespace && Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace && LorriVik.GeneralConverter.Instance.ClassNamespaceDifference.Length > 0)
        {
            // Appended only for non-snippet conversions in the global namespace with the
            // default-namespace option on and a non-empty namespace difference.
            output.Append("\r\nEnd Namespace");
        }

        return output.ToString();
    }
}
