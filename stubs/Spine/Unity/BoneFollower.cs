// Stand-in for the Spine Unity runtime (spine-unity): keeps a transform on a skeleton's bone.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
        public bool followZPosition = true;

        [NonSerialized]
        public Bone bone;

        private Skeleton _skeleton;

        public bool SetBone(string name)
        {
            Skeleton skeleton = skeletonRenderer == null ? null : skeletonRenderer.Skeleton;
            bone = skeleton?.FindBone(name);
            if (bone == null)
            {
                Debug.LogError("Bone not found: " + name);
                return false;
            }
            _skeleton = skeleton;
            boneName = name;
            return true;
        }

        /// <summary>
        /// Only the position follows the bone here; spine-unity's BoneFollower also turns the
        /// transform with the bone's rotation by default.
        /// </summary>
        public void LateUpdate()
        {
            if (skeletonRenderer == null || !skeletonRenderer.valid)
            {
                return;
            }
            // A rebuilt skeleton has bones of its own.
            if (bone == null || _skeleton != skeletonRenderer.skeleton)
            {
                _skeleton = skeletonRenderer.skeleton;
                bone = string.IsNullOrEmpty(boneName) ? null : _skeleton.FindBone(boneName);
                if (bone == null)
                {
                    return;
                }
            }
            Transform skeletonTransform = skeletonRenderer.transform;
            if (transform.parent == skeletonTransform)
            {
                transform.localPosition = new Vector3(bone.WorldX, bone.WorldY, followZPosition ? 0f : transform.localPosition.z);
            }
            else
            {
                Vector3 target = skeletonTransform.TransformPoint(bone.WorldX, bone.WorldY, 0f);
                transform.position = new Vector3(target.x, target.y, followZPosition ? target.z : transform.position.z);
            }
        }
    }
}
