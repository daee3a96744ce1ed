/*
 * Stages the close-up attack sequence for one ability result. It dims a background image and
 * slides the involved enemy and heroes off screen. It then moves their views under dedicated
 * close-up slots, plays the caster and target animations and slides them back in. Effects and
 * sound start, it waits a set time, and then the process runs in reverse. Each stage rebuilds the
 * hero list into the shared _heroes field, and _originalSlotsMap keeps the parent each view had
 * before the move so the out transition can put it back; AnimateAttack is the entry point and must
 * run as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.FX;
using CoreGame.Data.Skin;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;

public class AnimuCameraManager : MonoBehaviour
{
   [SerializeField] private Transform _monsterSlot;
   [SerializeField] private Transform _singleTarget;
  [SerializeField] private Transform[] _duoTarget;
  [SerializeField] private Transform[] _trioTarget;
  [SerializeField] private Cinemachine.CinemachineVirtualCamera _animuVirtualCamera;
  [SerializeField] private GameObject _animuCam;
  [SerializeField] private GameObject _missAbilityObj;
  /// <summary>
  /// Seconds the staged scene is held after effects and sound start and before the out transition
  /// begins.
  /// </summary>
  [SerializeField] private float _animuCameraDuration;
  [SerializeField] private Image _attackBgImage;
  /// <summary>
  /// Distance on local X used to push views off screen: enemies move to the negative side, heroes
  /// to the positive side.
  /// </summary>
  [SerializeField] private float _offscreenXOffset;
  [SerializeField] private float _transitionTime;

  /// <summary>
  /// Parent each moved character had before being put in a close-up slot; cleared at the start of
  /// every AnimateAttack and read back when restoring.
  /// </summary>
  private Dictionary<Character, Transform> _originalSlotsMap = new Dictionary<Character, Transform>();
  private List<SkeletonAnimation> _fxs = new List<SkeletonAnimation>();
   private List<Character> _heroes = new List<Character>();

   private CoreGame.Data.Game.Tactic.BattleData _data => GameData.Current.BattleData;

   /// <summary>
   /// Runs the stages in a fixed order: the in transition finishes before effects spawn, and the
   /// hold wait ends before the out transition reads _originalSlotsMap.
   /// </summary>
   public IEnumerator AnimateAttack(AbilityResult abilityResult)
   {
      _originalSlotsMap.Clear();
      yield return HandleInTransition(abilityResult);
      SpawnFx(abilityResult);
      SingletonMonoBehaviour<AudioManager>.Instance.PlayOneShotSfx(abilityResult);
      yield return new WaitForSeconds(_animuCameraDuration);
      yield return HandleOutTransition(abilityResult);
      yield return null;
   }

   private IEnumerator HandleInTransition(AbilityResult abilityResult)
   {
       var seq = DOTween.Sequence();
       seq.Insert(0f, _attackBgImage.DOFade(0.5f, _transitionTime));

       _heroes.Clear();
       // Only one distinct enemy target is supported: SingleOrDefault throws when two different
       // enemies are targeted, and DefaultIfEmpty yields null when none are. An enemy caster
       // replaces this value below.
       Character monster = (from r in abilityResult.CharactersAbilityResult
           select r.Target.Character
           into target
           where target is Enemy
           select target).Distinct().DefaultIfEmpty().SingleOrDefault();
       _heroes.AddRange(from r in abilityResult.CharactersAbilityResult
           select r.Target.Character
           into target
           where target is Hero
           select target);
       // A hero caster joins the hero list so it slides and gets a slot even when it is not among
       // the targets.
       if (abilityResult.Caster is Hero && !_heroes.Contains(abilityResult.Caster))
       {
           _heroes.Add(abilityResult.Caster);
       }

       if (abilityResult.Caster is Enemy)
       {
           monster = abilityResult.Caster;
       }
       
      if(monster != null)
      {
          seq.Insert(0f, monster.View.transform.DOLocalMoveX(-_offscreenXOffset, _transitionTime));
      }

      foreach (var c in _heroes)
      {
          seq.Insert(0f, c.View.transform.DOLocalMoveX(_offscreenXOffset, _transitionTime));
      }
      // Reparenting and animations wait until the slide out has completed, so the swap happens
      // while the views are off screen.
      yield return seq.WaitForCompletion();
      HandlePlayerAttackEnemyPositioning(abilityResult);
      PlayAnimations(abilityResult);
      seq = DOTween.Sequence();
      seq.Insert(0f, _attackBgImage.DOFade(1f, _transitionTime));
      // Slides back to local X 0 inside the new slots; with an offset of 10, an enemy that ended
      // the slide at -10 keeps -10 through the reparent, is shifted to -20, then tweens to 0.
      if(monster != null)
      {
          seq.Insert(0f, monster.View.transform.DOLocalMoveX(0f, _transitionTime));
      }
      foreach (var c in _heroes)
      {
          seq.Insert(0f, c.View.transform.DOLocalMoveX(0f, _transitionTime));
      }
      yield return seq.WaitForCompletion();
   }
   
   private IEnumerator HandleOutTransition(AbilityResult abilityResult)
   {
       var seq = DOTween.Sequence();
       // Mirrors the in transition, but restores the original parents between the two slides and
       // fades the background fully out at the end.
       seq.Insert(0f, _attackBgImage.DOFade(0.5f, _transitionTime));

       _heroes.Clear();
       Character monster = (from r in abilityResult.CharactersAbilityResult
                                select r.Target.Character
           into target
                                where target is Enemy
                                select target).Distinct().DefaultIfEmpty().SingleOrDefault();
       _heroes.AddRange(from r in abilityResult.CharactersAbilityResult
           select r.Target.Character
           into target
           where target is Hero
           select target);
       if(abilityResult.Caster is Hero && !_heroes.Contains(abilityResult.Caster))
       {
           _heroes.Add(abilityResult.Caster);
       }

       if(abilityResult.Caster is Enemy)
       {
           monster = abilityResult.Caster;
       }
       
      if(monster != null)
      {
          seq.Insert(0f, monster.View.transform.DOLocalMoveX(-_offscreenXOffset, _transitionTime));
      }

      foreach (var c in _heroes)
      {
          seq.Insert(0f, c.View.transform.DOLocalMoveX(_offscreenXOffset, _transitionTime));
      }
      yield return seq.WaitForCompletion();
      // Views return under their original parents shifted further off screen, so the second slide
      // brings them back to local X 0 in the normal layout.
      RestoreCharactersPositionsWithOffset();
      seq = DOTween.Sequence();
      seq.Insert(0f, _attackBgImage.DOFade(0f, _transitionTime));
      if(monster != null)
      {
          seq.Insert(0f, monster.View.transform.DOLocalMoveX(0f, _transitionTime));
      }
      foreach (var c in _heroes)
      {
          seq.Insert(0f, c.View.transform.DOLocalMoveX(0f, _transitionTime));
      }
      yield return seq.WaitForCompletion();
   }

   private void HandlePlayerAttackEnemyPositioning(AbilityResult abilityResult)
   {
       // The miss object is shown only when the ability did not hit.
       _missAbilityObj.SetActive(!abilityResult.IsHit);
       _heroes.Clear();
       Character monster = (from r in abilityResult.CharactersAbilityResult
                                select r.Target.Character
           into target
                                where target is Enemy
                                select target).Distinct().DefaultIfEmpty().SingleOrDefault();
       // Hero targets are deduplicated here, so the count below matches the number of distinct
       // heroes.
       _heroes.AddRange((from r in abilityResult.CharactersAbilityResult
           select r.Target.Character
           into target
           where target is Hero
           select target).Distinct());
       if(abilityResult.Caster is Hero && !_heroes.Contains(abilityResult.Caster))
       {
           _heroes.Add(abilityResult.Caster);
       }

       if(abilityResult.Caster is Enemy)
       {
           monster = abilityResult.Caster;
       }

       if(monster != null)
       {
           SetupMonsterSlot(monster);
       }

       // Layout is chosen by hero count; with zero or more than three heroes no hero is moved into
       // a slot and they stay under their normal parents.
       if (_heroes.Count == 1)
       {
           SetupSingleSlot(_heroes[0]);
       }
       else if (_heroes.Count == 2)
       {
           SetupDuoSlot(_heroes);
       }
       else if (_heroes.Count == 3)
       {
           SetupTrioSlot(_heroes);
       }
   }

   private void SetupMonsterSlot(Character monster)
   {
       InitializeSkeletonDataAsset(monster,_monsterSlot);
   }
   
   private void SetupSingleSlot(Character character)
   {
       InitializeSkeletonDataAsset(character,_singleTarget);
   }

   private void SetupDuoSlot(List<Character> characters)
   {
      if (characters == null || characters.Count == 0)
      {
          return;
      }

      // Each duo slot takes the character at the same index, so _duoTarget must not hold more
      // slots than the list holds characters; null slots or characters are skipped.
      for (int i = 0; i < _duoTarget.Length; i++)
      {
         Transform slot = _duoTarget[i];
         Character c = characters[i];
         if (slot != null && c != null)
         {
            InitializeSkeletonDataAsset(c, slot);
         }
      }
   }

   private void SetupTrioSlot(List<Character> characters)
   {
      if (characters == null || characters.Count == 0)
      {
          return;
      }

      // Each trio slot takes the character at the same index with no slot check, so the list must
      // have at least as many entries as _trioTarget.
      for (int i = 0; i < _trioTarget.Length; i++)
      {
         Transform slot = _trioTarget[i];
         Character c = characters[i];
         InitializeSkeletonDataAsset(c, slot);
      }
   }
   
   /// <summary>
   /// Records the current parent, then reparents keeping the local position, which after the slide
   /// out is already off screen; the extra shift doubles that distance on the same side.
   /// </summary>
   private void InitializeSkeletonDataAsset(Character character, Transform slot)
   {
      if(character == null) return;
      _originalSlotsMap[character] = character.View.transform.parent;
      character.View.transform.SetParent(slot, false);
      // Copies the slot's layer onto the view's root object only, so it is drawn with whatever
      // layer the slot uses; child objects keep their own layers.
      character.View.gameObject.layer = character.View.transform.parent.gameObject.layer;
      if (character is Enemy)
      {
          character.View.transform.localPosition -= new Vector3(_offscreenXOffset, 0, 0);
      }
      else{
          character.View.transform.localPosition += new Vector3(_offscreenXOffset, 0, 0);
      }
   }

   private void RestoreCharactersPositionsWithOffset()
   {
       // Entries are not removed here; the map is only cleared when the next AnimateAttack starts.
       foreach (var kvp in _originalSlotsMap)
       {
           Character c = kvp.Key;
           c.View.transform.SetParent(kvp.Value, false);
           c.View.gameObject.layer = c.View.transform.parent.gameObject.layer;
           if (c is Enemy)
           {
               c.View.transform.localPosition -= new Vector3(_offscreenXOffset, 0, 0);
           }
           else
           {
               c.View.transform.localPosition += new Vector3(_offscreenXOffset, 0, 0);
           }

           // Targets left in hurt and a caster left in its ability animation are reset to the
           // looping idle.
           c.View.SkeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
       }
   }
   
   public void SpawnFx(AbilityResult abilityResult)
   {
       // Only references are cleared; effects from a previous call are not destroyed here.
       _fxs.Clear();
       Ability ability = AbilityDatabase.GetAbilityById(abilityResult.AblityId);
       if (ability == null) return;

       ISpineResource fx = FXDatabase.GetFxById(ability.Fx);
       
       if(fx == null) return;
       // One effect is created per entry in CharactersAbilityResult, so a character listed twice
       // gets two effects.
       foreach (var c in abilityResult.CharactersAbilityResult)
       {
           var character = c.Target.Character;
            
           SkeletonAnimation animation = SkeletonAnimation.NewSkeletonAnimationGameObject((fx).GetSkeleton);
           
           // Plays the first animation defined in the effect's skeleton data, which must define at
           // least one, because First throws on an empty sequence.
           string animationName = animation.SkeletonDataAsset.GetSkeletonData(true).Animations.First().Name;
            
               
           animation.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
           // Sorting order 10 draws the effect above renderers in the same sorting layer that have
           // a lower order.
           animation.GetComponent<MeshRenderer>().sortingOrder = 10;

           animation.Initialize(true);
           
           // Each effect destroys its own GameObject when its single non-looping play completes.
           animation.AnimationState.SetAnimation(0, animationName, false).Complete += delegate (TrackEntry d)
           {
               // On completion the whole effect game object is destroyed.
               Destroy(animation.gameObject);
           };
                   
           animation.transform.SetParent(character.View.FxContainer.transform,false);
           animation.gameObject.layer = character.View.gameObject.layer;
           _fxs.Add(animation);
       }
   }
   
   public void RemoveFx()
   {
       foreach (var fx in _fxs)
       {
           // Effects already destroyed by their completion callback compare equal to null through
           // Unity's object equality and are skipped.
           if (fx == null) continue;
           Destroy(fx.gameObject);
       }
   }

   public void PlayAnimations(AbilityResult abilityResult)
   {
       Ability ability = AbilityDatabase.GetAbilityById(abilityResult.AblityId);

       if (ability == null) return;
       
       // The animation name is checked against the caster's skeleton before the caster plays it.
       if (!String.IsNullOrEmpty(ability.Anim))
       {
           SkeletonAnimation casterSkeleton = abilityResult.Caster.View.SkeletonAnimation;
           if (casterSkeleton != null && casterSkeleton.skeleton.Data.FindAnimation(ability.Anim) != null)
           {
               casterSkeleton.AnimationState.SetAnimation(0, ability.Anim, false);
           }
       }

       // Abilities that deal no damage but trigger tempered damneds, have an evoke value above
       // zero or list scorch damneds leave the targets in their current animation.
       if (!EffectHelper.IsADmgDealingAbility(abilityResult) && (abilityResult.TriggerTemperedDamneds || abilityResult.EvokeValue > 0 
                                                               || abilityResult.ScorchDamneds.Count > 0)) return;

       foreach (var c in abilityResult.CharactersAbilityResult)
       {
           // The caster is skipped even when it is also a target, so it keeps its ability
           // animation.
           if (c.Target.Character != abilityResult.Caster)
           {
               var character = c.Target.Character;

               SkeletonAnimation skeletonAnimation = character.View.SkeletonAnimation;
               if (skeletonAnimation != null)
               {
                   // Any positive damage plays hurt once; zero damage loops idle.
                   if (c.DamageTaken > 0)
                   {
                       skeletonAnimation.AnimationState.SetAnimation(0, "hurt", false);
                   }
                   else
                   {
                       skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);
                   }
               }
           }
       }
   }
}
