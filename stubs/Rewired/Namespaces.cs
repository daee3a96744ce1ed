// Stand-in for the Rewired input plug-in: namespaces that src names in `using` lines but takes nothing from.
namespace Rewired.Data.Mapping
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.HID
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.Interfaces
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.Internal
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.Platforms
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.UI.ControlMapper
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.Utils
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.Utils.Classes.Data
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Rewired.Utils.Platforms.Windows
{
    internal static class NamespaceAnchor
    {
    }
}
