using System.Collections.Generic;
using System.IO;

// The mapping of source files to converted files of the last conversion run (a project, or all projects of a
// solution): ConversionMapping.txt in the settings folder, one file a line, source and converted path tab-separated.
internal static class InstantVBOper
{
    private static string MappingFile => Path.Combine(OptionsHelper.SettingsFolder, "ConversionMapping.txt");

    // a new conversion run starts an empty mapping
    internal static void ResetMappingFile()
    {
        if (File.Exists(MappingFile))
            File.Delete(MappingFile);
    }

    // adds the files a project's conversion wrote
    internal static void ExportMappingFile(ProjectCodeConverter conversion)
    {
        List<string> lines = [];
        foreach (KeyValuePair<string, string> file in conversion.FileMapping)
            lines.Add(file.Key + "\t" + file.Value);
        Directory.CreateDirectory(OptionsHelper.SettingsFolder);
        File.AppendAllLines(MappingFile, lines);
    }

    // the converted files of the last conversion run
    internal static List<string> ConvertedFiles()
    {
        List<string> files = [];
        if (File.Exists(MappingFile))
        {
            foreach (string line in File.ReadAllLines(MappingFile))
                files.Add(line.Substring(line.IndexOf('\t') + 1));
        }
        return files;
    }
}
