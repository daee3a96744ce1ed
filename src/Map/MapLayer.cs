/*
 * Inspector-editable settings for one map layer. They set its default action type and the chances
 * of the main or a random action. They also set its distance from the previous layer, the node
 * spacing, how much node positions are jittered, and the pool of alternative node actions.
 */
using System;
using System.Collections.Generic;
using OneLine;
using UnityEngine;

namespace Map
{
    [Serializable]
    public class MapLayer
    {
        [Tooltip("Default node for this map layer. If Randomize Nodes is 0, you will get this node 100% of the time")]
        public ActionType ActionType;
        /// <summary>
        /// Range only clamps the inspector slider. Values assigned in code are not limited.
        /// </summary>
        [Range(0, 1)]
        public float mainActionChance;
        /// <summary>
        /// OneLineWithHeader draws the min/max pair on one inspector line with a header.
        /// </summary>
        [OneLineWithHeader()] public FloatMinMax distanceFromPreviousLayer;
        [Tooltip("Distance between the nodes on this layer")]
        public float nodesApartDistance;
        [Tooltip("If this is set to 0, nodes on this layer will appear in a straight line. Closer to 1f = more position randomization")]
        [Range(0, 1)]
        public float randomizePosition;
        [Tooltip("Chance to get a random node that is different from the default node on this layer")]
        [Range(0, 1)]
        public float randomizeNodes;
        [Tooltip(" ")]
        public List<NodeActionData> nodeActionData = new List<NodeActionData>();
    }
    

}
