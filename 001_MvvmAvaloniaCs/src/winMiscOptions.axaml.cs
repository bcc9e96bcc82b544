/*
 * Presents a modal options dialog over the shared Options.MiscOptions and
 * Options.CSharpConversionOptions settings. The constructor copies those settings into a text box,
 * two radio buttons and several checkboxes, and OK writes them back only after the renaming tag
 * passes validation. Cancel closes without touching Options, so Outcome stays Cancel; OK sets
 * Outcome to OK before closing, which lets the caller tell the two paths apart. The
 * handle-creation checkbox depends on the event-wireup checkbox: it is enabled and saved only
 * while that box is checked. Help gathers one description per option and shows them in a winHelp
 * dialog.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System;
using System.Collections.Generic;

namespace Dorbevo
{
    partial class winMiscOptions : Window
    {
		// Some controls will only get an assigned value if that control exists on the visual tree,
		// so pre-assign these "outcomes" to their appropriate values for Cancel as needed.
		public WinOutcome Outcome { get; private set; } = WinOutcome.Cancel;

		public winMiscOptions()
        {
			InitializeComponent();
			// In the designer preview the constructor stops here, so Options is never read and the
			// controls keep their markup defaults.
			if (Design.IsDesignMode)
				return;

			Title = "Miscellaneous Options";
			this.txtConflictRenamingTag.Text = Options.MiscOptions.ConflictRenamingTag;
			// Placing the caret at position 0 shows the start of the tag text rather than its end.
			this.txtConflictRenamingTag.SelectionStart = 0;
			// True checks the suffix button and false checks the prefix button. OK reads only the
			// suffix button, so a checked prefix button is saved as false.
			if (Options.MiscOptions.ConflictRenamingIsSuffix)
				this.optConflictRenamingSuffix.IsChecked = true;
			else
				this.optConflictRenamingPrefix.IsChecked = true;

            this.chkTrimMethodsToVBFunctions.IsChecked = Options.CSharpConversionOptions.ConvertTrimMethodsToVBFunctions;
			this.chkToLowerToUpperToVBFunctions.IsChecked = Options.CSharpConversionOptions.ConvertToUpperAndToLowerMethodsToVBFunctions;
			this.chkToStringToCStr.IsChecked = Options.CSharpConversionOptions.ConvertToStringMethodToVBCStrCast;
			this.chkLengthToLen.IsChecked = Options.CSharpConversionOptions.ConvertStringLengthToVBLen;
			this.chkConvertSystemConvertMethodCalls.IsChecked = Options.CSharpConversionOptions.ConvertSystemConvertMethods;
			this.chkConvertParseMethodCalls.IsChecked = Options.CSharpConversionOptions.ConvertParseMethods;
			this.chkConvertStaticClassesToModules.IsChecked = Options.CSharpConversionOptions.ConvertStaticClassesToModules;
			this.chkKeepConsoleOpenForCommandLineConversions.IsChecked = Options.MiscOptions.KeepConsoleOpenForCommandLineConversions;
			this.chkConvertInitializeComponentEventHandlerWireupsToUseHandles.IsChecked = Options.CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles;
			// When wireups-to-Handles is off, the dependent checkbox is disabled and keeps its
			// markup state. The stored TestForWinformsHandleCreationInEventMethods value is not
			// shown in that case.
			if (Options.CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles)
				this.chkCheckForControlHandleCreation.IsChecked = Options.CSharpConversionOptions.TestForWinformsHandleCreationInEventMethods;
			else
				this.chkCheckForControlHandleCreation.IsEnabled = false;
		}
		private void cmdCancel_Click(object sS, RoutedEventArgs e)
        {
			Close();
        }
        private async void cmdOK_Click(object sS, RoutedEventArgs e)
        {
            // Validation runs on the trimmed text. On failure the error box is awaited, focus
            // returns to the tag field, and the method returns, so the dialog stays open with
            // Options and Outcome unchanged.
            if (!Options.MiscOptions.ConflictRenamingTagIsValid(this.txtConflictRenamingTag.Text.Trim()))
            {
				await MyMethods.ShowErrorMessageBox(this, "Enter a renaming tag identifier.");
				this.txtConflictRenamingTag.Focus();
				return;
			}
			// The trimmed text is what gets stored, so leading and trailing spaces typed by the
			// user never reach the option.
			Options.MiscOptions.ConflictRenamingTag = this.txtConflictRenamingTag.Text.Trim();
			Options.MiscOptions.ConflictRenamingIsSuffix = (bool)this.optConflictRenamingSuffix.IsChecked;

			// Each checkbox's nullable IsChecked is cast straight to bool, which assumes it holds
			// true or false.
			Options.CSharpConversionOptions.ConvertTrimMethodsToVBFunctions = (bool)this.chkTrimMethodsToVBFunctions.IsChecked;
			Options.CSharpConversionOptions.ConvertToUpperAndToLowerMethodsToVBFunctions = (bool)this.chkToLowerToUpperToVBFunctions.IsChecked;
			Options.CSharpConversionOptions.ConvertToStringMethodToVBCStrCast = (bool)this.chkToStringToCStr.IsChecked;
			Options.CSharpConversionOptions.ConvertStringLengthToVBLen = (bool)this.chkLengthToLen.IsChecked;
			Options.CSharpConversionOptions.ConvertSystemConvertMethods = (bool)this.chkConvertSystemConvertMethodCalls.IsChecked;
			Options.CSharpConversionOptions.ConvertParseMethods = (bool)this.chkConvertParseMethodCalls.IsChecked;
			Options.CSharpConversionOptions.ConvertStaticClassesToModules = (bool)this.chkConvertStaticClassesToModules.IsChecked;
			Options.MiscOptions.KeepConsoleOpenForCommandLineConversions = (bool)this.chkKeepConsoleOpenForCommandLineConversions.IsChecked;
			Options.CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles = (bool)this.chkConvertInitializeComponentEventHandlerWireupsToUseHandles.IsChecked;
			// The handle-creation setting is overwritten only when wireups-to-Handles is checked.
			// Otherwise its previously stored value survives, which matches the constructor
			// leaving that checkbox disabled.
			if ((bool)this.chkConvertInitializeComponentEventHandlerWireupsToUseHandles.IsChecked)
				Options.CSharpConversionOptions.TestForWinformsHandleCreationInEventMethods = (bool)this.chkCheckForControlHandleCreation.IsChecked;

			// Outcome becomes OK only after every option has been written, immediately before
			// Close.
			Outcome = WinOutcome.OK;
            Close();
        }
		public async void cmdHelp_Click(object sS, RoutedEventArgs e)
		{
			var info = new List<string>();

			// Each entry starts with a bullet and the option's label. The entries are added in the
			// same order as the settings handled in the constructor.
			info.Add("• Renaming tag for code element conflicts: Instant VB must occasionally rename code elements to avoid conflicts. You can choose your own renaming tag and whether to place it at the beginning or end of the original name when this is necessary.");

			info.Add("• Convert .NET Trim/TrimStart/TrimEnd to the VB Trim/LTrim/RTrim functions: By default Instant VB preserves all .NET method calls, but you have the option of converting the .NET Trim, TrimStart, and TrimEnd methods to the VB Trim, LTrim, and RTrim functions. " +
                "Be aware that the VB methods may not produce identical results in all scenarios.");

			info.Add("• Convert .NET ToLower/ToUpper to the VB LCase/UCase functions: By default Instant VB preserves all .NET method calls, but you have the option of converting the .NET ToLower and ToUpper methods to the VB LCase and UCase functions. " +
				"Be aware that the VB methods may not produce identical results in all scenarios.");

            info.Add("• Convert .NET ToString to the VB CStr cast: By default Instant VB preserves ToString method calls, but you have the option of converting .NET ToString method calls to the VB CStr cast. " +
                "Be aware that this may not produce identical results in all scenarios.");

            info.Add("• Convert .NET String.Length to the VB Len function: By default Instant VB preserves use of String.Length, but you have the option of converting the .NET String.Length method to the VB Len function. " +
                "Be aware that this may not produce identical results in all scenarios.");

			info.Add("• Convert System.Convert method calls to VB casts: By default Instant VB preserves all System.Convert method calls, but you have the option of converting these to the instrinsic VB casts. " +
				"Be aware that the VB casts may not produce identical results in all scenarios.");

			info.Add("• Convert Parse method calls to VB casts: By default Instant VB preserves all of the various type Parse method calls (e.g., Boolean.Parse), but you have the option of converting these to the instrinsic VB casts. " +
				"Be aware that the VB casts may not produce identical results in all scenarios.");

			info.Add("• Convert static classes to modules: By default Instant VB converts a C# static class to a VB Module, but you have the option of converting these to NotInheritable classes with a private constructor to prevent instantiation.");

			info.Add("• Convert InitializeComponent event handler wireups to use 'Handles': By default Instant VB converts event handler wireups in the InitializeComponent method to 'Handles' clauses on the event handler method, but you can choose to convert these using 'AddHandler'.");

            info.Add("• Check for control handle creation in WinForms event methods using 'Handles': By default Instant VB exits event methods using 'Handles' if the WinForms event field is still being initialized in the InitializeComponent method, but you can choose to omit this check.");

			// Entries are joined with a blank line between them. The dialog reuses this window's
			// Title, is owned by this window, and is awaited until it closes.
			await new winHelp(this.Title, string.Join("\n\n", info)).ShowDialog(this);
		}

        /// <summary>
        /// Checking the wireup box enables the dependent checkbox and forces it to true. Unchecking
        /// disables it but leaves its check state as it was; OK then ignores that state.
        /// </summary>
        private void chkConvertInitializeComponentEventHandlerWireupsToUseHandles_CheckedChanged(object sS, RoutedEventArgs e)
        {
            this.chkCheckForControlHandleCreation.IsEnabled = (bool)this.chkConvertInitializeComponentEventHandlerWireupsToUseHandles.IsChecked;
            if ((bool)this.chkConvertInitializeComponentEventHandlerWireupsToUseHandles.IsChecked)
                this.chkCheckForControlHandleCreation.IsChecked = true;
        }
    }
}
