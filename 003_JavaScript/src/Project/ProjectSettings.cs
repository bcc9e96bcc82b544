using System;

// Settings of the C# project that the conversion of its files depends on.
internal static class ProjectSettings
{
    // the namespaces an SDK-style project imports in every file when it has <ImplicitUsings>enable</ImplicitUsings>
    private static readonly string[] ImplicitUsings = ["System", "System.Collections.Generic", "System.IO", "System.Linq", "System.Net.Http", "System.Threading", "System.Threading.Tasks"];

    // The project's implicit usings become the global usings of its files' conversion (GlobalUsings.Directives).
    internal static void Apply(string projectText)
    {
        GlobalUsings.Directives.Clear();
        if (projectText.Contains("<ImplicitUsings>enable</ImplicitUsings>", StringComparison.OrdinalIgnoreCase) || projectText.Contains("<ImplicitUsings>true</ImplicitUsings>", StringComparison.OrdinalIgnoreCase))
        {
            foreach (string namespaceName in ImplicitUsings)
                GlobalUsings.Directives.Add(new GlobalUsing("using " + namespaceName + ";"));
        }
    }
}
