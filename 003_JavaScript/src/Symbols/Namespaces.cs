// Namespaces imported by InstantVBLogic/_g2136.cs whose members live elsewhere (global aliases).
namespace InstantVBLogic.Settings
{
}

namespace InstantVBLogic.Text
{
}

namespace InstantVBLogic.Types
{
}
