/*
 * A body part tracks its own hit points, clamped between 0 and MaxHp, and pushes each change to
 * its view when one is attached. Whenever a change leaves the part at zero hit points, it calls
 * AIHelper.ChangeEnemyQueueElement with SteelNumber minus one and the part's blue and red ability
 * ids. That includes later changes to a part that is already broken.
 */
using System;
using UnityEngine;
using CoreGame.Abilities;
using CoreGame.Data.Characters;

namespace CoreGame.BodyParts
{
    [Serializable]
    public class BodyPart : IAbilityTarget
    {
        public int MaxHp;
        public int CurrentHp;
        public string BoneName;
        public string SlotName;
        public string AttachementNormalName;
        public string AttachementDamagedName;
        public string BodyPartName;
        public string BodyPartDescription;
        public string IconId;
        public int SteelNumber;
        public string BlueAbilityId;
        public string RedAbilityId;
        [NonSerialized]
        public Data.Characters.Character LinkedCharacter;
        [NonSerialized]
        public BodyPartView View;

        public Data.Characters.Character Character => LinkedCharacter;

        public bool IsBroken()
        {
            if (CurrentHp <= 0f)
                return true;
            return false;
        }

        public void ApplyHpChange(int hpChange)
        {
            // The new total is clamped first and the difference taken, so the applied change never
            // overshoots: with 5 of 10 HP, a change of -8 applies -5 and a change of +20 applies
            // +5.
            int _hpChange = Mathf.Clamp(CurrentHp + hpChange, 0, MaxHp) - CurrentHp;
            CurrentHp += _hpChange;

            if (View != null)
            {
                View.HandleHpChange();
            }

            if (IsBroken())
            {
                AIHelper.ChangeEnemyQueueElement(SteelNumber - 1, BlueAbilityId, RedAbilityId);
            }
        }

        public void SetTargetIndicatorActive(bool active)
        {
            View.SetTargetIndicatorActive(active);
        }
    }
}
