/*
 * Points three arrow objects at an enemy's target by tilting them about the z axis. A
 * character-to-arrow map tells which direction a target lies in. ShowSingleArrow turns that into
 * an angle of +_angle, 0 or -_angle, offset by _centerPosition.z, and applies it to all three
 * arrows. Two coroutines turn the left or right arrow gradually from its current rotation over
 * _rotationAnimationTime. Init and Refresh have empty bodies.
 */
using System.Collections;
using System.Collections.Generic;
using CoreGame.Data.Characters;
using UnityEngine;

namespace Visuals.UI.BattleUI
{
    public class EnemyAggroIndicator : MonoBehaviour
    {
        [SerializeField]
        private GameObject _left;

        [SerializeField]
        private GameObject _center;

        [SerializeField]
        private GameObject _right;

        [SerializeField]
        private Vector3 _centerPosition;

        [SerializeField]
        private int _angle;

        [SerializeField]
        private float _rotationAnimationTime;

        /// <summary>
        /// Each entry records which of the three arrow objects stands for a target character's
        /// direction.
        /// </summary>
        private Dictionary<Character, GameObject> _dirMap = new Dictionary<Character, GameObject>();
        
        public void Init()
        {
        }

        public void Refresh()
        {
        }

        void ShowSingleArrow(Character target)
        {
            _dirMap.TryGetValue(target, out var obj);
            // TryGetValue leaves obj null for a character that is not mapped, so the arrows keep
            // their current rotation.
            if (obj == null) return;

            float z = 0f;
            // With _angle 30 and _centerPosition.z 90, a left target gives z = 120, a center
            // target 90 and a right target 60.
            if (obj == _left)
            {
                z = _angle;
            } else if (obj == _center)
            {
                z = 0f;
            } else if (obj == _right)
            {
                z = -_angle;
            }

            z += _centerPosition.z;
            
            _left.transform.eulerAngles = new Vector3(_left.transform.eulerAngles.x, _left.transform.eulerAngles.y, z);
            _center.transform.eulerAngles = new Vector3(_center.transform.eulerAngles.x, _center.transform.eulerAngles.y, z);
            _right.transform.eulerAngles = new Vector3(_right.transform.eulerAngles.x, _right.transform.eulerAngles.y, z);
        }

        IEnumerator LeftArrowRotationCoroutine()
        {
            var startRot = _left.transform.rotation;
            var t = 0f;
            while (t < _rotationAnimationTime)
            {
                t += Time.deltaTime;
                // t / _rotationAnimationTime climbs from 0 toward 1, so the arrow ends about
                // _angle past its start. t can overshoot: with t = 1.02 and a time of 1, the last
                // step turns 1.02 × _angle.
                _left.transform.rotation = startRot * Quaternion.AngleAxis(t / _rotationAnimationTime * _angle, Vector3.forward);
                yield return null;
            }
        }

        IEnumerator RightArrowRotationCoroutine()
        {
            var startRot = _right.transform.rotation;
            var t = 0f;
            while (t < _rotationAnimationTime)
            {
                t += Time.deltaTime;
                // Mirrors the left coroutine by turning through -_angle instead.
                _right.transform.rotation = startRot * Quaternion.AngleAxis(t / _rotationAnimationTime * -_angle, Vector3.forward);
                yield return null;
            }
        }

    }
}
