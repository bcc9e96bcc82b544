/*
 * Drives snippet conversion from the UI. ConvertSample can load a sample's source into the editor
 * and then passes it to ConvertSnippet. ConvertSnippet rejects overlapping or empty requests,
 * screens out ASP.NET page scripts and unavailable samples, and runs ConvertCode on a worker
 * thread. Once past its first checks, it disables snippet conversion for the whole run and always
 * hands its ConversionResult to DisplayResults. ConversionState is the shared state: IsConverting
 * gates new requests, IsSnippet marks the run, and ShowFreeEditionLimitNag triggers a one-time nag
 * window afterwards.
 */
using Avalonia.Controls;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

internal static class fSnippetConversion
{
    /// <summary>
    /// Both fields start as "", so DisplayResults can test Length without null checks; a non-empty
    /// Message is shown in a dialog, and a non-empty ConvertedCode fills the output pane.
    /// </summary>
    internal class ConversionResult
    {
        public String ConvertedCode = "";
        public String Message = "";
    }

    public static String HelpText => $"The Snippet Converter tab allows you to convert code snippets or files. From the left side textbox, you can type or paste code snippets, insert files, or view converter sample snippets. Once a file or snippet is converted, you can select and copy the results, save the results to a file, or search the results.";

    // Creates a file with the converted snippet.
    public static void SaveConvertedSnippet(String filePath, String convertedCode)
    {
        // Sets the last directory used.
        dOpenAndSave.LastDirectory = Path.GetDirectoryName(filePath);

        // Text that already contains any CRLF is only trimmed; otherwise every LF becomes CRLF
        // after trimming, e.g. "a\nb\n" is trimmed to "a\nb" and written as "a\r\nb".
        if (convertedCode.Contains("\r\n"))
        {
            FileSystemIO.WriteAllText(filePath, convertedCode.Trim(), new UTF8Encoding(FileSystemIO.EmitUtf8Bom));
        }
        else
        {
            FileSystemIO.WriteAllText(filePath, convertedCode.Trim().Replace("\n", "\r\n"), new UTF8Encoding(FileSystemIO.EmitUtf8Bom));
        }
    }

    // Provide feedback for free edition limit if necessary.
    public static async Task ShowFreeEditionLimitMessage()
    {
        // Clear the sandbox flags.
        ((App)AppHost.Current).Sandbox.ClearFlags();

        if (((App)AppHost.Current).Sandbox.IsLimitReached)
        {
            Licensing.UpdateFreeEditionMessage();

            // Give a small delay for the code conversion result to display.
            await MainWindow.ShortDelay();

            if (Licensing.FreeEditionMessage.Length > 0)
            {
                await MainWindow.ShowMessage(Licensing.FreeEditionMessage);
            }
        }
    }

    // Converts a sample code snippet.
    public static async Task ConvertSample(Sample sample, bool quiet = false)
    {
        // Checked here too so that the editor's source is not replaced while another conversion is
        // running.
        if (ConversionState.IsConverting)
        {
            await MainWindow.ShowMessage(ConversionMessages.ConversionInProgress);
            return;
        }

        Samples.GetSourceAndTarget(sample, out var source, out var target);

        if (!quiet)
        {
            // A quiet run leaves the editor untouched but still goes through ConvertSnippet and
            // its DisplayResults.
            MainWindow.Instance.SourceCode = source;
        }

        await ConvertSnippet(source, "", quiet);
    }

