/*
 * Extends the controller template contract with three axis properties for a pedal device.
 */
namespace Rewired {
    using UnityEngine;

    public interface IFlightPedalsTemplate : IControllerTemplate {
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
