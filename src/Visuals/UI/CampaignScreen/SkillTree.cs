/*
 * Fills rows of three skill slots from a hero's per-level ability lists and handles buying skills.
 * RefreshSkillTree matches row i to the hero's level data i and resolves each ability ID through
 * the ability database. Each slot then gets its ability, the hero and the row index. While
 * enabled, the tree listens to static hover and click events from every skill item. A click tries
 * to buy that skill, and on success it redraws the tree and plays the item's unlock effect.
 */
using System;
using System.Linq;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;

namespace Visuals.UI.CampaignScreen
{
    public class SkillTree : MonoBehaviour
    {
        [Serializable]
        public class SkillRow
        {
            public SkilltreeListItem Skill1;
            public SkilltreeListItem Skill2;
            public SkilltreeListItem Skill3;
        }

        [SerializeField]
        private SkillRow[] _skillRows = null;

        [SerializeField]
        private SkillDetailPanel _skillDetails = null;

        private Hero _hero;

        public void RefreshSkillTree(Hero hero)
        {
            _hero = hero;
            var levelDatas = hero.LevelDatas;

            for (int i = 0; i < _skillRows.Length; i++)
            {
                // Any exception hides all three slots of the row and logs it, such as running out
                // of level entries or having fewer than three abilities. For example, with 4 rows
                // and 3 level entries, row 3 is hidden.
                try
                {
                    var abilities = levelDatas[i].Abilities.Select(id => AbilityDatabase.GetAbilityById(id)).ToArray();
                    var row = _skillRows[i];
                    row.Skill1.SetAbility(abilities[0], hero, i);
                    row.Skill2.SetAbility(abilities[1], hero, i);
                    row.Skill3.SetAbility(abilities[2], hero, i);
                }
                catch (Exception e)
                {
                    _skillRows[i].Skill1.gameObject.SetActive(false);
                    _skillRows[i].Skill2.gameObject.SetActive(false);
                    _skillRows[i].Skill3.gameObject.SetActive(false);
                    Debug.Log(e);
                }
            }

            // Clears the detail panel after every rebuild.
            _skillDetails.SetData(null, 0, null);
        }

        private void OnEnable()
        {
            // These events are static, so pairing this with the removal in OnDisable keeps
            // disabled trees from handling clicks and keeps handlers from stacking when the tree
            // is enabled again.
            SkilltreeListItem.ItemHovered += OnSkillHover;
            SkilltreeListItem.ItemClicked += OnSkillClicked;
        }

        private void OnSkillClicked(SkilltreeListItem obj)
        {
            if (SkillMarketHelper.BuySkill(_hero, obj.Ability, obj.LevelRequired))
            {
                RefreshSkillTree(_hero);
                obj.ShowUnlockFx();
            }
        }

        private void OnSkillHover(SkilltreeListItem obj)
        {
        }

        private void OnDisable()
        {
            SkilltreeListItem.ItemHovered -= OnSkillHover;
            SkilltreeListItem.ItemClicked -= OnSkillClicked;
        }
    }
}
