// Stand-in for the inspector attributes (Header, SerializeField) and for the namespaces that the game only
// names in a `using`: each gets one empty internal type so that the namespace exists.
using System;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.AI
{
    internal static class AiNamespace
    {
    }
}

namespace UnityEngine.UI.Extensions
{
    internal static class UiExtensionsNamespace
    {
    }
}

namespace UnityEngine.Rendering.LWRP
{
    internal static class LwrpNamespace
    {
    }
}

namespace UnityEngine.EventSystems
{
    internal static class EventSystemsNamespace
    {
    }
}

namespace DorsaRio.OptionManager
{
    internal static class OptionManagerNamespace
    {
    }
}
