// Namespaces imported by Symbols/SymbolTable.LocalsAndConflicts.cs whose members live elsewhere (global aliases).
namespace InstantVBLogic.Settings
{
}

namespace InstantVBLogic.Text
{
}

namespace InstantVBLogic.Types
{
}
