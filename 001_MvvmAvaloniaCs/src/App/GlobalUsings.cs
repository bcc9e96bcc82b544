// The first-commit files of the desktop program are in the global namespace and name these windows without one.
global using App = Dorbevo.App;
global using MainWindow = Dorbevo.MainWindow;
