// The first-commit files of the desktop program are in the global namespace and name these windows without one.
global using App = Dorbevo.App;
global using MainWindow = Dorbevo.MainWindow;
// The engine's text helpers under the names the desktop program's files give them.
global using fStrings = _g1432;
global using fLines = _g1465;
global using fComments = Comments;
