/*
 * Exposes converter settings as static boolean properties, each reading OptionsHelper.GetValue
 * with its own private key and default, and writing through OptionsHelper.SetValue, so the class
 * keeps no state of its own. Three helpers shape converted text. AddSpaceIfNeeded puts a space
 * after the VB comment token when UseSpaceAfterCommentToken is on. ConditionallyAddBlankLines
 * inserts an empty entry into a caller's list of converted lines and moves the caller's cursor.
 * UpdateImportsForPropertyConversion builds a renamed identifier from the MiscOptions
 * conflict-renaming settings.
 */
using System;
using System.Collections.Generic;

namespace Options
{
    public static partial class CSharpConversionOptions
    {
                                /// <summary>
                                /// OptionsHelper is looked up by the key string, not the property
                                /// name, so editing a key value changes which stored entry a
                                /// property reads and writes, even if the property keeps its name.
                                /// </summary>
                                private const string UseSpaceAfterCommentTokenKey = "use_space_after_comment_token";
        public static bool UseSpaceAfterCommentToken
        {
            // Nothing is cached here: every get calls OptionsHelper, so a set made anywhere is
            // seen on the next read, and false is returned whenever OptionsHelper falls back to
            // the default.
            get { return OptionsHelper.GetValue(UseSpaceAfterCommentTokenKey, false); }
            set { OptionsHelper.SetValue(UseSpaceAfterCommentTokenKey, value); }
        }
        
        /// <summary>
        /// Returns the input unchanged unless the option is on, the comment token is found, and the
        /// text does not already begin with the token followed by a space.
        /// </summary>
        public static string AddSpaceIfNeeded(string fromVBCommented)
        {
            if (UseSpaceAfterCommentToken)
            {
                // FindIndex returns -1 when there is no token, and the index > -1 test below keeps
                // Insert from running in that case.
                int index = CodeText.FindIndex(fromVBCommented, Comments.VBCommentToken);
                // The already-spaced test looks only at index 0, while the insertion point comes
                // from the found index. With the one-character apostrophe token, "'note" has index
                // 0 and becomes "' note", while "' note" passes through untouched.
                if (index > -1 && !CodeText.StartsWithAtIndex(fromVBCommented, 0, Comments.VBCommentToken + " ", true, true))
                {
                    return fromVBCommented.Insert(index + Comments.VBCommentToken.Length, " "); // Add space after comment '.
                }
            }

            // Also reached when the option is off or no token is present, so callers always get a
            // usable string back.
            return fromVBCommented;
        }

                private const string OmitByValKey = "omit_byval";
        public static bool OmitByVal
        {
            get { return OptionsHelper.GetValue(OmitByValKey, false); }
            set { OptionsHelper.SetValue(OmitByValKey, value); }
        }

                private const string ArraySpecifierAfterTypeKey = "array_specifier_after_type";
        public static bool UseArraySpecifierAfterType
        {
            get { return OptionsHelper.GetValue(ArraySpecifierAfterTypeKey, false); }
            set { OptionsHelper.SetValue(ArraySpecifierAfterTypeKey, value); }
        }

                private const string ImplicitLineContinuationsKey = "implicit_line_continuations";
        public static bool ImplicitLineContinuations
        {
            // Defaults to true, so the setting is on until something explicitly stores false under
            // this key.
            get { return OptionsHelper.GetValue(ImplicitLineContinuationsKey, true); }
            set { OptionsHelper.SetValue(ImplicitLineContinuationsKey, value); }
        }

                private const string IncludeNextTagsKey = "include_next_tags";
        public static bool IncludeNextTags
        {
            get { return OptionsHelper.GetValue(IncludeNextTagsKey, true); }
            set { OptionsHelper.SetValue(IncludeNextTagsKey, value); }
        }

                private const string UseGenerousLineSpacingKey = "use_generous_line_spacing";
        public static bool UseGenerousLineSpacing
        {
            get { return OptionsHelper.GetValue(UseGenerousLineSpacingKey, false); }
            set { OptionsHelper.SetValue(UseGenerousLineSpacingKey, value); }
        }

        /// <summary>
        /// Adds at most one blank entry. This happens only when the trimmed VB statement is exactly
        /// "{" and the converted entries on both sides of index exist and are not blank or
        /// whitespace.
        /// </summary>
        public static void ConditionallyAddBlankLines(string fromVbStatements, List<string> converted, int index, ref int lastConvertedIndex)
        {
            // The && chain short-circuits, and the bounds tests sit before the indexers they
            // guard. For index 0 the index > 0 test fails before converted[-1] is read, and for
            // the last index converted[index + 1] is never read.
            if (fromVbStatements.Trim() == "{"
                    && index < converted.Count - 1
                    && !string.IsNullOrWhiteSpace(converted[index + 1])
                    && index > 0
                    && !string.IsNullOrWhiteSpace(converted[index - 1]))
                {
                    // The cursor is advanced first, so it ends up pointing at the blank entry just
                    // inserted. For example, a cursor of 4 becomes 5, "" goes in at 5, and the old
                    // entry at 5 shifts to 6.
                    lastConvertedIndex++;
                    // The insert position comes from lastConvertedIndex, not index. List.Insert
                    // throws ArgumentOutOfRangeException if the advanced cursor is greater than
                    // converted.Count.
                    converted.Insert(lastConvertedIndex, "");
                }
        }

