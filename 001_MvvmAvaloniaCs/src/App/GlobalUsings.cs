// The files of the desktop program in the global namespace name these types without their namespaces.
global using App = Dorbevo.App;
global using MainWindow = Dorbevo.MainWindow;
global using SymbolTable = InstantVBLogic.Symbols.SymbolTable;
