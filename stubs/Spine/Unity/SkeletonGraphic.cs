// Stand-in for the Spine Unity runtime (spine-unity): a skeleton shown as a UI graphic.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized]
        public Skeleton skeleton;

        [NonSerialized]
        public AnimationState state;

        [NonSerialized]
        private bool _valid;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (_valid && !overwrite)
            {
                return;
            }
            _valid = false;
            skeleton = null;
            state = null;
            SkeletonData data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(false);
            if (data == null)
            {
                return;
            }
            skeleton = new Skeleton(data);
            state = new AnimationState(data);
            _valid = true;
        }

        /// <summary>
        /// Only the animation state's time moves on here; spine-unity's SkeletonGraphic also
        /// applies the state to the skeleton, updates its world transforms and rebuilds the UI
        /// mesh.
        /// </summary>
        public virtual void Update()
        {
            if (_valid)
            {
                state.Update(Time.deltaTime);
            }
        }
    }
}
