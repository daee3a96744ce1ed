/*
 * One level step: required experience, stat modifiers and ability ids. Hero.MaxLevel counts these
 * entries.
 */
using System;
using System.Collections.Generic;
using CoreGame.Data.Ability;
using CoreGame.Data.Enumerations;

namespace CoreGame.Data.Characters
{
    [Serializable]
    public class LevelData
    {
        public int ExpRequired;
        public List<StatModifier> StatModifiers;
        public string[] Abilities;
    }
}
