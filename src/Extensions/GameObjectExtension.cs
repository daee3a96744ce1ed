using UnityEngine;


namespace Extensions
{

    /// <summary>
    /// Provides extension methods for game objects.
    /// </summary>
    public static class GameObjectExtension
    {

        public static T AssertComponent<T>(this GameObject gameObject) where T : Component
        {
            // An existing T is returned as is. Unity's overloaded == also treats a destroyed
            // component as missing, so a new one is added in that case.
            var component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    } //GameObjectExtension
} //Namespace