    // Converts a code snippet.
    public static async Task<ConversionResult> ConvertSnippet(String sourceCode, String targetCode, bool quiet = false)
    {
        if (ConversionState.IsConverting)
        {
            await MainWindow.ShowMessage(ConversionMessages.ConversionInProgress);
            // This return and the one for empty input happen before the try, so
            // SnippetConversionEnabled is untouched, DisplayResults does not run, and callers
            // receive null.
            return null;
        }

        if (String.IsNullOrWhiteSpace(sourceCode))
        {
            if (!quiet)
            {
                await MainWindow.ShowMessage($"Enter some {InstantVBGlobals.SourceLanguage} code to convert.");
                MainWindow.Instance.FocusOnSnippetSource();
            }

            return null;
        }

        // From here on, the outer finally re-enables snippet conversion on every path, including
        // early returns and exceptions.
        MainWindow.Instance.SnippetConversionEnabled = false;

        ConversionResult result = new();

        try
        {
            if (!quiet)
            {
                // Guard against unsupported script language

                if (StringUtils.IndexOfIgnoreCase(sourceCode, "page language") > -1 || StringUtils.IndexOfIgnoreCase(sourceCode, "script language") > -1)
                {
                    // The case-insensitive whole-text search only pre-screens; each non-blank line
                    // not starting with a C# comment token is stripped of its comment and searched
                    // again outside literals, so a mention inside a string or comment does not
                    // block conversion.
                    Comments.Reset();
                    var lines = CodeText.SplitLines(sourceCode);
                    String comment = null;

                    for (var i = 0; i < lines.Count; i++)
                    {
                        var strippedLine = lines[i].Trim();

                        if (strippedLine.Length != 0 && !StringUtils.StartsWithOrdinal(strippedLine, Comments.CSharpCommentToken))
                        {
                            Comments.StripComment(ref strippedLine, ref comment);

                            if (CodeText.IndexOfOutsideLiterals(strippedLine, "page language", 0, false) > -1 || CodeText.IndexOfOutsideLiterals(strippedLine, "script language", 0, false) > -1)
                            {
                                result.Message = $"ASP.NET script is not converted by {AppCore.CurrentProductName}.";
                                // Returning here still runs the outer finally, which shows this
                                // message and clears the output pane because ConvertedCode is
                                // still "".
                                return result;
                            }
                        }
                    }
                }
            }

            // Set only for the inner try and reset in its finally, so early returns and exceptions
            // below leave it false.
            ConversionState.IsSnippet = true;

            try
            {
                fSandbox.CreateCaptions();

                // Exact string comparison: a licensed-only sample registers the attempt, returns
                // the placeholder result and reverts the window to the free edition.
                if (sourceCode == SampleSnippets.LicensedOnlySampleA() || sourceCode == SampleSnippets.LicensedOnlySampleB())
                {
                    Licensing.RegisterLicensedOnlySample();

                    result.ConvertedCode = SampleSnippets.UnavailableResult();
                    MainWindow.Instance.RevertToFreeEdition();
                    return result;
                }

                if (sourceCode == SampleSnippets.RestrictedSampleA() || sourceCode == SampleSnippets.RestrictedSampleB())
                {
                    result.ConvertedCode = SampleSnippets.UnavailableResult();
                    return result;
                }

                if (Licensing.IsConversionBlocked)
                {
                    result.ConvertedCode = SampleSnippets.UnavailableResult();
                    return result;
                }

                var conversionLogic = new ConvertCode(sourceCode, false, targetCode);

                // Wraps the worker-thread run in a function that the wait window can await.
                async Task RunConversion()
                {
                    await Task.Run(conversionLogic.Run);
                }

                // Awaited before the conversion starts, so any free-edition message appears ahead
                // of the result.
                await ShowFreeEditionLimitMessage();

                // A source under 1000 characters (e.g. 999) or a quiet run converts without a
                // dialog; at 1000 or more, a modal "Converting..." window runs RunConversion and
                // offers cancellation.
                if ((sourceCode.Length < 1000) || quiet)
                {
                    await Task.Run(conversionLogic.Run);
                }
                else
                {
                    await new Dorbevo.winWait($"Converting...", "", true, RunConversion).ShowDialog(MainWindow.Instance);

                    if (AppCore.CancelRequested)
                    {
                        // ConvertedCode stays "", so after cancelling DisplayResults clears the
                        // output and shows only this message.
                        result.Message = ConversionMessages.CancelledMessage;
                        return result;
                    }
                }

                // Read only after the awaited run has finished, so the worker thread has set the
                // converted code.
                result.ConvertedCode = conversionLogic.ConvertedCode;
            }
            finally
            {
                ConversionState.IsSnippet = false;
            }

            return result;
        }
        finally
        {
            MainWindow.Instance.SnippetConversionEnabled = true;
            // Runs for every path past the first checks, so early returns and cancellations are
            // displayed as well; if the try throws, whatever result holds is shown before the
            // exception propagates.
            await DisplayResults(result);
        }
    }

    /// <summary>
    /// Shows the message first, then the converted code or an emptied output pane, then the
    /// free-edition nag if flagged.
    /// </summary>
    private static async Task DisplayResults(ConversionResult result)
    {
        if (result.Message.Length > 0)
        {
            await MainWindow.ShowMessage(result.Message);
        }

        if (result.ConvertedCode.Length > 0)
        {
            MainWindow.Instance.SetConvertedCode(result.ConvertedCode);
        }
        else
        {
            // An empty result clears any earlier output so that stale converted code does not stay
            // on screen.
            MainWindow.Instance.OutputCode = "";
        }

        if (ConversionState.IsConvertAttempted && ConversionState.ShowFreeEditionLimitNag)
        {
            // The flag is cleared before the modal nag opens, so each time it is set produces one
            // nag.
            ConversionState.ShowFreeEditionLimitNag = false;
            var nag = new Dorbevo.winFreeEditionNag();
            await nag.ShowDialog(MainWindow.Instance);
        }
    }
}