                private const string UseAsNewKey = "use_as_new";
        public static bool UseAsNew
        {
            get { return OptionsHelper.GetValue(UseAsNewKey, true); }
            set { OptionsHelper.SetValue(UseAsNewKey, value); }
        }

                private const string UseImplicitArrayCreationKey = "use_implicit_array_creation";
        public static bool UseImplicitArrayCreation
        {
            get { return OptionsHelper.GetValue(UseImplicitArrayCreationKey, true); }
            set { OptionsHelper.SetValue(UseImplicitArrayCreationKey, value); }
        }

                private const string SingleLineIfStatementsKey = "single_line_if_statements";
        public static bool SingleLineIfStatements
        {
            get { return OptionsHelper.GetValue(SingleLineIfStatementsKey, false); }
            set { OptionsHelper.SetValue(SingleLineIfStatementsKey, value); }
        }

                private const string OmitParenthesesOnDefaultConstructorCallsKey = "omit_parentheses_on_default_constructor_calls";
        public static bool OmitParenthesesOnDefaultConstructorCalls
        {
            get { return OptionsHelper.GetValue(OmitParenthesesOnDefaultConstructorCallsKey, false); }
            set { OptionsHelper.SetValue(OmitParenthesesOnDefaultConstructorCallsKey, value); }
        }

                private const string ConvertInitializeComponentEventWireupsToHandlesKey = "convert_initializecomponent_event_wireups_to_handles";
        public static bool ConvertInitializeComponentEventWireupsToHandles
        {
            get { return OptionsHelper.GetValue(ConvertInitializeComponentEventWireupsToHandlesKey, true); }
            set { OptionsHelper.SetValue(ConvertInitializeComponentEventWireupsToHandlesKey, value); }
        }

                private const string IncludeProjectsOutsideOfSolutionFolderKey = "include_projects_outside_of_solution_folder";
        public static bool IncludeProjectsOutsideOfSolutionFolder
        {
            get { return OptionsHelper.GetValue(IncludeProjectsOutsideOfSolutionFolderKey, true); }
            set { OptionsHelper.SetValue(IncludeProjectsOutsideOfSolutionFolderKey, value); }
        }

                /// <summary>
                /// Builds the tag plus "Property" name in one of three ways. In suffix mode it is
                /// appended to the end. Otherwise it is placed in front, after dropping a leading
                /// '@', the C# verbatim-identifier marker.
                /// </summary>
                internal static string UpdateImportsForPropertyConversion(string imports)
                {
                    // In suffix mode the '@' check is skipped, so "@class" keeps its '@' and gets
                    // the tag and "Property" appended after "class".
                    if (MiscOptions.ConflictRenamingIsSuffix)
                    {
                        return imports + MiscOptions.ConflictRenamingTag + "Property";
                    }
                    else if (imports.StartsWith('@'))
                    {
                        // Substring(1) removes only the first '@'. For "@class" the result is the
                        // tag, then "Property", then "class".
                        return MiscOptions.ConflictRenamingTag + "Property" + imports.Substring(1);
                    }
                    else
                    {
                        // With no leading '@', the whole input follows the tag and "Property". An
                        // empty input yields just the tag and "Property".
                        return MiscOptions.ConflictRenamingTag + "Property" + imports;
                    }
                }

                private const string ReproduceProjectIntegerOverflowSettingKey = "reproduce_project_integer_overflow_setting";
        public static bool ReproduceProjectIntegerOverflowSetting
        {
            // Defaults to true, like most of the project-level settings below. Each default here
            // is independent of the others.
            get { return OptionsHelper.GetValue(ReproduceProjectIntegerOverflowSettingKey, true); }
            set { OptionsHelper.SetValue(ReproduceProjectIntegerOverflowSettingKey, value); }
        }
        
                private const string UseCSharpDefaultNamespaceAsVBRootNamespaceKey = "use_csharp_default_namespace_as_vb_root_namespace";
        public static bool UseCSharpDefaultNamespaceAsVBRootNamespace
        {
            get { return OptionsHelper.GetValue(UseCSharpDefaultNamespaceAsVBRootNamespaceKey, false); }
            set { OptionsHelper.SetValue(UseCSharpDefaultNamespaceAsVBRootNamespaceKey, value); }
        }

                                        private const string TestForWinformsHandleCreationInEventMethodsKey = "test_for_winforms_handle_creation_in_event_methods";
        public static bool TestForWinformsHandleCreationInEventMethods
        {
            // Defaults to true. The value is read straight from OptionsHelper on each access, with
            // no check against other options.
            get { return OptionsHelper.GetValue(TestForWinformsHandleCreationInEventMethodsKey, true); }
            set { OptionsHelper.SetValue(TestForWinformsHandleCreationInEventMethodsKey, value); }
        }

