/*
 * A dialog for three saved conversion options: text added to the top of converted files, and two
 * lists of preprocessor tokens, one for regions to omit and one for regions to copy unconverted.
 * The constructor loads the current values from Options.SavedOptions and picks label wording from
 * the target-language flags. It also hides the second top-of-file field and shrinks the window to
 * match. OK writes the edits back and sets MessageBoxResult before closing, while Cancel only
 * closes, so callers read MessageBoxResult once the window has closed.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace Dorbevo
{
    internal partial class winAdditionsAndOmissions : Window
    {

        /// <summary>
        /// Starts as Cancel, so closing by Cancel or the title bar reports no change; only
        /// cmdOK_Click sets it to OK.
        /// </summary>
        public MessageButtons MessageBoxResult { get; private set; } = MessageButtons.Cancel;
        

        public winAdditionsAndOmissions()
        {
            InitializeComponent();
            // In the designer the saved options and global flags are skipped, so the preview shows
            // the XAML defaults.
            if (Design.IsDesignMode)
                return;

            Title = "Additions and Omissions";

            txtOmitFromConversionTokens.Text = Options.SavedOptions.OmitCodeRegionsTokens;
            txtCopyUnconvertedTokens.Text = Options.SavedOptions.CopyCodeUnconvertedTokens;
            txtAddToTopOfFiles.Text = Options.SavedOptions.AddToTopOfConvertedFiles;
            // Puts the caret at the start of the loaded text rather than after it.
            txtAddToTopOfFiles.SelectionStart = 0;

            // The flags are tested in order and the first match wins; if none is set, both labels
            // keep their XAML content.
            if (Program.VB_To_Java)
            {
                lblAddToTopOfFiles.Content = "Add to the top of converted files (below 'package')";
                lblAddToTopExample.Content = "(e.g., 'import' statements or comments)";
            }
            else if (InstantVBGlobals.vbToCSharp)
            {
                lblAddToTopOfFiles.Content = "Add to the top of converted files";
                lblAddToTopExample.Content = "(e.g., 'using' directives or comments)";
            }
            else if (InstantVBGlobals.TargetIsPython)
            {
                lblAddToTopOfFiles.Content = "Add to the top of converted files";
                lblAddToTopExample.Content = "(e.g., 'Imports' directives or comments)";
            }
            else if (Program.VB_To_Rust)
            {
                lblAddToTopOfFiles.Content = "Add to the top of converted files";
                lblAddToTopExample.Content = "(e.g., 'import' statements or comments)";
            }

            // hide the second "add to top of files" option for non-C++ outputs
            lblAddToTopOfImplementationFiles.IsVisible = false;
            lblAddToTopOfImplementationFilesExample.IsVisible = false;
            txtAddToTopOfImplementationFiles.IsVisible = false;
            // Only the hidden text box's height is subtracted; the two hidden labels' heights are
            // not.
            Height -= txtAddToTopOfImplementationFiles.Height;
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Focus is requested once the window has opened rather than in the constructor.
            txtAddToTopOfFiles.Focus();
        }

        public async void cmdHelp_Click(object? sender, RoutedEventArgs e)
        {
            string helpMessage;
            // For C++ the help covers separate header and .cpp options; every other target gets a
            // single top-of-file entry.
            if (Program.VB_To_CPP)
            {
                helpMessage = "• Add to the top of converted header files: If you add text for this option, that text will be added to the top of every converted header file. This option does not apply to code snippet conversions.\n\n• Add to the top of converted .cpp files: If you add text for this option, that text will be added to the top of every converted .cpp file. This option does not apply to code snippet conversions.";
            }
            else
            {
                helpMessage = "• Add to the top of converted files: If you add text for this option, that text will be " +
                              $"added to the top of every converted file. This option does not apply to code snippet conversions.";
            }

            // The token examples use VB syntax (#If, #ElseIf) when converting C# to VB and C-style
            // syntax (#if, #elif) otherwise.
            if (InstantVBGlobals.cSharpToVB)
            {
                helpMessage += "\n\n• Omit code regions for these preprocessor tokens: the converter will remove regions of code from the conversion output which are in preprocessor blocks positively conditional on any of these tokens (e.g., #If OMIT Then).\n\n• Copy code unconverted for these preprocessor tokens: the converter will leave regions of code unconverted which are in preprocessor blocks positively conditional on any of these tokens (e.g., #If COPY Then). Any #ElseIf or #Else blocks following the #If section are removed from the conversion output.";
            }
            else
            {
                helpMessage += "\n\n• Omit code regions for these preprocessor tokens: the converter will remove regions of code from the conversion output which are in preprocessor blocks positively conditional on any of these tokens (e.g., #if OMIT).\n\n• Copy code unconverted for these preprocessor tokens: the converter will leave regions of code unconverted which are in preprocessor blocks positively conditional on any of these tokens (e.g., #if COPY). Any #elif or #else blocks following the #if section are removed from the conversion output.";
            }

            // Title is set in the constructor, so it is non-null here; the help window opens
            // modally, owned by this one.
            await new winHelp(Title!, helpMessage).ShowDialog(this);
        }

        private void cmdCancel_Click(object? sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmdOK_Click(object? sender, RoutedEventArgs e)
        {
            // The top-of-file text is saved exactly as typed, so leading and trailing blank lines
            // are kept, while the token lists are trimmed, e.g. " OMIT " becomes "OMIT".
            Options.SavedOptions.AddToTopOfConvertedFiles = txtAddToTopOfFiles.Text;
            Options.SavedOptions.OmitCodeRegionsTokens = txtOmitFromConversionTokens.Text.Trim();
            Options.SavedOptions.CopyCodeUnconvertedTokens = txtCopyUnconvertedTokens.Text.Trim();

            // Set before Close so a caller awaiting the dialog sees OK once it returns.
            MessageBoxResult = MessageButtons.OK;            
            Close();
        }
    }
}
