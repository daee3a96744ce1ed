/*
 * Three states of a map node; Locked is 0 and thus the default.
 */
namespace Map
{
    public enum NodeStates { Locked, Visited, Attainable }
}