                private const string NullableShortSyntaxKey = "nullable_short_syntax";
        public static bool NullableShortSyntax
        {
            // Defaults to true, while NullableTokenAfterType below defaults to false. The two are
            // stored under separate keys, and neither setter touches the other's value.
            get { return OptionsHelper.GetValue(NullableShortSyntaxKey, true); }
            set { OptionsHelper.SetValue(NullableShortSyntaxKey, value); }
        }

                private const string NullableTokenAfterTypeKey = "nullable_token_after_type";
        public static bool NullableTokenAfterType
        {
            get { return OptionsHelper.GetValue(NullableTokenAfterTypeKey, false); }
            set { OptionsHelper.SetValue(NullableTokenAfterTypeKey, value); }
        }

                private const string AddProjectLevelImportsKey = "add_project_level_imports";
        public static bool AddProjectLevelImports
        {
            get { return OptionsHelper.GetValue(AddProjectLevelImportsKey, true); }
            set { OptionsHelper.SetValue(AddProjectLevelImportsKey, value); }
        }

                private const string OmitParenthesesOnPropertyDeclarationsKey = "omit_parentheses_on_property_declarations";
        public static bool OmitParenthesesOnPropertyDeclarations
        {
            get { return OptionsHelper.GetValue(OmitParenthesesOnPropertyDeclarationsKey, true); }
            set { OptionsHelper.SetValue(OmitParenthesesOnPropertyDeclarationsKey, value); }
        }

                private const string StartLinqQueriesOnNewLineKey = "start_linq_queries_on_new_line";
        public static bool StartLinqQueriesOnNewLine
        {
            get { return OptionsHelper.GetValue(StartLinqQueriesOnNewLineKey, false); }
            set { OptionsHelper.SetValue(StartLinqQueriesOnNewLineKey, value); }
        }

                private const string BreakLinqQueriesOnKeywordsKey = "break_linq_queries_on_keywords";
        public static bool BreakLinqQueriesOnKeywords
        {
            get { return OptionsHelper.GetValue(BreakLinqQueriesOnKeywordsKey, true); }
            set { OptionsHelper.SetValue(BreakLinqQueriesOnKeywordsKey, value); }
        }

                private const string ConvertTrimMethodsToVBFunctionsKey = "convert_trim_methods_to_vb_functions";
        public static bool ConvertTrimMethodsToVBFunctions
        {
            get { return OptionsHelper.GetValue(ConvertTrimMethodsToVBFunctionsKey, false); }
            set { OptionsHelper.SetValue(ConvertTrimMethodsToVBFunctionsKey, value); }
        }

                private const string ConvertToUpperAndToLowerMethodsToVBFunctionsKey = "convert_tolower_and_toupper_methods_to_vb_functions";
        public static bool ConvertToUpperAndToLowerMethodsToVBFunctions
        {
            get { return OptionsHelper.GetValue(ConvertToUpperAndToLowerMethodsToVBFunctionsKey, false); }
            set { OptionsHelper.SetValue(ConvertToUpperAndToLowerMethodsToVBFunctionsKey, value); }
        }

                private const string ConvertToStringMethodToVBCStrCastKey = "convert_tostring_method_to_vb_cstr_cast";
        public static bool ConvertToStringMethodToVBCStrCast
        {
            get { return OptionsHelper.GetValue(ConvertToStringMethodToVBCStrCastKey, false); }
            set { OptionsHelper.SetValue(ConvertToStringMethodToVBCStrCastKey, value); }
        }

                private const string ConvertStringLengthToVBLenKey = "convert_string_length_to_vb_len";
        public static bool ConvertStringLengthToVBLen
        {
            get { return OptionsHelper.GetValue(ConvertStringLengthToVBLenKey, false); }
            set { OptionsHelper.SetValue(ConvertStringLengthToVBLenKey, value); }
        }

                /// <summary>
                /// This key contains a dot, unlike the others. It is passed to OptionsHelper
                /// exactly as written.
                /// </summary>
                private const string ConvertSystemConvertMethodsKey = "convert_system.convert_methods";
        public static bool ConvertSystemConvertMethods
        {
            get { return OptionsHelper.GetValue(ConvertSystemConvertMethodsKey, false); }
            set { OptionsHelper.SetValue(ConvertSystemConvertMethodsKey, value); }
        }

                private const string ConvertParseMethodsKey = "convert_parse_methods";
        public static bool ConvertParseMethods
        {
            get { return OptionsHelper.GetValue(ConvertParseMethodsKey, false); }
            set { OptionsHelper.SetValue(ConvertParseMethodsKey, value); }
        }
    
                private const string ConvertStaticClassesToModulesKey = "convert_static_classes_to_modules";
        public static bool ConvertStaticClassesToModules
        {
            // Defaults to true. Like every property in this class, assigning a value only forwards
            // it to OptionsHelper.SetValue under this key.
            get { return OptionsHelper.GetValue(ConvertStaticClassesToModulesKey, true); }
            set { OptionsHelper.SetValue(ConvertStaticClassesToModulesKey, value); }
        }
    }
}
