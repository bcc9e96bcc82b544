// Other names of state-layer types that the desktop program uses too. This file is compiled into the engine
// and is meant to be linked into the desktop project (global using aliases do not cross assemblies).
global using _g507 = WarningKind;
global using _g508 = WarningMessage;
global using Copyright_LorriVik_g1041 = _g1041;
global using ConversionStatistics = _g1041;
global using _g65 = InstantVBGlobals;
global using fCase = InstantVBGlobals;
global using ConversionInfo = _g18;
global using ConversionMessages = _g2874;
global using dMessages = _g2874;
global using FileSystemIO = _g2880;
global using fText = _g2880;
global using fFiles = _g2880;
global using ConversionReport = _g2920;
global using eLicensing = Licensing;
global using fLicensing = Licensing;
