// The first-commit files of the desktop program are in the global namespace and name these windows without one.
global using App = Dorbevo.App;
global using MainWindow = Dorbevo.MainWindow;
global using fComments = Comments;
// The project conversion flow's names: the facade over the main window, the two project converters
// and the engine's project state, text helpers, type store and assembly names.
global using _g2812 = AppUI;
global using ProjConversion = ProjectConversion;
global using SymbolTable = InstantVBLogic.Symbols.SymbolTable;
global using UnhandledFilePattern = ProjectSpecialFile;
global using ProjectTypeGuids = GeneralConstants;
