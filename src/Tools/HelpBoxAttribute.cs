/*
 * Attribute that attaches a message and severity to a serialized field, to be shown as a help box.
 */
using System;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// AllowMultiple lets one field carry several help boxes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HelpBoxAttribute : PropertyAttribute
    {
        public string message;

        public MessageType messageType;

        public HelpBoxAttribute(string message, MessageType messageType = MessageType.None)
        {
            this.message = message;
            this.messageType = messageType;
        }

        public enum MessageType { None, Info, Warning, Error }
    }
}
