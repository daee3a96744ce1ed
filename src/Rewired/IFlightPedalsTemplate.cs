namespace Rewired {
    using UnityEngine;
    using Rewired.Interfaces;
    using Rewired.Internal;
    using Rewired.Data.Mapping;
    using Rewired.Platforms;
    using Rewired.HID;
    using Rewired.Utils.Platforms.Windows;

    /// <summary>
    /// Template with three axes, two pedals and a slide, each read as an axis.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
