// Stand-in for the Spine Unity runtime (spine-unity): skeleton components advanced by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);

    /// <summary>Builds the skeleton from its asset and, each late update, the renderer's material list.</summary>
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized]
        public Skeleton skeleton;

        [NonSerialized]
        public bool valid;

        public event SkeletonRendererDelegate OnMeshAndMaterialsUpdated;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public Dictionary<Slot, Material> CustomSlotMaterials { get; } = new Dictionary<Slot, Material>();

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite, bool quiet = false)
        {
            if (valid && !overwrite)
            {
                return;
            }
            valid = false;
            skeleton = null;
            SkeletonData data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(quiet);
            if (data == null)
            {
                return;
            }
            if (GetComponent<MeshFilter>() == null)
            {
                gameObject.AddComponent<MeshFilter>();
            }
            if (GetComponent<MeshRenderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
            skeleton = new Skeleton(data);
            valid = true;
            UpdateMaterials();
        }

        /// <summary>
        /// Only the renderer's material list is rebuilt here and no mesh is made, while
        /// spine-unity's SkeletonRenderer also generates the skeleton's mesh into the MeshFilter
        /// each late update.
        /// </summary>
        public virtual void LateUpdate()
        {
            if (valid)
            {
                UpdateMaterials();
            }
        }

        /// <summary>One material per run of slots drawn with it, a slot's custom material first.</summary>
        private void UpdateMaterials()
        {
            List<Material> materials = new List<Material>();
            foreach (Slot slot in skeleton.Slots)
            {
                if (slot.Attachment == null)
                {
                    continue;
                }
                if (!CustomSlotMaterials.TryGetValue(slot, out Material material))
                {
                    material = slot.Attachment.Material;
                }
                if (material != null && (materials.Count == 0 || materials[materials.Count - 1] != material))
                {
                    materials.Add(material);
                }
            }
            GetComponent<MeshRenderer>().sharedMaterials = materials.ToArray();
            OnMeshAndMaterialsUpdated?.Invoke(this);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized]
        public AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public static SkeletonAnimation NewSkeletonAnimationGameObject(SkeletonDataAsset skeletonDataAsset, bool quiet = false)
        {
            GameObject gameObject = new GameObject("New Spine GameObject");
            gameObject.AddComponent<MeshFilter>();
            gameObject.AddComponent<MeshRenderer>();
            SkeletonAnimation animation = gameObject.AddComponent<SkeletonAnimation>();
            if (skeletonDataAsset != null)
            {
                animation.skeletonDataAsset = skeletonDataAsset;
                animation.Initialize(false, quiet);
            }
            return animation;
        }

        public override void Initialize(bool overwrite, bool quiet = false)
        {
            if (valid && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite, quiet);
            state = valid ? new AnimationState(skeleton.Data) : null;
        }

        /// <summary>
        /// Only the state's time moves on here; spine-unity's SkeletonAnimation also applies the
        /// state to the skeleton and updates its world transforms.
        /// </summary>
        public virtual void Update()
        {
            if (valid && state != null)
            {
                state.Update(Time.deltaTime);
            }
        }
    }

    public static class SkeletonExtensions
    {
        /// <summary>The atlas page material that draws the attachment, or null without an atlas.</summary>
        public static Material GetMaterial(this Attachment attachment)
        {
            return attachment?.Material;
        }
    }
}
