// Stand-in for the Rewired input plug-in: controllers and their maps.
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public abstract class Controller
    {
        protected Controller(ControllerType type, string name)
        {
            this.type = type;
            this.name = name;
        }

        public ControllerType type { get; }

        public string name { get; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, "Keyboard")
        {
        }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, "Mouse")
        {
        }

        /// <summary>Stand-in: axis 0 reads the engine's "Mouse X" axis, axis 1 its "Mouse Y".</summary>
        public float GetAxisRaw(int index) => UnityEngine.Input.GetAxis(index == 0 ? "Mouse X" : "Mouse Y");
    }

    public sealed class Joystick : Controller
    {
        /// <summary>Stand-in only: no device is here, so a caller makes the pad it wants to report.</summary>
        public Joystick(string name) : base(ControllerType.Joystick, name)
        {
        }
    }

    public class ControllerMap
    {
        private readonly List<ActionElementMap> _elementMaps;

        /// <summary>Stand-in only: a map of one controller with its bindings.</summary>
        public ControllerMap(Controller controller, int layoutId, params ActionElementMap[] elementMaps)
        {
            this.controller = controller;
            this.layoutId = layoutId;
            _elementMaps = new List<ActionElementMap>(elementMaps);
        }

        public Controller controller { get; }

        public ControllerType controllerType => controller.type;

        public int layoutId { get; }

        public bool enabled { get; set; } = true;

        public IList<ActionElementMap> AllMaps => _elementMaps;
    }

    public class ActionElementMap
    {
        /// <summary>Stand-in only: binds an action to a controller element.</summary>
        public ActionElementMap(int actionId, int elementIdentifierId, string elementIdentifierName)
        {
            this.actionId = actionId;
            this.elementIdentifierId = elementIdentifierId;
            this.elementIdentifierName = elementIdentifierName;
        }

        public int actionId { get; }

        public int elementIdentifierId { get; }

        public string elementIdentifierName { get; }
    }

    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }
}

namespace Rewired.Dev
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : System.Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfoAttribute : System.Attribute
    {
        public string friendlyName;
    }
}
