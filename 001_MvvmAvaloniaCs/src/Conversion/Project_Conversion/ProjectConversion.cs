/*
 * Converts a single project, or each project listed in a project group, into a target folder. It
 * validates the inputs, asks before overwriting, runs the converter, reports the outcome and adds
 * a history row. Before conversion, it reads the project XML as plain text to find the assemblies
 * the project uses: NuGet packages, the project's own built assembly, COM references, project
 * references and plain Reference items. It loads what it finds through MetadataLoadContext and
 * queues anything it cannot locate for a dialog in which the user finds it. It also expands Import
 * elements in place, then walks Include items in file order to fill parallel lists of code, markup
 * and other files, each paired with a folder relative to the project. The only state kept here is
 * the cached NuGet folder and the last resolution folder, which is stored in options.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
#pragma warning disable IDE0022
/// <summary>
/// Static only: the state it keeps is the lazily computed NuGet folder and the option value stored
/// under LastAssemblyResolutionFolderKey.
/// </summary>
internal static class ProjectConversion
{
	/// <summary>
	/// Filled on the first read of NuGetPackagesFolder; null means it has not been computed yet.
	/// </summary>
	private static string _nugetPackagesFolder;
	/// <summary>
	/// Options key read and written by LastAssemblyResolutionFolder; FindAssemblyInKnownLocations
	/// reads it as a fallback search folder.
	/// </summary>
	private const string LastAssemblyResolutionFolderKey = "last_assembly_resolution_folder";

	/// <summary>
	/// Returns false on each early exit (flag set, empty or missing path, invalid target, overwrite
	/// declined, legacy project, cancel) and true once a run reaches the history row; when
	/// partOfProjectGroup is set, the overwrite prompt and the completion message are skipped
	/// because the group loop reports once at the end.
	/// </summary>
	public static async Task<bool> ConvertProjectAsync(string projectSourcePath, string targetFolder, bool partOfProjectGroup)
	{
		// When this flag is set the conversion is refused before any input is looked at.
		if (ConversionState.Copyright_LorriVik_g26)
		{
			await MainWindow.ShowMessage(ConversionMessages.NotAvailableMessage);
			return false;
		}

		// An empty path and a path that does not exist get separate messages; both return focus to
		// the source field so the user can correct it.
		if (projectSourcePath.Length == 0)
		{
			await MainWindow.ShowMessage("Select a " + InstantVBGlobals.SourceLanguage + " project to convert.");
			MainWindow.Instance.FocusOnProjectSource();
			return false;
		}
		else if (File.Exists(projectSourcePath) == false)
		{
			await MainWindow.ShowMessage("The " + InstantVBGlobals.SourceLanguage + " project specified does not exist.");
			MainWindow.Instance.FocusOnProjectSource();
			return false;
		}

		var projectFile = new FileInfo(projectSourcePath);
		string projectFolder = projectFile.DirectoryName;

		// The source project's folder is passed along so the target can be checked against it; on
		// failure s holds the message that is shown.
		if (FileSystemIO.ValidateTargetDirectory(targetFolder, projectFolder, out string s) == false)
		{
			await MainWindow.ShowMessage(s);
			MainWindow.Instance.FocusOnTarget();
			return false;
		}

		// The output name swaps the source project extension for the target one; for example, if
		// those were .csproj and .vbproj, MyForms.csproj would become MyForms.vbproj.
		string fileName = CodeText.ReplaceWordOutsideLiterals(projectFile.Name, InstantVBGlobals.SourceProjectFileExt, InstantVBGlobals.TargetProjectFileExt, false, false);

		// A second swap covers the .csdproj/.vbdproj pair, in the direction set by cSharpToVB.
		if (InstantVBGlobals.cSharpToVB)
			fileName = CodeText.ReplaceWordOutsideLiterals(fileName, ".csdproj", ".vbdproj", false, false);
		else
			fileName = CodeText.ReplaceWordOutsideLiterals(fileName, ".vbdproj", ".csdproj", false, false);

		// This path is used here only to detect an earlier conversion; it is also handed to the
		// converter.
		string projectFilePath = targetFolder + Path.DirectorySeparatorChar + fileName;

		// Group runs skip this prompt, so each project in a group overwrites earlier output
		// without asking.
		if (partOfProjectGroup == false && File.Exists(projectFilePath))
		{
			if (await AppUI.Confirm("The converted " + InstantVBGlobals.TargetLanguage + " project has already been written to the target directory. Overwrite these files with a new conversion?") == false)
				return false;
		}

		// Disabled before the try block so that the finally block re-enables it on every exit,
		// including an exception thrown by the converter.
		MainWindow.Instance.ProjectConversionEnabled = false;

		// Clears state from an earlier run before the totals are reset and the converter starts.
		StateReset.ResetForConversionRun();

		try
		{
			// CompletedMessage receives this start tick so it can report the elapsed time.
			int startTickCount = Environment.TickCount;
			ConversionNotes.ResetTotals();

			ConversionResult conversionResultInfo = await InstantVBConvertProject.ConvertProject(projectFolder, projectSourcePath, targetFolder, projectFilePath, false, partOfProjectGroup);

			// A legacy project or a cancel returns false before any history row is written; an
			// incomplete run still shows the completion message and is recorded.
			if (conversionResultInfo.IsLegacyProject)
			{
				await MainWindow.ShowMessage(ProjectConversion.LegacyProjectMessage);
				return false;
			}
			else if (AppCore.CancelRequested)
			{
				await MainWindow.ShowMessage(ConversionMessages.CancelledMessage);
				return false;
			}
			else if (AppCore.Copyright_LorriVik_g56)
			{
				await MainWindow.ShowMessage(ConversionMessages.IncompleteMessage);
			}

			if (!partOfProjectGroup)
				await MainWindow.ShowMessage(ConversionMessages.CompletedMessage(startTickCount, conversionResultInfo.ConvertedCount));

			// GetTotals fills these by ref; because they start at zero, any total it does not set
			// is recorded as zero.
			int lineCount = 0;
			int reusableLineCount = 0;
			int linesLeft = 0;
			ConversionNotes.GetTotals(ref lineCount, ref reusableLineCount, ref linesLeft);

			ConversionHistory.AddHistoryRow(projectSourcePath, targetFolder, lineCount, reusableLineCount, linesLeft);

			// The dialog needs at least one converted file and both flags set; clearing _g28 first
			// keeps it from appearing again until something sets the flag back.
			if (conversionResultInfo.ConvertedCount > 0 && ConversionState._g23 && ConversionState._g28)
			{
				ConversionState._g28 = false;
				await new Dorbevo.winFreeEditionNag().ShowDialog(MainWindow.Instance);
			}
			return true;
		}
		finally
		{
			MainWindow.Instance.ProjectConversionEnabled = true;
		}
	}

	/// <summary>
	/// Each entry's paths are copied into the window's source and target fields so the UI shows the
	/// project being converted. The bool result of each conversion is ignored, so a project that
	/// fails validation does not stop the group; only a cancel does.
	/// </summary>
	public static async Task ConvertProjectGroupAsync(string projectGroupPath)
	{
		IReadOnlyList<ProjectGroupEntry> projectPaths = UserFiles.ReadProjectGroup(projectGroupPath);

		// A null list ends the method without a message here, unlike an empty list, which is
		// reported.
		if (projectPaths == null)
			return;

		int numberOfProjects = projectPaths.Count;

		if (numberOfProjects == 0)
		{
			await MainWindow.ShowMessage("The project group " + projectGroupPath + " has no projects.");
			return;
		}

		for (int project = 0; project < numberOfProjects; project++)
		{
			string projectPath = projectPaths[project].ProjectPath;
			string targetPath = projectPaths[project].TargetFolder; // e.g. c:\MyProject\VBNET_WPF

			MainWindow.Instance.SpecifiedProjectSource = projectPath;
			MainWindow.Instance.SpecifiedTarget = targetPath;

			await ConvertProjectAsync(projectPath, targetPath, true);

			// Checked after every project: a cancel skips the remaining projects, the dialog and
			// the final completion message.
			if (AppCore.CancelRequested)
			{
				await MainWindow.ShowMessage(ConversionMessages.CancelledMessage);
				return;
			}
			else if (AppCore.Copyright_LorriVik_g56)
			{
				await MainWindow.ShowMessage(ConversionMessages.IncompleteMessage);
			}
		}

		// Unlike the single-project path, this check does not require any converted files.
		if (ConversionState._g23 && ConversionState._g28)
		{
			ConversionState._g28 = false;
			await new Dorbevo.winFreeEditionNag().ShowDialog(MainWindow.Instance);
		}

		await MainWindow.ShowMessage("The conversion of the project group " + projectGroupPath + " is complete.");
	}

	/// <summary>
	/// relativeFolders is indexed in step with sourceFiles, so it needs at least as many items.
	/// Returns false at the first file that fails either check, showing one message; true when no
	/// file climbs out of its folder or all pass.
	/// </summary>
	public static async Task<bool> CheckLinkedFileTargetAsync(string targetFolder, List<string> sourceFiles, string sourceFolder, List<string> relativeFolders)
	{
		int folderDepth;

		// Depth is the number of separators: if any '/' is present only '/' is counted, otherwise
		// '\'. For example C:\Out\Proj splits into 3 parts, giving depth 2, and a trailing
		// separator adds one.
		if (targetFolder.IndexOf('/') > -1)
			folderDepth = targetFolder.Split('/').Length - 1;
		else
			folderDepth = targetFolder.Split('\\').Length - 1;

		for (int i = 0; i < sourceFiles.Count; i++)
		{
			// The number of ".." segments says how many levels a linked file climbs; a relative
			// folder such as ..\..\Shared gives 2, which passes against depth 2 and fails against
			// depth 1.
			int x = CodeText.CountOccurrences(relativeFolders[i], "..");

			if (x > 0)
			{
				if (x > folderDepth)
				{
					await MainWindow.ShowMessage("The target path must be deep enough to contain the relative paths of the converted files (original file: " + sourceFiles[i] + ").");
					return false;
				}

				// The overlap check runs only for files that climb out of their folder, since only
				// they could land inside the source tree.
				if (FileSystemIO.FoldersOverlap(sourceFolder, targetFolder))
				{
					await MainWindow.ShowMessage("The target folder cannot have any path in common with the source project folder when the source project has linked files.");
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Shown by ConvertProjectAsync when the converter reports IsLegacyProject.
	/// </summary>
	public static string LegacyProjectMessage => "Legacy pre-MSBuild projects are not converted by " + AppCore.CurrentProductName + ". " + "Upgrade this project before converting.";

	/// <summary>
	/// Returns false only when the user chooses to stop, at the build prompt or in the resolution
	/// dialog; it returns true even when references stay unresolved. referencePathFile is read only
	/// for its ReferencePath folders.
	/// </summary>
	public static async Task<bool> ResolveProjectAssembliesAsync(string projectFolder, string projectFileData, string referencePathFile, bool silent, string projectFilePath)
	{
		bool stopConversion = false;

		// True when the reference path file exists; it gates reading the extra search folders from
		// it.
		bool projectHasBinAssembly = File.Exists(referencePathFile);

		var assembliesForUserToFind = new List<UnresolvedReference>();

		var referencePathFolders = new List<string>();

		if (projectHasBinAssembly)
		{
			AddReferencePathFolders(referencePathFile, referencePathFolders);
		}

		bool projectBinAssemblyFound = false;

		try
		{
			// Both the system assembly list and the resolution state are cleared, so names and
			// messages from an earlier project do not leak into this one.
			LorriVik.GeneralConverter.Instance.SystemAssemblies.Clear(); // Clear for system assemblies of earlier projects
			string simpleProjectFileName = Path.GetFileName(projectFilePath); // e.g. MyForms.csproj

			AssemblyResolution.Reset();

			// Fills assembliesForUserToFind and SystemAssemblies, and reports whether the
			// project's own built assembly was found in bin.
			FindReferencedAssemblies(projectFolder, simpleProjectFileName, projectFileData, assembliesForUserToFind, referencePathFolders, out projectBinAssemblyFound);

			// Messages gathered during the scan are shown before any prompt.
			if (AssemblyResolution.Messages.Length > 0)
				await MainWindow.ShowMessage(AssemblyResolution.Messages);

			// Without a bin assembly, SDK-style projects prompt the user to build first, and
			// confirming returns false. Other projects fall back to reading their Reference items
			// directly.
			if (projectBinAssemblyFound == false)
			{
				if (LorriVik.GeneralConverter.Instance.IsSdkStyleProject)
				{
					if (await AppUI.Confirm("No assembly was found in the bin folder for the " + simpleProjectFileName + " project (this is used to determine the .NET system assemblies used by the project).\n" + "You should build the project to create the bin assembly before converting. Cancel conversion?"))
					{
						// stopConversion is still false here, so the finally block still loads the
						// core assemblies and reports load failures.
						return false;
					}
				}
				else
				{
					AddAssemblyReferences(projectFolder, projectFileData, assembliesForUserToFind, referencePathFolders);
				}
			}

			// For .NET Framework targets System.Core is added whether or not any reference named
			// it.
			if (LorriVik.GeneralConverter.Instance.TargetsDotNetCore == false)
				LorriVik.GeneralConverter.Instance.SystemAssemblies.Add("System.Core"); // Always required for LINQ methods

			// The dialog needs at least one unresolved reference, a non-silent call and the option
			// not set to suppress it.
			if (assembliesForUserToFind.Count > 0 && silent == false && Options.AssemblyResolutionOptions.NeverShowAssemblyResolution == false)
			{
				// An empty shared folder path only produces a message; conversion continues with
				// the references unresolved.
				if (AssemblyResolution.SharedFrameworkFolder.Length == 0) // .NET installation folder not found
				{
					await MainWindow.ShowMessage("Assemblies were not resolved since the .NET shared folder was not found.");
				}
				else
				{
					bool cancel;
					// The constructor reports cancel through its out parameter; when it is set the
					// dialog is never shown and conversion continues.
					var inst = new Dorbevo.winAssemblyResolution(projectFolder, simpleProjectFileName, assembliesForUserToFind, out cancel);

					if (!cancel)
					{
						await inst.ShowDialog(MainWindow.Instance);
						// Setting stopConversion here both returns false and makes the finally
						// block skip loading the assemblies.
						stopConversion = !inst.ContinueWithConversion;

						if (stopConversion)
						{
							return false;
						}
					}
				}
			}
		}
		finally
		{
			// Runs on every exit from the try block. Core assemblies are loaded and the resolution
			// state is reset again before failures are reported; project assembly failures and new
			// messages are shown only when no bin assembly was found.
			if (stopConversion == false)
			{
				InstantVBLogic.OperationSupport.Instance.CoreAssemblies.LoadAll();

				AssemblyResolution.Reset();

				if (InstantVBLogic.OperationSupport.Instance.CoreAssemblies.HasLoadFailures)
					await AppUI.ShowSystemAssembliesNotReadMessage();

				if (projectBinAssemblyFound == false)
				{
					if (InstantVBLogic.OperationSupport.Instance.ProjectAssemblies.HasLoadFailures)
						await AppUI.ShowReferencedAssembliesNotReadMessage();

					if (AssemblyResolution.Messages.Length > 0)
						await MainWindow.ShowMessage(AssemblyResolution.Messages);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Order matters: packages first, then the bin assembly and COM references; the comment below
	/// gives the reason for placing project references last.
	/// </summary>
	private static void FindReferencedAssemblies(string projectFolder, string projectFileName, string projectFileData, List<UnresolvedReference> assembliesForUserToFind, List<string> referencePathFolders, out bool projectBinAssemblyFound)
	{
		AddPackageReferences(projectFolder, projectFileData, assembliesForUserToFind);

		AddBinAssemblyReferences(projectFolder, projectFileName, projectFileData, assembliesForUserToFind, referencePathFolders, out projectBinAssemblyFound);
		AddComReferences(projectFolder, projectFileData, assembliesForUserToFind, referencePathFolders);
		AddProjectReferences(projectFolder, projectFileData, assembliesForUserToFind); // must be done after AddBinAssemblyReferences so any additional libraries are in the bin folder
	}

	/// <summary>
	/// Built from the user profile folder, so a profile at C:\Users\me gives
	/// C:\Users\me\.nuget\packages; computed once and cached in the field.
	/// </summary>
	private static string NuGetPackagesFolder
	{
		get
		{
			if (_nugetPackagesFolder == null)
				_nugetPackagesFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");

			return _nugetPackagesFolder;
		}
	}

	/// <summary>
	/// For each PackageReference the lookups run in this order: a build output copy named after the
	/// package in obj or bin; the known locations; the package's files listed in
	/// obj\project.assets.json inside the NuGet cache. A package none of these finds is queued for
	/// the user. Every path found is loaded in a single LoadPackageAssemblies call at the end.
	/// </summary>
	private static void AddPackageReferences(string projectFolder, string projectFileData, List<UnresolvedReference> assembliesForUserToFind)
	{
		// An empty cache folder skips every package without queuing any of them.
		if (string.IsNullOrEmpty(NuGetPackagesFolder))
			return;

		var packageInfos = new List<ReferencedAssembly>();
		var notDirectPackageDependencies = new HashSet<string>(); // will contain dlls from bin folder

		// Starting at -1 makes the first search begin at index 0; each later search starts one
		// past the previous match.
		int i = -1;

		while ((i = StringUtils.IndexOfOrdinal(projectFileData, "<PackageReference Include", i + 1)) > -1)
		{
			string nugetPackageName = LorriVik.GeneralConverter.Instance.GetAttributeValue(projectFileData, "<PackageReference Include", i);

			// try <PackageReference Include="DocumentFormat.OpenXml" />

			if (FindNewestBuildOutput(projectFolder, nugetPackageName + ".dll", out string foundPath))
			{
				// When a build output copy exists, every managed DLL in the same folder is
				// examined. Those that are not standard runtime or shared framework assemblies are
				// kept as extra resolver paths, so the package's dependencies can be found when
				// its types load.
				packageInfos.Add(new ReferencedAssembly(foundPath, false));

				var fi = new FileInfo(foundPath);
				string assemblyFolder = fi.Directory.FullName;

				var assemblies = new List<string>();
				FileSystemIO.FindFiles(assemblyFolder, "*.dll", assemblies, false);

				// Deduplicates by file name without its extension within this one folder; for
				// example Foo.dll gives Foo, and a name whose only dot is at index 0 is kept
				// whole.
				var uniqueAssemblyNames = new HashSet<string>();

				foreach (string fp in assemblies)
				{
					if (AssemblyResolution.IsManagedAssembly(fp))
					{
						var fi2 = new FileInfo(fp);

						string assemblyName;

						int dot = fi2.Name.LastIndexOf('.');
						if (dot > 0)
							assemblyName = fi2.Name.Substring(0, dot);
						else
							assemblyName = fi2.Name;

						if (!uniqueAssemblyNames.Contains(assemblyName))
						{
							uniqueAssemblyNames.Add(assemblyName);

							if (LorriVik.GeneralConverter.Instance.TargetsDotNetCore)
							{
								// These checks take the name by ref and may change it; only the
								// file path fp is stored, so such a change is not used here.
								if (!AssemblyResolution.IsRuntimeAssembly(ref assemblyName))
									notDirectPackageDependencies.Add(fp); // Different version than that specified - need to find this one later
							}
							else
							{
								if (!AssemblyResolution.IsSharedFrameworkAssembly(ref assemblyName, out string _))
									notDirectPackageDependencies.Add(fp); // Different version or file not found - need to find it later
							}
						}
					}
				}
			}
			else
			{
				// k marks the end of this self-closing element and bounds the Version search. If
				// no "/>" follows, the whole method returns and packages found so far are not
				// loaded.
				int k = StringUtils.IndexOfOrdinal(projectFileData, @"/>", i);
				if (k == -1)
					return; // invalid data - shouldn't happen

				// The package name is passed as both the project name and the assembly name, and
				// only a .dll is accepted.
				if (FindAssemblyInKnownLocations(projectFolder, nugetPackageName, nugetPackageName, false, out string path1))
				{
					packageInfos.Add(new ReferencedAssembly(path1, false));
				}
				else
				{
					// Not resolved yet - look for the version, e.g. <PackageReference Include="DocumentFormat.OpenXml" Version="3.1.0" />

					int v = StringUtils.IndexOfOrdinal(projectFileData, "Version", i);
					string version;

					// Version is taken only when it appears before k, so a Version attribute from
					// a later element is never used; an empty version matches whichever version of
					// the package is listed first.
					if (v > -1 && v < k)
						version = LorriVik.GeneralConverter.Instance.GetAttributeValue(projectFileData, "Version", v);
					else
						version = ""; // find any version

					// The assets file that restore writes under obj, relative to the project
					// folder.
					string filePath = projectFolder + Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar + "project.assets.json";

					if (File.Exists(filePath))
					{
						// Find the path for this type of file: <PackageReference Include="DocumentFormat.OpenXml" Version="3.1.0" />

						FileSystemIO.ReadAllText(filePath, out string assetsJson);

						// The JSON is searched as text rather than parsed: first the "libraries"
						// key, then the package key after it, then "path" before the next '}',
						// then the "files" list up to the next ']'.
						int libraries = StringUtils.IndexOfOrdinal(assetsJson, "\"libraries\":");

						if (libraries > -1)
						{
							int start1;

							// e.g. DocumentFormat.OpenXml/3.1.0

							if (version.Length > 0)
								start1 = StringUtils.IndexOfOrdinal(assetsJson, "\"" + nugetPackageName + "/" + version + "\"", libraries);
							else
								start1 = StringUtils.IndexOfOrdinal(assetsJson, "\"" + nugetPackageName + "/", libraries);

							// With a version the key must match exactly, for example
							// "DocumentFormat.OpenXml/3.1.0"; without one the prefix
							// "DocumentFormat.OpenXml/" is enough.
							if (start1 > -1)
							{
								// The first '}' after the key bounds where "path" may be found, so
								// a later library's path is not picked up.
								int end1 = assetsJson.IndexOf('}', start1);

								if (end1 > -1)
								{
									int pathIndex = StringUtils.IndexOfOrdinal(assetsJson, "\"path\":", start1);

									if (pathIndex > -1 && pathIndex < end1)
									{
										int pathEnd = assetsJson.IndexOf(',', pathIndex);
										if (pathEnd > -1)
										{
											// The value lies between the colon and the comma and
											// must be quoted; for example "path":
											// "documentformat.openxml/3.1.0", yields
											// documentformat.openxml/3.1.0.
											int colon = assetsJson.IndexOf(':', pathIndex);
											string pathValue = assetsJson.Substring(colon + 1, (pathEnd - colon) - 1).Trim();

											if (pathValue.StartsWith('"') && pathValue.EndsWith('"'))
											{
												string packagesPath = pathValue.Substring(1, pathValue.Length - 2).Replace('/', Path.DirectorySeparatorChar); // e.g. documentformat.openxml/3.1.0

												int files = StringUtils.IndexOfOrdinal(assetsJson, "\"files\":", start1);

												if (files > -1)
												{
													int end2 = assetsJson.IndexOf(']', files);

													if (end2 > -1)
													{
														// Only the text from "files" to the first ']' is
														// searched for DLL names.
														string depFilesText = assetsJson.Substring(files, end2 - files);

														var addedAssemblyNames = new HashSet<string>();

														int dll = -1;

														// Each ".dll" match, ignoring case, is widened to
														// the quotes around it. An entry such as
														// lib/net8.0/X.dll is then joined to the cache
														// folder and package path, and its '/' separators
														// are converted to the local separator.
														while ((dll = StringUtils.IndexOfIgnoreCase(depFilesText, ".dll", dll + 1)) > -1)
														{
															int quote1 = depFilesText.LastIndexOf('"', dll);
															if (quote1 > -1)
															{
																int quote2 = depFilesText.IndexOf('"', dll);
																if (quote2 > -1)
																{
																	string filename = depFilesText.Substring(quote1 + 1, (quote2 - quote1) - 1);
																	string path2 = NuGetPackagesFolder + Path.DirectorySeparatorChar + packagesPath + Path.DirectorySeparatorChar + filename;
																	path2 = path2.Replace('/', Path.DirectorySeparatorChar);

																	// Only existing managed files are added, one per
																	// file name, so an assembly shipped for several
																	// target frameworks is taken from the first entry
																	// listed.
																	if (File.Exists(path2) && AssemblyResolution.IsManagedAssembly(path2))
																	{
																		string assemblyName = new FileInfo(path2).Name;

																		if (!addedAssemblyNames.Contains(assemblyName))
																		{
																			addedAssemblyNames.Add(assemblyName);
																			packageInfos.Add(new ReferencedAssembly(path2, false));
																		}
																	}
																}
															}
														}

														// continue skips the queuing below, so a package
														// counts as resolved only when at least one DLL was
														// added from its file list.
														if (addedAssemblyNames.Count > 0)
															continue;
													}
												}
											}
										}
									}
								}
							}
						}
					}

					// Reached when every lookup failed; the package name goes in the first name
					// slot, whereas project references use the second.
					UnresolvedReference.AddIfNew(assembliesForUserToFind, nugetPackageName, "", false);
				}
			}
		}

		if (packageInfos.Count > 0)
			LoadPackageAssemblies(packageInfos, notDirectPackageDependencies);
	}

	/// <summary>
	/// Each package whose path is not already a resolver path, but whose file name matches one that
	/// is, is marked IsDuplicate. For example, with ...\a\Foo.dll already present, ...\b\Foo.dll is
	/// marked, not added and its types not loaded. Dependency paths are added afterwards, and then
	/// one resolver covers all paths.
	/// </summary>
	public static void LoadPackageAssemblies(List<ReferencedAssembly> packageInfos, HashSet<string> notDirectPackageDependencies)
	{
		List<string> fullPaths = AssemblyResolution.ResolverPaths;

		foreach (var packageInfo in packageInfos)
		{
			if (fullPaths.Contains(packageInfo.AssemblyPath) == false)
			{
				foreach (string path in fullPaths)
				{
					int i = StringUtils.LastIndexOfPathSeparator(path, -1);
					if (i > -1 && StringUtils.EqualsIgnoreCase(path.Substring(i + 1), packageInfo.AssemblyName + ".dll"))
					{
						packageInfo.IsDuplicate = true; // found a path for a package we only have a .dll for
						break;
					}
				}

				if (packageInfo.IsDuplicate == false)
				{
					fullPaths.Add(packageInfo.AssemblyPath);
				}
			}
		}

		// Callers with no dependency set pass null.
		if (notDirectPackageDependencies != null)
		{
			foreach (string path in notDirectPackageDependencies)
			{
				if (fullPaths.Contains(path) == false)
				{
					fullPaths.Add(path);
				}
			}
		}

		// A single resolver over every path lets references between the loaded assemblies resolve;
		// the context uses CoreAssembly.Name as its core assembly.
		var resolver = new System.Reflection.PathAssemblyResolver(fullPaths);

		var mlc = new MetadataLoadContext(resolver, CoreAssembly.Name);

		foreach (var packageInfo in packageInfos)
		{
			if (packageInfo.IsDuplicate == false)
			{
				AssemblyResolution.LoadAssemblyTypes(mlc, packageInfo);
			}
		}
	}

	/// <summary>
	/// For each ProjectReference the project name comes from a &lt;Name&gt; child in the long form,
	/// or from the project file name in the self-closing form. When the referenced project file
	/// exists, its AssemblyName is read and its own references are processed recursively with
	/// referencedProject set. The assembly is then looked up in build output and the known
	/// locations.
	/// </summary>
	private static void AddProjectReferences(string projectFolder, string projectFileData, List<UnresolvedReference> assembliesForUserToFind, bool referencedProject = false)
	{
		var packageInfos = new List<ReferencedAssembly>();

		int i = -1;

		while ((i = StringUtils.IndexOfIgnoreCase(projectFileData, "<ProjectReference Include", i + 1)) > -1)
		{
			string projectName = "";
			string data;

			// When there is no closing tag, the element is read as self-closing up to its "/>".
			int end = StringUtils.IndexOfIgnoreCase(projectFileData, "</ProjectReference>", i);

			if (end > -1)
			{
				// Only nested references are checked for PrivateAssets All; such entries are
				// skipped, while the project's own direct references are always taken.
				if (referencedProject)
				{
					// Check if private assets was ignored

					int x = StringUtils.IndexOfIgnoreCase(projectFileData, "PrivateAssets>All</PrivateAssets>", i);
					if (x > -1 && x < end) // private
						continue;
				}

				data = projectFileData.Substring(i, end - i);

				// MSBuild escapes such as %20 are decoded before names and paths are read from the
				// text.
				data = LorriVik.GeneralConverter.Instance.UnescapeMSBuildValue(data);

				int n = StringUtils.IndexOfIgnoreCase(data, "<Name>", 0);
				if (n > -1)
				{
					int m = StringUtils.IndexOfIgnoreCase(data, "</Name>", n);
					if (m > -1)
					{
						int startName = n + "<Name>".Length;
						projectName = data.Substring(startName, m - startName);
					}
				}
			}
			else
			{
				end = StringUtils.IndexOfOrdinal(projectFileData, "/>", i);

				if (referencedProject)
				{
					// Check if private assets was ignored

					int x = StringUtils.IndexOfIgnoreCase(projectFileData, "PrivateAssets=\"All\"", i);
					if (x > -1 && x < end) // private
						continue;
				}

				data = projectFileData.Substring(i, end - i);

				data = LorriVik.GeneralConverter.Instance.UnescapeMSBuildValue(data);

				// The extensions are tried in the order .vbproj, .csproj, .fsproj. The name is the
				// text between the last '/', '\' or '"' and the extension; for example
				// Include="..\Lib\Core.csproj" gives Core.
				int csp = StringUtils.IndexOfIgnoreCase(data, ".vbproj");

				if (csp == -1)
					csp = StringUtils.IndexOfIgnoreCase(data, ".csproj");

				if (csp == -1)
					csp = StringUtils.IndexOfIgnoreCase(data, ".fsproj");

				if (csp > -1)
				{
					int backslash = data.LastIndexOfAny(new [] { '/', '\\', '"' }, csp);
					if (backslash > -1)
					{
						projectName = data.Substring(backslash + 1, csp - backslash - 1);
					}
				}
			}

			// References whose name cannot be found are skipped without being queued.
			if (projectName.Length == 0)
				continue;

			// In nested projects, assemblies already loaded are not looked up again.
			if (referencedProject && InstantVBLogic.OperationSupport.Instance.ProjectAssemblies.ContainsAssembly(projectName))
				continue; // private

			// The assembly name defaults to the project name and is replaced by the referenced
			// project's AssemblyName when one is found.
			string assemblyName = projectName;
			// The first quoted value in the element text is taken as the Include path.
			int q = data.IndexOf('"');
			if (q > -1)
			{
				int q2 = data.IndexOf('"', q + 1);

				if (q2 > -1)
				{
					int projectPathLength = q2 - q - 1;
					string projectPath = data.Substring(q + 1, projectPathLength).Replace('/', Path.DirectorySeparatorChar);

					// Paths with ".." are rebuilt from the referencing project's folder by
					// resolving the folder part and then re-adding the file name; other paths are
					// used as written.
					if (projectPath.Contains("..", StringComparison.Ordinal))
					{
						int lastBackslash = StringUtils.LastIndexOfPathSeparator(projectPath, -1);
						if (lastBackslash > -1)
						{
							string left = projectPath.Substring(0, lastBackslash);
							string right = projectPath.Substring(lastBackslash + 1);

							projectPath = FileSystemIO.GetFullPath(projectFolder, left) + Path.DirectorySeparatorChar + right;
						}
					}

					if (File.Exists(projectPath))
					{
						FileSystemIO.ReadAllText(projectPath, out string projectData);

						int an = StringUtils.IndexOfOrdinal(projectData, "<AssemblyName>");
						if (an > -1)
						{
							int end2 = StringUtils.IndexOfOrdinal(projectData, "</AssemblyName", an);
							if (end2 > -1)
							{
								int start = an + "<AssemblyName>".Length;
								assemblyName = projectData.Substring(start, end2 - start).Trim();
								assemblyName = LorriVik.GeneralConverter.Instance.UnescapeMSBuildValue(assemblyName);
							}
						}

						var fi = new FileInfo(projectPath);
						// Recurses with the referenced project's own folder so its relative paths
						// resolve correctly.
						AddProjectReferences(fi.DirectoryName, projectData, assembliesForUserToFind, true);
					}
				}
			}

			// The lookups run .dll build output, then .exe, then the known locations; a reference
			// all three miss is queued with its project name in the second slot.
			if (FindNewestBuildOutput(projectFolder, assemblyName + ".dll", out string fullPath))
			{
				packageInfos.Add(new ReferencedAssembly(fullPath, false));
			}
			else if (FindNewestBuildOutput(projectFolder, assemblyName + ".exe", out string fullPath2))
			{
				packageInfos.Add(new ReferencedAssembly(fullPath2, false));
			}
			else if (FindAssemblyInKnownLocations(projectFolder, projectName, assemblyName, true, out string assemblyPath))
			{
				packageInfos.Add(new ReferencedAssembly(assemblyPath, false));
			}
			else
			{
				UnresolvedReference.AddIfNew(assembliesForUserToFind, "", projectName, false);
			}
		}

		if (packageInfos.Count > 0)
			LoadPackageAssemblies(packageInfos, null);
	}

	/// <summary>
	/// The assembly name comes from &lt;AssemblyName&gt;, or else from the project file name
	/// without its extension (MyForms.csproj gives MyForms); a file name with no usable dot returns
	/// with projectBinAssemblyFound still false.
	/// </summary>
	private static void AddBinAssemblyReferences(string projectFolder, string projectFileName, string projectFileData, List<UnresolvedReference> assembliesForUserToFind, List<string> referencePathFolders, out bool projectBinAssemblyFound)
	{
		projectBinAssemblyFound = false;

		int asmName = StringUtils.IndexOfIgnoreCase(projectFileData, "<AssemblyName>");

		string asmName1;

		if (asmName > -1)
		{
			asmName1 = LorriVik.GeneralConverter.Instance.GetElementText(projectFileData, "<AssemblyName>", asmName);
		}
		else
		{
			int i2 = projectFileName.LastIndexOf('.'); // e.g. MyForms.csproj

			if (i2 > 0)
				asmName1 = projectFileName.Substring(0, i2); // e.g. MyForms
			else
				return;
		}

		string text2 = asmName1 + ".dll";
		string assemblyFilenameForExe = asmName1+ ".exe";

		// The separator follows whether projectFolder contains '/'. The .exe name is tried only
		// when the target is not .NET Core.
		if (FileSystemIO.FindFile(projectFolder + (projectFolder.Contains("/", StringComparison.Ordinal) ? '/' : '\\') + "bin", text2, out string result1) == false)
		{
			if (LorriVik.GeneralConverter.Instance.TargetsDotNetCore || FileSystemIO.FindFile(projectFolder + (projectFolder.Contains("/", StringComparison.Ordinal) ? '/' : '\\') + "bin", assemblyFilenameForExe, out result1) == false)
			{
				return;
			}
		}

		projectBinAssemblyFound = true;

		// The built assembly's reference list is read from metadata only, without executing the
		// assembly.
		AssemblyName[] referencedAssemblies = GetReferencedAssemblies(result1);

		// Only references that are standard runtime or shared framework assemblies pass;
		// ResolveAssembly then records them as system assemblies.
		foreach (var similar in referencedAssemblies)
		{
			string name = similar.Name; // e.g. Microsoft.CSharp

			if (LorriVik.GeneralConverter.Instance.TargetsDotNetCore)
			{
				if (AssemblyResolution.IsRuntimeAssembly(ref name) == false) // not a standard .NET assembly
					continue;
			}
			else
			{
				if (AssemblyResolution.IsSharedFrameworkAssembly(ref name, out string _) == false) // not a standard .NET assembly
					continue;
			}

			ResolveAssembly(projectFileData, "", name, false, projectFolder, referencePathFolders, assembliesForUserToFind, out _);
		}
	}

	/// <summary>
	/// Adds dllPath to the resolver paths if it is missing, loads it into a MetadataLoadContext and
	/// returns the names of the assemblies it references; the attribute suppresses the trimming
	/// warning for this reflection.
	/// </summary>
	[UnconditionalSuppressMessage("ReflectionAnalysis", "IL2026", Justification = "This method inspects user-provided assemblies at runtime, not trimmed application assemblies.")]
	private static AssemblyName[] GetReferencedAssemblies(string dllPath)
	{
		List<string> fullPaths = AssemblyResolution.ResolverPaths;

		if (fullPaths.Contains(dllPath) == false)
		{
			fullPaths.Add(dllPath);
		}

		var resolver = new System.Reflection.PathAssemblyResolver(fullPaths);

		// The context is disposed when the method returns; the AssemblyName values returned are
		// separate objects and stay usable after that.
		using var mlc = new MetadataLoadContext(resolver, CoreAssembly.Name);
		Assembly a = mlc.LoadFromAssemblyPath(dllPath);

		if (a != null)
			return a.GetReferencedAssemblies();

		return null;
	}

	/// <summary>
	/// Used for non-SDK projects without a bin assembly. Only Reference items accepted by
	/// IsSharedFrameworkAssembly are resolved, each with its HintPath when one lies inside the
	/// element.
	/// </summary>
	private static void AddAssemblyReferences(string projectFolder, string projectFileData, List<UnresolvedReference> assembliesForUserToFind, List<string> referencePathFolders)
	{
		int i = -1;

		while ((i = StringUtils.IndexOfIgnoreCase(projectFileData, "<Reference Include", i + 1)) > -1)
		{
			string assemblyName = ReflectionHelper.GetShortAssemblyName(LorriVik.GeneralConverter.Instance.GetAttributeValue(projectFileData, "<Reference Include", i));

			if (AssemblyResolution.IsSharedFrameworkAssembly(ref assemblyName, out string version))
			{
				string hintPath = "";

				if (i > -1)
				{
					int end = StringUtils.IndexOfOrdinal(projectFileData, "</Reference>", i);

					if (end > -1)
					{
						// Look for hint path:
						// <Reference Include="Microsoft.SqlServer.ManagedDTS, ...">
						//	 <HintPath>C:\Program Files (x86)\Microsoft SQL Server\100\SDK\Assemblies\Microsoft.SqlServer.ManagedDTS.dll</HintPath>
						// </Reference>

						int i2 = StringUtils.IndexOfOrdinal(projectFileData, "<HintPath>", i);

						// i2 < end ensures the HintPath belongs to this Reference and not to a
						// later element.
						if (i2 > -1 && i2 < end)
						{
							hintPath = LorriVik.GeneralConverter.Instance.GetElementText(projectFileData, "<HintPath>", i2);
						}
					}
				}

				ResolveAssembly(projectFileData, hintPath, assemblyName, false, projectFolder, referencePathFolders, assembliesForUserToFind, out _);
			}
		}
	}

	/// <summary>
	/// Two COM names are mapped to interop assembly names first. Resolved paths are collected and
	/// loaded with the COM flag only after the loop, as the comment on the list says.
	/// </summary>
	private static void AddComReferences(string projectFolder, string projectFileData, List<UnresolvedReference> assembliesForUserToFind, List<string> referencePathFolders)
	{
		var packageInfos = new List<ReferencedAssembly>(); // Don't send to "LoadPackageAssemblies" until finished processing .NET assemblies first

		int i = -1;

		while ((i = StringUtils.IndexOfIgnoreCase(projectFileData, "<COMReference Include", i + 1)) > -1)
		{
			string comObjName = LorriVik.GeneralConverter.Instance.GetAttributeValue(projectFileData, "<COMReference Include", i);

			if (comObjName == "Microsoft.Office.Core")
				comObjName = "office";
			else if (comObjName == "VBIDE")
				comObjName = "Microsoft.Vbe.Interop";

			string hintPath = "";

			if (i > -1)
			{
				int end = StringUtils.IndexOfOrdinal(projectFileData, "</ComReference>", i);

				if (end > -1)
				{
					int i2 = StringUtils.IndexOfOrdinal(projectFileData, "<HintPath>", i);

					if (i2 > -1 && i2 < end)
					{
						hintPath = LorriVik.GeneralConverter.Instance.GetElementText(projectFileData, "<HintPath>", i2);
					}
				}
			}

			ResolveAssembly(projectFileData, hintPath, comObjName, true, projectFolder, referencePathFolders, assembliesForUserToFind, out string pathOfCOMAssembly);

			// An empty path means it was queued or recorded elsewhere, so nothing is loaded for
			// it.
			if (pathOfCOMAssembly.Length > 0)
				packageInfos.Add(new ReferencedAssembly(pathOfCOMAssembly, true));
		}

		if (packageInfos.Count > 0)
			LoadPackageAssemblies(packageInfos, null);
	}

	/// <summary>
	/// Standard assemblies are recorded in SystemAssemblies according to the target. Other
	/// references are searched in this order: the non-public shared folder, the hint path, the GAC
	/// for strong names, the reference path folders, build output, and the known locations; a
	/// reference none of these find is queued. A standard name already in SystemAssemblies falls
	/// through every branch and ends with resolvedPath empty and nothing queued.
	/// </summary>
	private static void ResolveAssembly(string projectFileData, string hintPath, string assemblyReference, bool isComReference, string projectFolder, List<string> referencePathFolders, List<UnresolvedReference> assembliesForUserToFind, out string resolvedPath)
	{
		resolvedPath = "";

		string name = ReflectionHelper.GetShortAssemblyName(assemblyReference); // e.g. used for handling: "System.Data.DataSetExtensions, Version=4.1.0.0, PublicKeyToken=b03f5f7f11d50a3a"

		string nonPublicSharedFolderPath = "";
		// When the target is .NET Core the first test short-circuits, so nonPublicSharedFolderPath
		// stays empty. A non-empty value means the assembly lives in a non-public shared folder,
		// and such references are searched in the final branch instead.
		if (LorriVik.GeneralConverter.Instance.TargetsDotNetCore == false && AssemblyResolution.IsSharedFrameworkAssembly(ref name, out nonPublicSharedFolderPath) && nonPublicSharedFolderPath.Length == 0)
		{
			if (!LorriVik.GeneralConverter.Instance.SystemAssemblies.Contains(name))
			{
				LorriVik.GeneralConverter.Instance.SystemAssemblies.Add(name); // .NET Framework assembly
				return;
			}
		}
		else if (LorriVik.GeneralConverter.Instance.TargetsDotNetCore && AssemblyResolution.IsRuntimeAssembly(ref name))
		{
			if (!LorriVik.GeneralConverter.Instance.SystemAssemblies.Contains(name))
			{
				LorriVik.GeneralConverter.Instance.SystemAssemblies.Add(name);
				return;
			}
		}
		else
		{
			// An assembly that is already loaded needs no path.
			if (AssemblyResolution.IsAssemblyLoaded(assemblyReference))
			{
				return;
			}

			if (nonPublicSharedFolderPath.Length > 0)
			{
				// The subfolders are tried in the order GetDirectories returns them; the first
				// that holds name.dll wins.
				string[] dirs = Directory.GetDirectories(nonPublicSharedFolderPath);

				if (dirs != null && dirs.Length >= 1)
				{
					foreach (string dir in dirs)
					{
						string path = dir + Path.DirectorySeparatorChar + name + ".dll";
						if (File.Exists(path))
						{
							resolvedPath = path;
							return;
						}
					}
				}
			}

			// Only hint paths ending in .dll are used; those containing ".." are resolved against
			// the project folder first.
			if (hintPath.Length > 0 && StringUtils.EndsWithIgnoreCase(hintPath, ".dll"))
			{
				if (hintPath.Contains(".."))
					hintPath = FileSystemIO.GetFullPath(projectFolder, hintPath);

				if (File.Exists(hintPath))
				{
					resolvedPath = hintPath;
					return;
				}
				else
				{
					// Maybe the hintpath has a folder structure that is not in the latest version of the project

					string assemblyFolder = projectFolder + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "Debug"; // assumes Debug for now

					// When the hint path no longer exists, bin\Debug is searched for a file with
					// the same name.
					var fi = new FileInfo(hintPath);
					if (FileSystemIO.FindFile(assemblyFolder, fi.Name, out string result2))
					{
						resolvedPath = result2;
						return;
					}
				}
			}

			// Only references carrying all three strong name parts are looked up in the global
			// assembly cache.
			if (HasStrongNameParts(assemblyReference)) // Version, Culture, PublicKeyToken
			{
				resolvedPath = AssemblyResolution.FindInGlobalAssemblyCache(name);

				if (resolvedPath.Length > 0)
					return;
			}

			// Non-COM names are searched exactly as given.
			string interopName; 
			if (isComReference)
				interopName = "Interop." + name; // Strong name may have "Interop" in front of it, e.g. Microsoft.Office.Interop.MSProject may exist as Interop.Microsoft.Office.Interop.MSProject 
			else
				interopName = name;

			// Within each folder .dll is tried before .exe, and the first folder that holds either
			// wins.
			if (referencePathFolders.Count > 0)
			{
				foreach (string path in referencePathFolders)
				{
					string path1 = path + Path.DirectorySeparatorChar + interopName + ".dll";
					if (File.Exists(path1))
					{
						resolvedPath = path1;
						return;
					}

					string path2 = path + Path.DirectorySeparatorChar + interopName + ".exe";
					if (File.Exists(path2))
					{
						resolvedPath = path2;
						return;
					}
				}
			}

			if (FindNewestBuildOutput(projectFolder, interopName + ".dll", out string fullPath))
			{
				resolvedPath = fullPath;
				return;
			}
			else if (FindNewestBuildOutput(projectFolder, interopName + ".exe", out string fullPath2))
			{
				resolvedPath = fullPath2;
				return;
			}
			else if (FindAssemblyInKnownLocations(projectFolder, name, interopName, true, out string gacPath))
			{
				resolvedPath = gacPath;
				return;
			}

			// The COM flag travels with the queued entry to the resolution dialog.
			UnresolvedReference.AddIfNew(assembliesForUserToFind, name, "", isComReference);
		}
	}

	private static bool HasStrongNameParts(string assemblyReference)
	{
		return assemblyReference.Contains("Version") && assemblyReference.Contains("Culture") && assemblyReference.Contains("PublicKeyToken");
	}

	/// <summary>
	/// The path recorded in the conversion history for this project folder and name is tried first,
	/// if that file still exists. After that the last folder used in the resolution dialog is
	/// searched for assemblyName.dll, then for .exe when allowExe is set.
	/// </summary>
	private static bool FindAssemblyInKnownLocations(string projectFolder, string projectName, string assemblyName, bool allowExe, out string assemblyPath)
	{
		assemblyPath = "";

		string result = ConversionHistory.GetResolvedAssembly(projectFolder, projectName);

		if (result.Length > 0 && File.Exists(result))
		{
			assemblyPath = result;
			return true;
		}

		string folderForAssemblyResolution = LastAssemblyResolutionFolder;

		if (folderForAssemblyResolution.Length > 0 && Directory.Exists(folderForAssemblyResolution))
		{
			string fullPath = folderForAssemblyResolution + Path.DirectorySeparatorChar + assemblyName + ".dll";

			if (File.Exists(fullPath))
			{
				assemblyPath = fullPath;
				return true;
			}

			if (allowExe)
			{
				fullPath = folderForAssemblyResolution + Path.DirectorySeparatorChar + assemblyName + ".exe";

				if (File.Exists(fullPath))
				{
					assemblyPath = fullPath;
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Stored through OptionsHelper, so it persists between runs; the empty default means no folder
	/// is searched.
	/// </summary>
	public static string LastAssemblyResolutionFolder
	{
		get
		{
			return OptionsHelper.GetValue(LastAssemblyResolutionFolderKey, "");
		}
		set
		{
			OptionsHelper.SetValue(LastAssemblyResolutionFolderKey, value);
		}
	}

	/// <summary>
	/// Searches obj first and then bin, keeping whichever match has the latest UTC write time. For
	/// example, an obj copy at 10:00 and a bin copy at 10:05 give the bin copy; on equal times the
	/// first file found is kept.
	/// </summary>
	private static bool FindNewestBuildOutput(string projectFolder, string fileName, out string fullPath)
	{
		fullPath = "";

		// An empty project folder returns false rather than searching obj and bin at the root.
		if (projectFolder.Length > 0)
		{
			string result = "";

			var folders = new List<string>();

			FileSystemIO.FindFiles(projectFolder + Path.DirectorySeparatorChar + "obj", fileName, folders, false);

			foreach (string file in folders)
			{
				if (IsNewerFile(file, result))
				{
					result = file;
				}
			}

			var folders2 = new List<string>();

			FileSystemIO.FindFiles(projectFolder + Path.DirectorySeparatorChar + "bin", fileName, folders2, false);

			foreach (string file in folders2)
			{
				if (IsNewerFile(file, result))
				{
					result = file;
				}
			}

			if (result.Length > 0)
			{
				fullPath = result;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// path must exist; any existing path beats an empty otherPath, and otherwise path must have a
	/// strictly later write time.
	/// </summary>
	private static bool IsNewerFile(string path, string otherPath)
	{
		// Returns true if path is newer

		if (File.Exists(path))
		{
			if (otherPath.Length == 0)
				return true;

			DateTime lastWriteTime1 = File.GetLastWriteTimeUtc(path);
			DateTime lastWriteTime2 = File.GetLastWriteTimeUtc(otherPath);

			if (lastWriteTime1 > lastWriteTime2)
				return true;

			return false;
		}

		return false;
	}

	/// <summary>
	/// Takes the first ReferencePath element, splits it on ';' and trims trailing separators, then
	/// keeps each existing folder once. For example "C:\a\;D:\b" gives C:\a and D:\b. Any exception
	/// is swallowed, so the list keeps whatever was added before it.
	/// </summary>
	private static void AddReferencePathFolders(string referencePathFile, List<string> referencePathFolders)
	{
		try
		{
			FileSystemIO.ReadAllText(referencePathFile, out string projectFileData);

			int i = StringUtils.IndexOfOrdinal(projectFileData, "<ReferencePath>");

			if (i > -1)
			{
				int end = StringUtils.IndexOfOrdinal(projectFileData, "</ReferencePath>", i);

				if (end > -1)
				{
					int start = i + "<ReferencePath>".Length;
					string paths = projectFileData.Substring(start, end - start).Trim();

					if (paths.Length > 0)
					{
						List<string> items = CodeText.SplitAtTopLevel(paths, ';', false);

						// This was observed for an interop assembly that exists in the bin as well
						// ...\bin\Debug\netcoreapp3.1\win-x64\

						for (int i2 = 0; i2 < items.Count; i2++)
						{
							string path = items[i2].Trim().TrimEnd('\\').TrimEnd('/');

							if (Directory.Exists(path) && !referencePathFolders.Contains(path))
							{
								referencePathFolders.Add(path);
							}
						}
					}
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Each Import whose path does not start with '$' and exists relative to the project folder is
	/// replaced by that file's text. The project is then classified from the data as passed in, and
	/// the files are collected from the expanded text unless the project is to be skipped.
	/// </summary>
	public static void ResolveProjectFile(string projectFolder, string projectFileData, out string resolvedProjectFileData, List<string> codeFiles, List<string> codeFolders, List<string> markupFiles, List<string> markupFolders, List<string> otherFiles, List<string> otherFolders, out bool skipProject)
	{
		resolvedProjectFileData = projectFileData;

		int i = -1;

		// The search resumes one past each replacement, so Imports that appear later inside
		// inlined text are expanded as well.
		while ((i = StringUtils.IndexOfIgnoreCase(resolvedProjectFileData, "<Import Project=", i + 1)) > -1)
		{
			if (AppCore.CancelRequested)
				break;

			string path = LorriVik.GeneralConverter.Instance.GetAttributeValue(resolvedProjectFileData, "<Import Project", i); // e.g. "$(MSBuildExtensionsPath)\$(MSBuildToolsVersion)\Bin\Microsoft.CodeAnalysis.VisualBasic.targets"

			if (path.StartsWith('$')) // built-in, e.g. paths with build environment variables
				continue;

			int end;
			int endLength;

			// <Import Project="$(MSBuildExtensionsPath)\$(MSBuildToolsVersion)\Microsoft.Common.targets" Condition="Exists('$(MSBuildExtensionsPath)\$(MSBuildToolsVersion)\Microsoft.Common.targets')" />

			int projEnd = resolvedProjectFileData.IndexOf('\n', i);
			int end1 = StringUtils.IndexOfOrdinal(resolvedProjectFileData, @"/>", i);

			if (end1 > -1 && end1 < projEnd)
			{
				end = end1;
				endLength = @"/>".Length;
			}
			else
			{
				// <Import Project="$(MSBuildBinPath)\Microsoft.VisualBasic.targets"></Import>

				end = StringUtils.IndexOfIgnoreCase(resolvedProjectFileData, "</Import>", i);
				endLength = "</Import>".Length;
			}

			if (end > -1)
			{
				string filePath = FileSystemIO.GetFullPath(projectFolder, path);

				if (File.Exists(filePath))
				{
					FileSystemIO.ReadAllText(filePath, out string data);

					int end3 = end + endLength;

					// The element, from its start through the closing marker, is replaced by the
					// imported file's contents.
					resolvedProjectFileData = StringUtils.ReplaceRange(resolvedProjectFileData, i, end3 - i, data);
				}
			}
		}

		LorriVik.GeneralConverter.Instance.ClassifyProject(projectFileData, out skipProject);

		if (skipProject)
			return;

		// CollectProjectFiles takes the expanded text by ref; its edits stay in this local and do
		// not reach resolvedProjectFileData.
		projectFileData = resolvedProjectFileData;
		CollectProjectFiles(ref projectFileData, projectFolder, codeFiles, codeFolders, markupFiles, markupFolders, otherFiles, otherFolders);
	}

	// We must process in the order that the files are included in the project file, in case it dictates the namespace
	// Can't enumerate through the files in the folder, for example - the files might not even be in the same folder as the project

	private static void CollectProjectFiles(ref string projectFileData, string projectFolder, List<string> codeFiles, List<string> codeFolders, List<string> markupFiles, List<string> markupFolders, List<string> otherFiles, List<string> otherFolders)
	{
		// Turns forms such as Include = into Include= so that the later searches for Include="
		// match.
		NormalizeAttributeSpacing(ref projectFileData, "Include");

		// SDK-style projects include files implicitly, so a catch-all item is prepended; the
		// finally block removes it again.
		if (LorriVik.GeneralConverter.Instance.IsSdkStyleProject)
			projectFileData = "<Compile Include=\"**\\*.*\" />\r\n" + projectFileData; // Helps in case of no Compile Include in the project file data

		try
		{
			// Check for any project files - generally do this first so the correct root namespace is found

			int i = -1;

			// Shared .projitems imports are handled first; the path is the quoted text around each
			// match.
			while ((i = StringUtils.IndexOfOrdinal(projectFileData, ".projitems\"", i + 1)) > -1)
			{
				int end = projectFileData.IndexOf('"', i);
				int start2 = projectFileData.LastIndexOf('"', i);

				if (start2 == -1)
					break;

				string path = projectFileData.Substring(start2 + 1, end - start2 - 1);

				string simplePath;
				string fileName;
				string folder;
				// The path is split into folder and file name; for example
				// ..\Shared\Shared.projitems gives folder projectFolder\..\Shared, which
				// GetFullPath then collapses.
				int b = StringUtils.LastIndexOfPathSeparator(path, -1);

				if (b > -1)
				{
					simplePath = path.Substring(0, b);
					fileName = path.Substring(b + 1);

					folder = projectFolder + Path.DirectorySeparatorChar + simplePath;
				}
				else
				{
					simplePath = "";
					fileName = path;
					folder = projectFolder;
				}

				if (folder.EndsWith(Path.DirectorySeparatorChar))
					path = folder + fileName;
				else
					path = folder + Path.DirectorySeparatorChar + fileName;

				path = Path.GetFullPath(path);

				if (File.Exists(path))
				{
					FileSystemIO.ReadAllText(path, out string projectItemsData);
					NormalizeAttributeSpacing(ref projectItemsData, "Include");

					// The prefix for the Include values inside the .projitems file is the relative
					// folder when the path had one, and the project folder otherwise.
					string path3;
					if (simplePath.Length > 0) // .NET Core project
						path3 = simplePath;
					else
						path3 = projectFolder;

					int k = -1;

					// $(MSBuildThisFileDirectory) is replaced by the prefix, and other values not
					// starting with ".." or "$" get the prefix inserted; for example, with prefix
					// ..\Shared, Include="$(MSBuildThisFileDirectory)A.cs" becomes ..\Shared\A.cs.
					while ((k = StringUtils.IndexOfOrdinal(projectItemsData, "Include=\"", k + 1)) > -1)
					{
						int pos = k + "Include=\"".Length;

						string subString = projectItemsData.Substring(pos);
						if (StringUtils.StartsWithOrdinal(subString, "$(MSBuildThisFileDirectory)"))
						{
							projectItemsData = projectItemsData.Remove(pos, "$(MSBuildThisFileDirectory)".Length);
							projectItemsData = projectItemsData.Insert(pos, path3 + Path.DirectorySeparatorChar);
						}
						else if (!StringUtils.StartsWithOrdinal(subString, "..") && !StringUtils.StartsWithOrdinal(subString, "$"))
							projectItemsData = projectItemsData.Insert(pos, path3 + Path.DirectorySeparatorChar);
					}

					// The recursive call fills the same lists, so the shared items come before the
					// project's own items.
					CollectProjectFiles(ref projectItemsData, projectFolder, codeFiles, codeFolders, markupFiles, markupFolders, otherFiles, otherFolders);

					string path2;

					if (StringUtils.LastIndexOfPathSeparator(path, -1) > -1)
						path2 = FileSystemIO.GetRelativePath(projectFolder, Path.GetDirectoryName(path)).TrimEnd(Path.DirectorySeparatorChar);
					else
						path2 = "";

					// The .projitems file itself, and any .shproj and .sln beside it with the same
					// base name, are added as markup with the folder relative to the project.
					markupFiles.Add(path);
					markupFolders.Add(path2);

					string shPath = path.Substring(0, path.Length - ".projitems".Length) + ".shproj";
					if (File.Exists(shPath))
					{
						markupFiles.Add(shPath);
						markupFolders.Add(path2);
					}

					string slnPath = path.Substring(0, path.Length - ".projitems".Length) + ".sln";
					if (File.Exists(slnPath))
					{
						markupFiles.Add(slnPath);
						markupFolders.Add(path2);
					}
				}
			}

			// Only the first key file element is read, and the file is added only if it exists.
			int k2 = StringUtils.IndexOfOrdinal(projectFileData, "<AssemblyOriginatorKeyFile>");
			if (k2 > -1)
			{
				int end = StringUtils.IndexOfOrdinal(projectFileData, "</AssemblyOriginatorKeyFile>", k2);
				if (end > -1)
				{
					int start2 = k2 + "<AssemblyOriginatorKeyFile>".Length;
					string path = projectFileData.Substring(start2, end - start2).Trim();

					path = projectFolder + Path.DirectorySeparatorChar + path;

					if (File.Exists(path) && StringUtils.LastIndexOfPathSeparator(path, -1) > -1) // some exist in the project/solution root folder
					{
						string path2 = Path.GetDirectoryName(path);

						path2 = FileSystemIO.GetRelativePath(projectFolder, path2).TrimEnd(Path.DirectorySeparatorChar);

						otherFiles.Add(path);
						otherFolders.Add(path2);
					}
				}
			}

			// The application icon is handled the same way as the key file.
			int k4 = StringUtils.IndexOfOrdinal(projectFileData, "<ApplicationIcon>");
			if (k4 > -1)
			{
				int end = StringUtils.IndexOfOrdinal(projectFileData, "</ApplicationIcon>", k4);
				if (end > -1)
				{
					int start2 = k4 + "<ApplicationIcon>".Length;
					string path = projectFileData.Substring(start2, end - start2).Trim();

					path = projectFolder + Path.DirectorySeparatorChar + path;

					if (File.Exists(path) && StringUtils.LastIndexOfPathSeparator(path, -1) > -1) // some exist in the project root folder
					{
						string path2 = Path.GetDirectoryName(path);

						path2 = FileSystemIO.GetRelativePath(projectFolder, path2).TrimEnd(Path.DirectorySeparatorChar);

						otherFiles.Add(path);
						otherFolders.Add(path2);
					}
				}
			}

			int start = -1;

			// The identifier before Include= is the element name (<Compile Include= gives
			// Compile); reference, folder, import and similar items are skipped here.
			while ((start = StringUtils.IndexOfIgnoreCase(projectFileData, "Include=", start + 1)) > -1)
			{
				string before = IdentifierHelper.ParseIdentifierBefore(projectFileData, start - 1);

				if (before == "Reference" || before == "PackageReference" || before == "Folder" || before == "WebReferenceUrl" || before == "Import" || before == "AppDesigner" || before == "BinFile" || before == "ProjectReference" || before == "BootstrapperPackage")
					continue;

				string includedFile = LorriVik.GeneralConverter.Instance.GetAttributeValue(projectFileData, "Include", start); // e.g. Include="Form1.cs;Form2.cs" PackagePath="lib" />

				if (LorriVik.GeneralConverter.Instance.IsExcludedItemPath(includedFile))
					continue;

				// &amp; is decoded, and one Include value may list several paths separated by ';'.
				includedFile = includedFile.Replace("&amp;", "&");

				var paths = includedFile.Split(';');

				foreach (string path in paths)
				{
					string includedFile2 = FileSystemIO.ToLocalSeparators(path.Trim()); // e.g. ..\Common\File.cs on Unix

					// The prefix is stripped so the path is taken as relative to the project
					// folder.
					if (StringUtils.StartsWithOrdinal(includedFile2, "$(MSBuildThisFileDirectory)"))
						includedFile2 = includedFile2.Substring("$(MSBuildThisFileDirectory)".Length);

					string fileName;
					string folder;
					int b = StringUtils.LastIndexOfPathSeparator(includedFile2, -1);

					if (b > -1)
					{
						string simplePath = includedFile2.Substring(0, b); // Exists for .NET Core projects
						fileName = includedFile2.Substring(b + 1);

						folder = projectFolder + Path.DirectorySeparatorChar + simplePath;
					}
					else
					{
						fileName = includedFile2;
						folder = projectFolder;
					}

					// A bare "*" is widened to "*.*".
					if (fileName == "*")
						fileName = "*.*";

					var files = new List<string>();

					// A folder ending in ** is searched through FindFiles after the suffix is
					// removed; for example, Include="**\*.cs" searches projectFolder for *.cs.
					// Files under bin, obj or .vs and project-type files are then removed.
					if (StringUtils.EndsWithOrdinal(folder, @"\**") || StringUtils.EndsWithOrdinal(folder, @"/**"))
					{
						FileSystemIO.FindFiles(folder.Substring(0, folder.Length - @"\**".Length), fileName, files, false); // C:\Projects\Name\Form1.cs;C:\Projects\Name\Form2.cs

						for (int i2 = 0; i2 < files.Count; i2++)
						{
							if (IsExcludedFile(files[i2]))
							{
								files.RemoveAt(i2);
								i2--;
							}
						}
					}
					else if (StringUtils.EndsWithOrdinal(folder, @"\*") || StringUtils.EndsWithOrdinal(folder, @"/*"))
					{
						// A folder ending in a single * means each immediate subfolder, matched
						// with the file pattern.
						string[] directories = Directory.GetDirectories(folder.Substring(0, folder.Length - @"\*".Length));

						foreach (string dir in directories)
						{
							string[] files2 = Directory.GetFiles(dir, fileName);
							files.AddRange(files2);

							for (int i2 = 0; i2 < files.Count; i2++)
							{
								if (IsExcludedFile(files[i2]))
								{
									files.RemoveAt(i2);
									i2--;
								}
							}
						}
					}
					else if (fileName.IndexOf('*') > -1)
					{
						// A wildcard in the file name alone matches only within that one folder.
						string[] files2 = Directory.GetFiles(folder, fileName);
						files.AddRange(files2);

						for (int i2 = 0; i2 < files.Count; i2++)
						{
							if (IsExcludedFile(files[i2]))
							{
								files.RemoveAt(i2);
								i2--;
							}
						}
					}
					else
					{
						// A plain path is taken as written; it is not filtered by IsExcludedFile,
						// and its existence is checked below.
						string path2;

						if (folder.EndsWith(Path.DirectorySeparatorChar))
							path2 = folder + fileName;
						else
							path2 = folder + Path.DirectorySeparatorChar + fileName;

						files.Add(path2);
					}

					for (int i2 = 0; i2 < files.Count; i2++)
					{
						try
						{
							string fullPath = files[i2];
							// GetFullPath collapses ".." segments; path2 becomes the folder
							// relative to the project, with no trailing separator.
							fullPath = Path.GetFullPath(fullPath);

							string path2;

							if (StringUtils.LastIndexOfPathSeparator(fullPath, -1) > -1)
							{
								string dir = Path.GetDirectoryName(fullPath);
								path2 = FileSystemIO.GetRelativePath(projectFolder, dir).TrimEnd(Path.DirectorySeparatorChar);
							}
							else
								path2 = "";

							// The properties folder name is swapped for the target language,
							// whether it is the whole folder, a leading segment or an inner
							// segment; for example, with a C# target, Sub\My Project\X becomes
							// Sub\Properties\X.
							if (InstantVBGlobals.TargetIsCSharp)
							{
								// Property file in VB, but Properties folder in C#

								if (path2 == "My Project")
									path2 = "Properties";
								else if (StringUtils.StartsWithOrdinal(path2, "My Project" + Path.DirectorySeparatorChar))
									path2 = path2.Replace("My Project" + Path.DirectorySeparatorChar, "Properties" + Path.DirectorySeparatorChar);
								else
									path2 = path2.Replace(Path.DirectorySeparatorChar + "My Project" + Path.DirectorySeparatorChar, Path.DirectorySeparatorChar + "Properties" + Path.DirectorySeparatorChar);
							}
							else if (InstantVBGlobals.TargetIsVB)
							{
								if (path2 == "Properties")
									path2 = "My Project";
								else if (StringUtils.StartsWithOrdinal(path2, "Properties" + Path.DirectorySeparatorChar))
									path2 = path2.Replace("Properties" + Path.DirectorySeparatorChar, "My Project" + Path.DirectorySeparatorChar);
								else
									path2 = path2.Replace(Path.DirectorySeparatorChar + "Properties" + Path.DirectorySeparatorChar, Path.DirectorySeparatorChar + "My Project" + Path.DirectorySeparatorChar);
							}

							// Files that do not exist are dropped silently, and an exception for
							// one file skips only that file.
							if (File.Exists(fullPath))
							{
								string filename = Path.GetFileName(fullPath);

								// Code files are recognized by the source extension, and each path
								// is added once.
								if (StringUtils.EndsWithIgnoreCase(filename, InstantVBGlobals.SourceFileExt))
								{
									if (!codeFiles.Contains(fullPath))
									{
										// Don't convert designer files if they are linked to a corresponding resx file (already converted - avoid duplicates)

										bool shouldProcessDesignerFile = false; // unless determined otherwise below

										// For example Resources.Designer.cs gives the base name
										// Resources. For VB sources, or when the base name starts
										// with Resource, a matching .resx outside a Properties
										// folder keeps the designer file out of the code files and
										// records its base name.
										if (StringUtils.EndsWithIgnoreCase(fullPath, ".Designer" + InstantVBGlobals.SourceFileExt))
										{
											string designerFilenameWithoutExtension = Path.GetFileNameWithoutExtension(fullPath);
											designerFilenameWithoutExtension = designerFilenameWithoutExtension.Substring(0, designerFilenameWithoutExtension.Length - ".Designer".Length); // remove .Designer

											if (InstantVBGlobals.SourceIsVB || StringUtils.StartsWithIgnoreCase(designerFilenameWithoutExtension, "Resource"))
											{
												string resxPath = Path.Combine(Path.GetDirectoryName(fullPath), designerFilenameWithoutExtension + ".resx");
												if (File.Exists(resxPath))
												{
													if (StringUtils.IndexOfIgnoreCase(resxPath, Path.DirectorySeparatorChar + "Properties" + Path.DirectorySeparatorChar) == -1) // in VB.NET projects the SettingsNotes.Designer.vb and Settings.Designer.vb files have corresponding .resx files, but because they're in the Properties folder are not converted
													{
														shouldProcessDesignerFile = true;
														LorriVik.GeneralConverter.Instance.ResourceDesignerFileNames.Add(designerFilenameWithoutExtension); // Keeps track of where Resource designer files found, in case of no data in the project file
														LorriVik.GeneralConverter.Instance.AddProjectSpecialFileEncountered(0); // Keeps track of whether the process has used this path so far or not
													}
												}
											}
										}

										// Every other source file is added, including designer
										// files that have no matching .resx.
										if (shouldProcessDesignerFile == false)
										{
											codeFiles.Add(fullPath);
											codeFolders.Add(path2);
										}
									}
								}
								else if (StringUtils.EndsWithIgnoreCase(filename, ".resx"))
								{
									if (!markupFiles.Contains(fullPath))
									{
										markupFiles.Add(fullPath);
										markupFolders.Add(path2);
									}
								}
								else if (StringUtils.EndsWithIgnoreCase(filename, ".xaml"))
								{
									if (!markupFiles.Contains(fullPath))
									{
										markupFiles.Add(fullPath);
										markupFolders.Add(path2);
									}
								}
								else
								{
									// Other files are added only if they are not already in the
									// other or markup lists, such as a .projitems added earlier.
									if (!otherFiles.Contains(fullPath)) // not already found in the project folder
									{
										if (!markupFiles.Contains(fullPath))
										{
											otherFiles.Add(fullPath);
											otherFolders.Add(path2);
										}
									}
								}
							}
						}
						catch
						{
						}
					}
				}
			}
		}
		finally
		{
			// Remove the Compile Include line added above
			if (LorriVik.GeneralConverter.Instance.IsSdkStyleProject)
			{
				// Only the first occurrence of the catch-all line is removed; because the data is
				// passed by ref, the caller sees the text without it.
				int i2 = StringUtils.IndexOfOrdinal(projectFileData, "<Compile Include=\"**\\*.*\" />\r\n");

				if (i2 > -1)
					projectFileData = projectFileData.Remove(i2, "<Compile Include=\"**\\*.*\" />\r\n".Length);
			}
		}
	}

	/// <summary>
	/// Returns true for paths containing a bin, obj or .vs segment with either separator, for the
	/// listed project, solution and settings extensions, and for paths the converter excludes. For
	/// example C:\P\obj\Debug\A.cs returns true.
	/// </summary>
	private static bool IsExcludedFile(string path)
	{
		// excludes files in known build output or editor folders or files
		if (StringUtils.IndexOfIgnoreCase(path, @"\bin\") > -1 || StringUtils.IndexOfIgnoreCase(path, @"\obj\") > -1 || StringUtils.IndexOfIgnoreCase(path, @"\.vs\") > -1)
		{
			return true;
		}

		// Unix paths
		if (StringUtils.IndexOfIgnoreCase(path, @"/bin/") > -1 || StringUtils.IndexOfIgnoreCase(path, @"/obj/") > -1 || StringUtils.IndexOfIgnoreCase(path, @"/.vs/") > -1)
		{
			return true;
		}

		if (StringUtils.EndsWithIgnoreCase(path, ".sln") || StringUtils.EndsWithIgnoreCase(path, ".csproj") || StringUtils.EndsWithIgnoreCase(path, ".vbproj") || StringUtils.EndsWithIgnoreCase(path, ".webinfo") || StringUtils.EndsWithIgnoreCase(path, ".config") || StringUtils.EndsWithIgnoreCase(path, ".projitems") || StringUtils.EndsWithIgnoreCase(path, ".shproj") || StringUtils.EndsWithIgnoreCase(path, ".suo") || StringUtils.EndsWithIgnoreCase(path, ".user"))
		{
			return true;
		}

		if (LorriVik.GeneralConverter.Instance.IsExcludedItemPath(path))
			return true;

		return false;
	}

	/// <summary>
	/// Skipped when the data has no '=' or no attribute name. The three replacements handle a
	/// single space on both sides, before only and after only; for example Include = "A.cs" becomes
	/// Include="A.cs".
	/// </summary>
	private static void NormalizeAttributeSpacing(ref string data, string attributeName)
	{
		if (data.IndexOf('=') > -1 && StringUtils.IndexOfOrdinal(data, attributeName) > -1)
		{
			data = CodeText.ReplaceWordOutsideLiterals(data, attributeName + " = ", attributeName + "=", true, true);
			data = CodeText.ReplaceWordOutsideLiterals(data, attributeName + " =", attributeName + "=", true, true);
			data = CodeText.ReplaceWordOutsideLiterals(data, attributeName + "= ", attributeName + "=", true, true);
		}
	}

	/// <summary>
	/// Filled by the project converter; ConvertProjectAsync reads IsLegacyProject and
	/// ConvertedCount from it.
	/// </summary>
	internal class ConversionResult
	{
		public bool Completed;
		public int ConvertedCount;
		public bool IsLegacyProject;
		public string WebUrlPath = "";
	}
}
#pragma warning restore IDE0022
