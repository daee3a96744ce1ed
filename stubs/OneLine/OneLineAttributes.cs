// Stand-in for the OneLine inspector plug-in (editor drawing only: the attributes do nothing at run time).
using System;
using UnityEngine;

namespace OneLine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class OneLineAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class OneLineWithHeaderAttribute : OneLineAttribute
    {
    }
}
