/*
 * Converts a solution or a single project between Visual Basic and C# on disk. ConvertSolution
 * rewrites the solution file through ConvertSolutionFile, which collects each project's path and
 * target folder, and then calls ConvertProject once per project. ConvertProject resets shared
 * state and resolves the project file into parallel lists of code files, support files and linked
 * files. It converts the code files behind a wait dialog and writes the project file. It then
 * rewrites the support files, copies linked and remaining files, and clears the shared converter
 * singleton when the project ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Dorbevo;

internal static class InstantVBConvertProject
{
	/// <summary>
	/// Builds the output path for a converted code file. The source extension in filePathSource is
	/// swapped for the target extension, and the result is appended after targetRootDir and, when
	/// given, targetDir. An empty targetDir puts the file straight under the root and creates
	/// nothing. Otherwise the folder is created only when createDir is true.
	/// </summary>
	public static string CreateTargetPath(string filePathSource, string targetRootDir, string targetDir, bool createDir)
	{
		string fileName = CodeText.ReplaceText(filePathSource, InstantVBGlobals.SourceFileExt, InstantVBGlobals.TargetFileExt, true, false);
		// In a WPF project the application code-behind has a different name in each language. The
		// test runs after the extension swap, so it looks for the already renamed
		// 'Application.xaml.cs' or 'App.xaml.vb'. A match replaces fileName with just the new bare
		// name.
		if (LorriVik.GeneralConverter.Instance.IsWpfProject)
		{
			if (InstantVBGlobals.vbToCSharp)
			{
				if (StringUtils.Contains(fileName, "Application.xaml.cs"))
				{
					fileName = "App.xaml.cs";
				}
			}
			else if (InstantVBGlobals.cSharpToVB && StringUtils.Contains(fileName, "App.xaml.vb"))
			{
				fileName = "Application.xaml.vb";
			}
		}

		if (String.IsNullOrEmpty(targetDir))
		{
			return targetRootDir + Path.DirectorySeparatorChar + fileName;
		}
		string targetPath = targetRootDir + Path.DirectorySeparatorChar + targetDir;
		if (createDir && !Directory.Exists(targetPath))
		{
			Directory.CreateDirectory(targetPath);
		}

		return targetPath + Path.DirectorySeparatorChar + fileName;
	}

	/// <summary>
	/// Converts one project file and the rest of its folder into targetDir, and writes the
	/// converted project to targetProjectPath. The result carries the converted code-file count,
	/// the web URL path taken from a .webinfo file, and IsLegacyProject. Callers check
	/// IsLegacyProject first, because a legacy project returns before anything is written.
	/// solutionProjectNames and externalProjects come from ConvertSolution and are passed on to the
	/// project-file conversion.
	/// </summary>
	public static async Task<ProjectConversion.ConversionResult> ConvertProject(string sourceDir, string sourceProjectPath, string targetDir, string targetProjectPath, bool partOfSolution, bool silent, List<string> solutionProjectNames = null, List<string> externalProjects = null)
	{
		ProjectConversion.ConversionResult result = new ProjectConversion.ConversionResult();
		// The start directories are globals used by other conversion code. A solution run
		// overwrites them for each project and sets them back once all projects are done.
		InstantVBGlobals.targetStartDir = targetDir;
		InstantVBGlobals.sourceStartDir = sourceDir;
		// History, the symbol table and the converter's project state are shared singletons.
		// Resetting them first keeps symbols and settings from a previous project out of this one.
		ConversionHistory.Reset();
		SymbolTable.Instance.Reset();
		LorriVik.GeneralConverter.Instance.ResetProjectState();

		FileInfo projectFile = new FileInfo(sourceProjectPath);
		string sourceNameWOutExt = "";
		// The project name without its extension is used for the project-file conversion and the
		// notes dialog title. It stays empty when the file name does not end with the source
		// project extension.
		if (StringUtils.EndsWithIgnoreCase(projectFile.Name, InstantVBGlobals.SourceProjectFileExt))
		{
			sourceNameWOutExt = projectFile.Name.Substring(0, projectFile.Name.Length - InstantVBGlobals.SourceProjectFileExt.Length);
		}

		// Each file list has a partner directory list filled in the same order. Entry i of a
		// directory list is the subfolder under the target folder for file i, and an empty string
		// means the target folder itself. Every Add to a file list needs a matching Add to its
		// partner.
		List<string> sourceFiles = new List<string>();
		List<string> sourceFileDirs = new List<string>();
		List<string> filesToCopy = new List<string>();
		List<string> filesToCopyDir = new List<string>();
		List<string> linkedFiles = new List<string>();
		List<string> linkedFileDirs = new List<string>();

		string projectContent;
		Encoding encoding;
		// This encoding is reused when the converted project file is written, so the output keeps
		// the source file's encoding.
		FileSystemIO.ReadAllText(sourceProjectPath, out projectContent, out encoding);

		string projectSettings;
		ProjectConversion.ResolveProjectFile(sourceDir, projectContent, out projectSettings, sourceFiles, sourceFileDirs, filesToCopy, filesToCopyDir, linkedFiles, linkedFileDirs, out result.IsLegacyProject);
		// A legacy project returns here with nothing written and ConvertedCount left at its
		// default.
		if (result.IsLegacyProject)
		{
			return result;
		}

		List<string> webConfigMessages;
		// A web.config anywhere under the source folder, or any .aspx file, marks the project as a
		// web site project for the later conversion steps.
		bool webConfigFound = ReadWebConfigReferences(sourceDir, out webConfigMessages);
		if (webConfigFound)
		{
			foreach (string message in webConfigMessages)
			{
				await MainWindow.ShowMessage(message);
			}
		}
		if (webConfigFound || FileSystemIO.FilesExist(sourceDir, "*.aspx"))
		{
			LorriVik.GeneralConverter.Instance.MarkAsWebSiteProject();
		}

		string userFilePath = sourceProjectPath + ".user";
		// Both checks may prompt or report to the user. A false result ends the conversion with
		// nothing written.
		if (!await ProjectConversion.ResolveProjectAssembliesAsync(sourceDir, projectSettings, userFilePath, silent, sourceProjectPath))
		{
			return result;
		}
		if (!await ProjectConversion.CheckLinkedFileTargetAsync(targetDir, sourceFiles, sourceDir, sourceFileDirs))
		{
			return result;
		}

		// From here on, the finally block clears the converter on every exit, including the cancel
		// return.
		try
		{
			// The .user file, the .webinfo file and the top-level .config files are queued with an
			// empty subfolder, so ConvertSupportFiles writes them directly into targetDir. A
			// config file that is already listed is not added twice.
			if (File.Exists(userFilePath))
			{
				filesToCopy.Add(userFilePath);
				filesToCopyDir.Add("");
			}
			string webInfoPathName = sourceProjectPath + ".webinfo";
			if (File.Exists(webInfoPathName))
			{
				filesToCopy.Add(webInfoPathName);
				filesToCopyDir.Add("");
			}
			string[] configFiles = Directory.GetFiles(sourceDir, "*.config");
			if (configFiles != null)
			{
				for (int i = 0; i < configFiles.Length; i++)
				{
					if (!filesToCopy.Contains(configFiles[i]))
					{
						filesToCopy.Add(configFiles[i]);
						filesToCopyDir.Add("");
					}
				}
			}

			string rootNamespace = "";
			// RootNamespace is found by plain text search, not XML parsing, and only the first
			// occurrence counts. For example, '<RootNamespace> MyApp </RootNamespace>' yields
			// 'MyApp'. Without a closing tag the value stays empty.
			int pos = StringUtils.IndexOfOrdinal(projectSettings, "<RootNamespace>");
			if (pos > -1)
			{
				int epos = StringUtils.IndexOfOrdinal(projectSettings, "</RootNamespace>", pos);
				if (epos > -1)
				{
					int start = pos + "<RootNamespace>".Length;
					rootNamespace = projectSettings.Substring(start, epos - start).Trim();
				}
			}

			// Project settings are loaded only when the option asks for them and they are not
			// loaded yet. Once loaded, they are applied to the raw project content before the
			// project file is converted.
			if (Options.CSharpConversionOptions.UseProjectSettings && !LorriVik.GeneralConverter.Instance.ProjectSettingsLoaded)
			{
				LorriVik.GeneralConverter.Instance.LoadProjectSettings(projectSettings);
			}
			if (LorriVik.GeneralConverter.Instance.ProjectSettingsLoaded)
			{
				ProjectSettings.Apply(projectContent);
			}
			// projectContent is rewritten in place here. The StartupObject replacement below edits
			// this converted text, which is written to disk only after the code files are
			// converted.
			LorriVik.GeneralConverter.Instance.ConvertProjectFile(sourceNameWOutExt, ref projectContent, partOfSolution, solutionProjectNames, externalProjects, rootNamespace);

			if (sourceFiles.Count > 0)
			{
				// XAML files in the copy list are read first, so their classes are registered with
				// the converter before any code file is converted.
				for (int i = 0; i < filesToCopy.Count; i++)
				{
					if (StringUtils.EndsWithIgnoreCase(Path.GetFileName(filesToCopy[i]), ".xaml"))
					{
						string xamlContent;
						FileSystemIO.ReadAllText(filesToCopy[i], out xamlContent);
						LorriVik.GeneralConverter.Instance.AddXamlClass(xamlContent);
					}
				}

				ProjectCodeConverter conversionLogic = new ProjectCodeConverter(sourceFiles, sourceDir, targetDir, sourceFileDirs, false);
				// The code conversion runs on a worker thread while the wait dialog is shown
				// modally over the main window. Awaiting ShowDialog waits until the dialog closes.
				await new winWait("Converting...", "", true, async () => await Task.Run(() => conversionLogic.ConvertAsync())).ShowDialog(MainWindow.Instance);

				// On cancel nothing further is written: the project file, the support files and
				// the copied files are all skipped.
				if (AppCore.CancelRequested)
				{
					return result;
				}
				result.ConvertedCount = conversionLogic.ConvertedCount;
				if (LorriVik.GeneralConverter.Instance.StartupObject.Length > 0)
				{
					// When the code conversion found a startup object, the 'Sub Main' entry in the
					// converted project is replaced with that object's name.
					projectContent = projectContent.Replace("<StartupObject>Sub Main</StartupObject>", "<StartupObject>" + LorriVik.GeneralConverter.Instance.StartupObject + "</StartupObject>");
				}
				InstantVBOper.ExportMappingFile(conversionLogic);
			}
			else
			{
				await MainWindow.ShowMessage("No " + InstantVBGlobals.SourceFileExt + " code files were found for the project (" + Path.GetFileName(sourceProjectPath) + ").");
			}

			// The project file is written even when no code files were found; in that case the
			// message above is the only notice.
			FileSystemIO.WriteAllText(targetProjectPath, projectContent, encoding);
			ConvertSupportFiles(filesToCopy, targetDir, sourceDir, filesToCopyDir, out result.WebUrlPath);

			if (linkedFiles.Count > 0)
			{
				CopyFiles(linkedFiles, targetDir, linkedFileDirs);
			}

			// Every file under the source folder that the code, support and linked lists did not
			// already handle is copied unchanged.
			CopyRemainingFiles(sourceDir, targetDir, sourceFiles, filesToCopy, linkedFiles);

			// Notes about skipped designer files are gathered into one dialog. The advice on
			// regenerating a file differs between SDK-style and older project formats.
			if (!silent && LorriVik.GeneralConverter.Instance.ProjectSpecialFilesEncountered.Count > 0)
			{
				string warnings = "";
				string dsign = InstantVBGlobals.TargetFileExt;
				foreach (ProjectSpecialFile item in LorriVik.GeneralConverter.Instance.ProjectSpecialFilesEncountered)
				{
					switch (item)
					{
						case ProjectSpecialFile.ResourceDesignerFile:
							warnings += "\n\n• Resources.Designer files are not included in the conversion output since they are auto-generated.";
							if (LorriVik.GeneralConverter.Instance.IsSdkStyleProject)
							{
								warnings += " To auto-generate a Resources.Designer" + dsign + " file, save the resx file.";
							}
							else
							{
								warnings += " To auto-generate a Resources.Designer" + dsign + " file, right-click on the resx file and select 'Run Custom Tool'.";
							}
							break;
						case ProjectSpecialFile.SettingsDesignerFile:
							warnings += "\n\n• Settings.Designer files are not included in the conversion output since they are auto-generated.";
							if (LorriVik.GeneralConverter.Instance.IsSdkStyleProject)
							{
								warnings += " To auto-generate a Settings.Designer" + dsign + " file, save the Settings.settings file.";
							}
							else
							{
								warnings += " To auto-generate a Settings.Designer" + dsign + " file, right-click on the Settings.settings file and select 'Run Custom Tool'.";
							}
							break;
					}
				}

				if (warnings.Length > 0)
				{
					// Every note starts with a blank-line separator, so trimming the start removes
					// the first one.
					warnings = warnings.TrimStart();
					await new winHelp("Project Conversion Notes for " + sourceNameWOutExt, warnings).ShowDialog(MainWindow.Instance);
				}
			}

			ConversionHistory.ProjectConverted(targetProjectPath);
		}
		finally
		{
			// Runs even on the cancel return, so converter state does not carry into the next
			// project of a solution.
			LorriVik.GeneralConverter.Instance.Clear();
		}

		return result;
	}

	/// <summary>
	/// Converts every project listed in a solution file and writes the converted solution into
	/// targetDir. It returns false on a missing solution, a rejected target folder, a declined
	/// overwrite, a legacy project or a cancel. A project file that does not exist is reported and
	/// skipped. An incomplete conversion is reported, but the loop goes on.
	/// </summary>
	public static async Task<bool> ConvertSolution(string solutionFilePath, string targetDir, bool silent)
	{
		if (solutionFilePath.Length == 0)
		{
			await MainWindow.ShowMessage("Select a solution to convert.");
			MainWindow.Instance.FocusOnProjectSource();
			return false;
		}
		if (!File.Exists(solutionFilePath))
		{
			await MainWindow.ShowMessage("The solution specified does not exist.");
			MainWindow.Instance.FocusOnProjectSource();
			return false;
		}

		FileInfo solutionFile = new FileInfo(solutionFilePath);
		string solutionDir = solutionFile.DirectoryName;
		string solutionOut = targetDir + Path.DirectorySeparatorChar + solutionFile.Name;
		string errorMessage;
		// ValidateTargetDirectory supplies the message shown when the target folder is rejected.
		// Focus then moves to the target box so the user can correct it.
		if (!FileSystemIO.ValidateTargetDirectory(targetDir, solutionDir, out errorMessage))
		{
			await MainWindow.ShowMessage(errorMessage);
			MainWindow.Instance.FocusOnTarget();
			return false;
		}
		if (File.Exists(solutionOut))
		{
			if (!await AppUI.Confirm("The converted " + InstantVBGlobals.TargetLanguage + " solution has already been written to the target directory. Overwrite these files with a new conversion?"))
			{
				return false;
			}
		}

		// Solution conversion stays disabled for the whole run. The finally block re-enables it on
		// every exit, including the early returns inside the loop.
		MainWindow.Instance.SolutionConversionEnabled = false;
		try
		{
			string solutionContent;
			Encoding encoding;
			FileSystemIO.ReadAllText(solutionFilePath, out solutionContent, out encoding);

			List<string> projectPaths = new List<string>();
			List<string> projectDirs = new List<string>();
			List<string> externalProjects = new List<string>();
			// Rewrites solutionContent and fills projectPaths and projectDirs as parallel lists.
			// projectPaths holds source paths relative to the solution folder, and projectDirs
			// holds the target subfolders.
			ConvertSolutionFile(ref solutionContent, projectPaths, projectDirs, externalProjects);

			List<string> projectFileNames = new List<string>();
			// Each project conversion receives only bare file names, so 'Lib\Lib.vbdproj'
			// contributes 'Lib.vbdproj'.
			foreach (string projectPath in projectPaths)
			{
				string projectFileName;
				int separatorPos = StringUtils.LastIndexOfPathSeparator(projectPath, -1);
				if (separatorPos > -1)
				{
					projectFileName = projectPath.Substring(separatorPos + 1);
				}
				else
				{
					projectFileName = projectPath;
				}
				projectFileNames.Add(projectFileName);
			}

			// The converted solution is written before any project is converted, so a later cancel
			// leaves this file in place.
			FileSystemIO.WriteAllText(solutionOut, solutionContent, encoding);

			int startTicks = Environment.TickCount;
			int convertedCount = 0;
			ConversionNotes.ResetTotals();
			for (int i = 0; i < projectPaths.Count; i++)
			{
				string sourceProjectPath = Path.Combine(solutionDir, projectPaths[i]);
				if (File.Exists(sourceProjectPath))
				{
					string targetProjectDir;
					// An empty project dir means the project sits beside the solution, so its
					// output goes directly into targetDir.
					if (projectDirs[i].Length > 0)
					{
						targetProjectDir = Path.Combine(targetDir, projectDirs[i]);
					}
					else
					{
						targetProjectDir = targetDir;
					}

					FileInfo projectFile = new FileInfo(sourceProjectPath);
					// The target project name first swaps the source project extension for the
					// target one. It then swaps between the '.vbdproj' and '.csdproj' forms, which
					// the first replacement does not cover.
					string targetProjectPath = Path.Combine(targetProjectDir, CodeText.ReplaceText(projectFile.Name, InstantVBGlobals.SourceProjectFileExt, InstantVBGlobals.TargetProjectFileExt, false, false));
					if (InstantVBGlobals.cSharpToVB)
					{
						targetProjectPath = CodeText.ReplaceText(targetProjectPath, ".csdproj", ".vbdproj", false, false);
					}
					else
					{
						targetProjectPath = CodeText.ReplaceText(targetProjectPath, ".vbdproj", ".csdproj", false, false);
					}
					if (!Directory.Exists(targetProjectDir))
					{
						Directory.CreateDirectory(targetProjectDir);
					}

					// Every project receives the full list of project file names and the external
					// projects gathered from the solution file.
					ProjectConversion.ConversionResult convResult = await ConvertProject(projectFile.DirectoryName, sourceProjectPath, targetProjectDir, targetProjectPath, true, silent, projectFileNames, externalProjects);
					if (convResult.IsLegacyProject)
					{
						await MainWindow.ShowMessage(ProjectConversion.LegacyProjectMessage);
						return false;
					}
					convertedCount += convResult.ConvertedCount;
					if (AppCore.CancelRequested)
					{
						await MainWindow.ShowMessage(ConversionMessages.CancelledMessage);
						return false;
					}
					if (AppCore.ConversionIncomplete)
					{
						await MainWindow.ShowMessage(ConversionMessages.IncompleteMessage);
					}
				}
				else
				{
					await MainWindow.ShowMessage("The project file " + sourceProjectPath + " was not found.");
				}
			}

			// ConvertProject left the start directories pointing at the last project, so they are
			// set back to the solution-level folders.
			InstantVBGlobals.targetStartDir = targetDir;
			InstantVBGlobals.sourceStartDir = solutionDir;

			// The free-edition notice appears only after something was converted. It appears at
			// most once, because the flag is cleared before the dialog is shown.
			if (convertedCount > 0 && Licensing.IsFreeEdition && Licensing.ShowFreeEditionNag)
			{
				Licensing.ShowFreeEditionNag = false;
				await new winFreeEditionNag().ShowDialog(MainWindow.Instance);
			}

			await MainWindow.ShowMessage(ConversionMessages.CompletedMessage(startTicks, convertedCount));

			// The three note totals gathered since ResetTotals, across all projects, are stored
			// with this run in the history.
			int firstTotal = 0;
			int secondTotal = 0;
			int thirdTotal = 0;
			ConversionNotes.GetTotals(ref firstTotal, ref secondTotal, ref thirdTotal);
			ConversionHistory.AddHistoryRow(solutionFilePath, targetDir, firstTotal, secondTotal, thirdTotal);
		}
		finally
		{
			MainWindow.Instance.SolutionConversionEnabled = true;
		}

		return true;
	}

	/// <summary>
	/// Copies each file into targetDir, or into its subfolder from the parallel filesToCopyDir
	/// list, creating the subfolder when needed. Only the file name is kept, so the listed
	/// subfolder replaces the file's own source folder.
	/// </summary>
	private static void CopyFiles(List<string> filesToCopy, string targetDir, List<string> filesToCopyDir)
	{
		if (filesToCopy.Count > 0)
		{
			for (int i = 0; i < filesToCopy.Count; i++)
			{
				string sourcePath = filesToCopy[i];
				FileInfo fileInfo = new FileInfo(sourcePath);
				string targetPath;
				string subDir = filesToCopyDir[i];
				if (String.IsNullOrEmpty(subDir))
				{
					targetPath = targetDir + Path.DirectorySeparatorChar + fileInfo.Name;
				}
				else
				{
					string targetSubDir = targetDir + Path.DirectorySeparatorChar + subDir;
					targetPath = targetSubDir + Path.DirectorySeparatorChar + fileInfo.Name;
					if (!Directory.Exists(targetSubDir))
					{
						Directory.CreateDirectory(targetSubDir);
					}
				}
				FileSystemIO.CopyFile(sourcePath, targetPath);
			}
		}
	}

	/// <summary>
	/// Copies every file under sourceDir that is not in any of the three lists, compared
	/// case-insensitively, and that FileSystemIO does not exclude. The first occurrence of
	/// sourceDir in the path is replaced with targetDir. For example, 'C:\Src\img\a.png' with
	/// sourceDir 'C:\Src' and targetDir 'D:\Out' becomes 'D:\Out\img\a.png'.
	/// </summary>
	private static void CopyRemainingFiles(string sourceDir, string targetDir, List<string> sourceFiles, List<string> filesToCopy, List<string> linkedFiles)
	{
		List<string> allFiles = new List<string>();
		FileSystemIO.FindFiles(sourceDir, "*.*", allFiles, false);
		for (int i = 0; i < allFiles.Count; i++)
		{
			string sourcePath = allFiles[i];
			if (!ListFunctions.ContainsIgnoreCase(sourceFiles, sourcePath) && !ListFunctions.ContainsIgnoreCase(filesToCopy, sourcePath) && !ListFunctions.ContainsIgnoreCase(linkedFiles, sourcePath) && !FileSystemIO.IsExcludedFile(sourcePath))
			{
				// A file whose path does not contain sourceDir is skipped.
				int pos = StringUtils.IndexOfOrdinal(sourcePath, sourceDir);
				if (pos > -1)
				{
					string targetPath = StringUtils.ReplaceRange(sourcePath, pos, sourceDir.Length, targetDir);
					// If the mapped path still contains the source path, as when targetDir equals
					// sourceDir, the copy would land on the file itself, so it is skipped.
					if (!StringUtils.Contains(targetPath, allFiles[i]))
					{
						FileInfo targetFile = new FileInfo(targetPath);
						// Creates the target folder, including any missing parents, before
						// copying.
						targetFile.Directory.Create();
						FileSystemIO.CopyFile(sourcePath, targetPath);
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans every web.config under sourceDir and registers two kinds of entries with the
	/// converter. These are the 'add namespace' imports and the framework or runtime assemblies
	/// named in 'add assembly' entries. Returns true when at least one web.config was found, which
	/// ConvertProject uses to mark a web site project.
	/// </summary>
	private static bool ReadWebConfigReferences(string sourceDir, out List<string> messages)
	{
		messages = new List<string>();
		List<string> webConfigFiles = new List<string>();
		FileSystemIO.FindFiles(sourceDir, "web.config", webConfigFiles, false);
		if (webConfigFiles.Count > 0)
		{
			foreach (string webConfigFile in webConfigFiles)
			{
				if (File.Exists(webConfigFile))
				{
					string fileContents;
					FileSystemIO.ReadAllText(webConfigFile, out fileContents);

					int pos = -1;
					// Each search restarts one character past the previous hit. The value start
					// lands on the opening quote, so the quoted value is returned and its quotes
					// are stripped: 'add namespace="System.Web"' yields 'System.Web'.
					while ((pos = CodeText.IndexOfString(fileContents, "add namespace=\"", pos + 1, false)) > -1)
					{
						int valueStart = pos + "add namespace=".Length;
						string importedNamespace = CodeText.GetFirstQuotedString(fileContents.Substring(valueStart));
						importedNamespace = importedNamespace.Substring(1, importedNamespace.Length - 2);
						LorriVik.GeneralConverter.Instance.AddImportedNamespace(importedNamespace);
					}

					// An exception while reading assembly entries ends the assembly scan for this
					// file only. Namespaces already registered stay.
					try
					{
						int assemblyPos = -1;
						while ((assemblyPos = CodeText.IndexOfString(fileContents, "add assembly=\"", assemblyPos + 1, false)) > -1)
						{
							int valueStart = assemblyPos + "add assembly=".Length;
							string assemblyValue = CodeText.GetFirstQuotedString(fileContents.Substring(valueStart));
							assemblyValue = assemblyValue.Substring(1, assemblyValue.Length - 2);
							string assemblyName = ReflectionHelper.GetShortAssemblyName(assemblyValue);
							string replacement;
							// Only shared-framework or runtime assemblies are recorded. The checks
							// may rewrite assemblyName by ref, and the rewritten name is what gets
							// added, once.
							if (AssemblyResolution.IsSharedFrameworkAssembly(ref assemblyName, out replacement) || AssemblyResolution.IsRuntimeAssembly(ref assemblyName))
							{
								if (!LorriVik.GeneralConverter.Instance.SystemAssemblies.Contains(assemblyName))
								{
									LorriVik.GeneralConverter.Instance.SystemAssemblies.Add(assemblyName);
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rewrites each support file for the target language and writes it into targetDir or its
	/// listed subfolder, keeping the source encoding. The file-name ending chooses the conversion,
	/// matched case-insensitively except for .shproj and .projitems. Other files only get their
	/// folder paths changed. webUrlPath is set from a .webinfo file in the list.
	/// </summary>
	private static void ConvertSupportFiles(List<string> filesToCopy, string targetDir, string sourceDir, List<string> filesToCopyDir, out string webUrlPath)
	{
		webUrlPath = "";
		string fileName = "";
		string targetPath = "";
		for (int i = 0; i < filesToCopy.Count; i++)
		{
			fileName = Path.GetFileName(filesToCopy[i]);
			string subDir = filesToCopyDir[i];
			string fileContents;
			Encoding encoding;
			if (String.IsNullOrEmpty(subDir))
			{
				targetPath = targetDir + Path.DirectorySeparatorChar + fileName;
			}
			else
			{
				string targetSubDir = targetDir + Path.DirectorySeparatorChar + subDir;
				targetPath = targetSubDir + Path.DirectorySeparatorChar + fileName;
				if (!Directory.Exists(targetSubDir))
				{
					Directory.CreateDirectory(targetSubDir);
				}
			}

			// A file that cannot be read is skipped entirely, though its subfolder may already
			// have been created.
			fileContents = "";
			try
			{
				FileSystemIO.ReadAllText(filesToCopy[i], out fileContents, out encoding);
			}
			catch
			{
				continue;
			}

			// web.config and the other .config files get the same language and provider rewriting.
			if (StringUtils.EndsWithIgnoreCase(fileName, "WEB.CONFIG"))
			{
				ConvertConfig(ref fileContents);
			}
			else if (StringUtils.EndsWithIgnoreCase(fileName, ".CONFIG"))
			{
				ConvertConfig(ref fileContents);
			}
			else if (StringUtils.EndsWithIgnoreCase(fileName, ".WEBINFO"))
			{
				ConvertWebInfo(ref fileContents, out webUrlPath, ref targetPath, sourceDir, targetDir);
			}
			else if (StringUtils.EndsWithIgnoreCase(fileName, ".XAML"))
			{
				// XAML is converted only in WPF projects, and the conversion may change the output
				// name and path by ref. Otherwise the file gets only the path fix-up below.
				if (LorriVik.GeneralConverter.Instance.IsWpfProject)
				{
					LorriVik.GeneralConverter.Instance.ConvertXaml(ref fileContents, ref fileName, ref targetPath);
				}
			}
			else if (StringUtils.EndsWithIgnoreCase(fileName, ".USER"))
			{
				// Language tags are swapped in both opening and closing forms; for example,
				// '<VisualBasic' becomes '<CSHARP' when converting to C#.
				if (InstantVBGlobals.vbToCSharp)
				{
					fileContents = fileContents.Replace("<VisualBasic", "<CSHARP");
					fileContents = fileContents.Replace("<EVisualBasic", "<ECSHARP");
					fileContents = fileContents.Replace("</VisualBasic", "</CSHARP");
					fileContents = fileContents.Replace("</EVisualBasic", "</ECSHARP");
				}
				else if (InstantVBGlobals.cSharpToVB)
				{
					fileContents = fileContents.Replace("<CSHARP", "<VisualBasic");
					fileContents = fileContents.Replace("<ECSHARP", "<EVisualBasic");
					fileContents = fileContents.Replace("</CSHARP", "</VisualBasic");
					fileContents = fileContents.Replace("</ECSHARP", "</EVisualBasic");
				}
				// The .user file is named after its project, so its name gets the same extension
				// swap. The trailing dot in '.vbdproj.' limits the second swap to the project part
				// of a name like 'Site.vbdproj.user'.
				targetPath = CodeText.ReplaceText(targetPath, InstantVBGlobals.SourceProjectFileExt, InstantVBGlobals.TargetProjectFileExt, false, false);
				if (InstantVBGlobals.vbToCSharp)
				{
					targetPath = CodeText.ReplaceText(targetPath, ".vbdproj.", ".csdproj.", false, false);
				}
				else
				{
					targetPath = CodeText.ReplaceText(targetPath, ".csdproj.", ".vbdproj.", false, false);
				}
			}
			else if (StringUtils.EndsWithIgnoreCase(fileName, ".RESX"))
			{
				// The code-file extension inside resx content is swapped in both its written and
				// upper-case forms.
				fileContents = fileContents.Replace(InstantVBGlobals.SourceFileExt, InstantVBGlobals.TargetFileExt);
				fileContents = fileContents.Replace(InstantVBGlobals.SourceFileExt.ToUpper(), InstantVBGlobals.TargetFileExt.ToUpper());
			}
			else if (StringUtils.EndsWithOrdinal(fileName, ".shproj"))
			{
				ConvertSharedProject(ref fileContents);
			}
			else if (StringUtils.EndsWithOrdinal(fileName, ".projitems"))
			{
				ConvertProjItems(ref fileContents);
			}

			// Absolute source-folder paths in the content are redirected to the target folder, in
			// both backslash and forward-slash spellings.
			fileContents = CodeText.ReplaceText(fileContents, sourceDir, targetDir, true, false);
			fileContents = CodeText.ReplaceText(fileContents, sourceDir.Replace("\\", "/"), targetDir.Replace("\\", "/"), true, false);

			try
			{
				// A read-only file from an earlier run is made writable first. Write errors are
				// swallowed, so one failing file does not stop the rest.
				if (File.Exists(targetPath))
				{
					File.SetAttributes(targetPath, FileAttributes.Normal);
				}
				FileSystemIO.WriteAllText(targetPath, fileContents, encoding);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Rewrites a solution file line by line and records each project reference it converts. Every
	/// line gets the language name swapped. Lines starting 'Project("{' also get their project path
	/// renamed to the target extension. Their original relative path goes to projectPaths and the
	/// new path's folder goes to projectDirs. A line that throws is kept unchanged.
	/// </summary>
	public static void ConvertSolutionFile(ref string solutionContent, List<string> projectPaths, List<string> projectDirs, List<string> externalProjects)
	{
		StringBuilder newContent = new StringBuilder();
		List<string> lines = CodeText.SplitLines(solutionContent);
		for (int i = 0; i < lines.Count; i++)
		{
			string line = lines[i].TrimEnd();
			string originalLine = line;
			try
			{
				if (InstantVBGlobals.vbToCSharp)
				{
					line = line.Replace("Visual Basic", "Visual C#");
				}
				else
				{
					line = line.Replace("Visual C#", "Visual Basic");
				}

				// Worked example, converting to C#: for 'Project("{...}") = "Lib",
				// "Lib\Lib.vbdproj", "{...}"', the extension '.vbdproj"' is found. The path is
				// 'Lib\Lib.vbdproj', the new path is 'Lib\Lib.csdproj', and the project dir is
				// 'Lib'.
				if (StringUtils.StartsWithOrdinal(StringUtils.TrimWhitespace(line), "Project(\"{"))
				{
					string projectExt = InstantVBGlobals.SourceProjectFileExt;
					int extPos = StringUtils.IndexOfIgnoreCase(line, projectExt + "\"");
					if (extPos == -1)
					{
						if (InstantVBGlobals.vbToCSharp)
						{
							projectExt = ".vbdproj";
						}
						else
						{
							projectExt = ".csdproj";
						}
						extPos = StringUtils.IndexOfIgnoreCase(line, projectExt + "\"");
					}

					if (extPos > -1)
					{
						// The substring ends just after the quote that closes the extension, so
						// the last quoted string in it is the project path with its quotes.
						string quotedPath = CodeText.GetLastQuotedString(line.Substring(0, extPos + projectExt.Length + 1));
						string projectPath = quotedPath.Substring(1, quotedPath.Length - 2);
						string newProjectPath;
						int parentPos = StringUtils.LastIndexOfOrdinal(projectPath, "..\\");
						if (parentPos == -1)
						{
							parentPos = StringUtils.LastIndexOfOrdinal(projectPath, "../");
						}
						if (parentPos > -1)
						{
							// A path that climbs above the solution folder is left unconverted
							// unless the option allows outside projects. An allowed one is moved
							// inside by dropping everything up to its last parent step, so
							// '..\..\Lib\Lib.vbdproj' becomes 'Lib\Lib.vbdproj'. That path is also
							// added to externalProjects.
							if (!Options.CSharpConversionOptions.IncludeProjectsOutsideOfSolutionFolder)
							{
								newContent.Append("\r\n" + line);
								continue;
							}
							newProjectPath = projectPath.Substring(parentPos + "..\\".Length);
							externalProjects.Add(newProjectPath);
						}
						else
						{
							newProjectPath = projectPath;
						}

						if (InstantVBGlobals.vbToCSharp)
						{
							// Only the 'vb' in the extension becomes 'cs', so '.vbdproj' becomes
							// '.csdproj'; the other direction turns 'cs' into 'vb'.
							newProjectPath = newProjectPath.Substring(0, newProjectPath.Length - projectExt.Length) + projectExt.Replace("vb", "cs");
						}
						else
						{
							newProjectPath = newProjectPath.Substring(0, newProjectPath.Length - projectExt.Length) + projectExt.Replace("cs", "vb");
						}
						line = line.Replace(projectPath, newProjectPath);

						string projectDir;
						int separatorPos = StringUtils.LastIndexOfPathSeparator(newProjectPath, -1);
						if (separatorPos == -1)
						{
							projectDir = "";
						}
						else
						{
							projectDir = newProjectPath.Substring(0, separatorPos);
						}
						// projectPaths keeps the original path, which is used to find the source
						// project. projectDirs takes the folder of the new path, so an external
						// project lands inside the target folder. Backslashes become the platform
						// separator.
						projectPaths.Add(projectPath.Replace('\\', Path.DirectorySeparatorChar));
						projectDirs.Add(projectDir.Replace('\\', Path.DirectorySeparatorChar));
						GeneralConstants.ConvertProjectType(ref line);
					}
				}

				// Lines are rejoined with CRLF, with no separator before the first line.
				if (i == 0)
				{
					newContent.Append(line);
				}
				else
				{
					newContent.Append("\r\n" + line);
				}
			}
			catch
			{
				// On an exception, the line is kept as it was before any replacement.
				newContent.Append("\r\n" + originalLine);
			}
		}
		solutionContent = newContent.ToString();
	}

	/// <summary>
	/// Swaps the shared project's import of the code-sharing targets file for the target language's
	/// version.
	/// </summary>
	private static void ConvertSharedProject(ref string fileContents)
	{
		if (InstantVBGlobals.vbToCSharp)
		{
			fileContents = fileContents.Replace("Microsoft.CodeSharing.VisualBasic.targets", "Microsoft.CodeSharing.CSharp.targets");
			return;
		}
		fileContents = fileContents.Replace("Microsoft.CodeSharing.CSharp.targets", "Microsoft.CodeSharing.VisualBasic.targets");
	}

	/// <summary>
	/// Only extensions followed directly by a quote are swapped, which limits the change to quoted
	/// values ending in the source extension. Both lower- and upper-case forms are handled.
	/// </summary>
	private static void ConvertProjItems(ref string fileContents)
	{
		fileContents = fileContents.Replace(InstantVBGlobals.SourceFileExt + "\"", InstantVBGlobals.TargetFileExt + "\"");
		fileContents = fileContents.Replace(InstantVBGlobals.SourceFileExt.ToUpper() + "\"", InstantVBGlobals.TargetFileExt.ToUpper() + "\"");
	}

	/// <summary>
	/// Rewrites the language settings in a .config file: defaultLanguage, code-provider type names,
	/// and the language and extension attributes, each in quoted and unquoted forms.
	/// </summary>
	private static void ConvertConfig(ref string fileContents)
	{
		string sourceLanguage, targetLanguage;
		if (InstantVBGlobals.vbToCSharp)
		{
			sourceLanguage = "vb";
			targetLanguage = "c#";
		}
		else
		{
			sourceLanguage = "c#";
			targetLanguage = "vb";
		}

		// One space on each side of '=' is removed first so the exact replacements can match.
		// 'defaultLanguage = "vb"' becomes 'defaultLanguage="vb"' and then 'defaultLanguage="c#"'.
		// Replace is case-sensitive, so the lower-case 'language' replacements below leave
		// 'defaultLanguage' alone.
		fileContents = fileContents.Replace("defaultLanguage =", "defaultLanguage=");
		fileContents = fileContents.Replace("defaultLanguage= ", "defaultLanguage=");
		fileContents = fileContents.Replace("defaultLanguage=\"" + sourceLanguage + "\"", "defaultLanguage=\"" + targetLanguage + "\"");
		fileContents = fileContents.Replace("defaultLanguage=" + sourceLanguage, "defaultLanguage=" + targetLanguage);

		if (InstantVBGlobals.vbToCSharp)
		{
			// If the target language's provider is already present, the method returns here, which
			// also leaves the language and extension attributes below unchanged.
			if (StringUtils.IndexOfOrdinal(fileContents, "CSharpCodeProvider") > -1)
			{
				return;
			}
			// The qualified name must be replaced first. Replacing the bare name first would leave
			// 'VisualBasic.CSharpCodeProvider'.
			fileContents = fileContents.Replace("VisualBasic.VBCodeProvider", "CSharp.CSharpCodeProvider");
			fileContents = fileContents.Replace("VBCodeProvider", "CSharpCodeProvider");
		}
		else
		{
			if (StringUtils.IndexOfOrdinal(fileContents, "VBCodeProvider") > -1)
			{
				return;
			}
			fileContents = fileContents.Replace("CSharp.CSharpCodeProvider", "VisualBasic.VBCodeProvider");
			fileContents = fileContents.Replace("CSharpCodeProvider", "VBCodeProvider");
		}

		fileContents = fileContents.Replace("language =", "language=");
		fileContents = fileContents.Replace("language= ", "language=");
		fileContents = fileContents.Replace("language=\"" + sourceLanguage + "\"", "language=\"" + targetLanguage + "\"");
		fileContents = fileContents.Replace("language=" + sourceLanguage, "language=" + targetLanguage);

		// The full alias list of one language is swapped for the other language's list.
		if (InstantVBGlobals.cSharpToVB)
		{
			fileContents = fileContents.Replace("language=\"c#;cs;csharp\"", "language=\"vb;vbs;visualbasic;vbscript\"");
			fileContents = fileContents.Replace("language=c#;cs;csharp", "language=vb;vbs;visualbasic;vbscript");
		}
		else
		{
			fileContents = fileContents.Replace("language=\"vb;vbs;visualbasic;vbscript\"", "language=\"c#;cs;csharp\"");
			fileContents = fileContents.Replace("language=vb;vbs;visualbasic;vbscript", "language=c#;cs;csharp");
		}

		// Extension attributes are normalised and swapped the same way, using the code-file
		// extensions.
		fileContents = fileContents.Replace("extension =", "extension=");
		fileContents = fileContents.Replace("extension= ", "extension=");
		fileContents = fileContents.Replace("extension=\"" + InstantVBGlobals.SourceFileExt + "\"", "extension=\"" + InstantVBGlobals.TargetFileExt + "\"");
		fileContents = fileContents.Replace("extension=" + InstantVBGlobals.SourceFileExt, "extension=" + InstantVBGlobals.TargetFileExt);
	}

	/// <summary>
	/// Rewrites a .webinfo file by swapping project extensions in its text and in its output name.
	/// When a URLPath entry is present, its localhost folder is renamed from the source folder's
	/// name to the target's, e.g. 'localhost/OldSite/' to 'localhost/NewSite/'. webUrlPath receives
	/// the text between the first pair of quotes after 'URLPath = ', and stays empty otherwise.
	/// </summary>
	private static void ConvertWebInfo(ref string fileContents, out string webUrlPath, ref string targetPath, string sourceDir, string targetDir)
	{
		webUrlPath = "";
		fileContents = fileContents.Replace(InstantVBGlobals.SourceProjectFileExt, InstantVBGlobals.TargetProjectFileExt);
		fileContents = fileContents.Replace(InstantVBGlobals.SourceProjectFileExt.ToUpper(), InstantVBGlobals.TargetProjectFileExt);
		if (InstantVBGlobals.vbToCSharp)
		{
			fileContents = fileContents.Replace(".vbdproj", ".csdproj");
		}
		else
		{
			fileContents = fileContents.Replace(".csdproj", ".vbdproj");
		}

		targetPath = CodeText.ReplaceText(targetPath, InstantVBGlobals.SourceProjectFileExt, InstantVBGlobals.TargetProjectFileExt, false, false);
		if (InstantVBGlobals.vbToCSharp)
		{
			targetPath = CodeText.ReplaceText(targetPath, ".vbdproj.", ".csdproj.", false, false);
		}
		else
		{
			targetPath = CodeText.ReplaceText(targetPath, ".csdproj.", ".vbdproj.", false, false);
		}

		int pos = CodeText.IndexOfString(fileContents, "URLPath = ", 0, false);
		// pos must be above zero, so a 'URLPath = ' at the very start of the file is not used.
		if (pos > 0)
		{
			int openQuote = fileContents.IndexOf('"', pos);
			if (openQuote > -1)
			{
				int closeQuote = fileContents.IndexOf('"', openQuote + 1);
				if (closeQuote > -1)
				{
					DirectoryInfo sourceDirInfo = new DirectoryInfo(sourceDir);
					DirectoryInfo targetDirInfo = new DirectoryInfo(targetDir);
					fileContents = fileContents.Replace("localhost/" + sourceDirInfo.Name + "/", "localhost/" + targetDirInfo.Name + "/");
					webUrlPath = fileContents.Substring(openQuote + 1, closeQuote - openQuote - 1);
				}
			}
		}
	}
}
