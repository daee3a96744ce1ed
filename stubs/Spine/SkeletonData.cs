// Stand-in for the Spine runtime (spine-csharp): skeleton data of a skeleton whose art is not here.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class BoneData
    {
        internal BoneData(string name, BoneData parent)
        {
            Name = name;
            Parent = parent;
        }

        public string Name { get; }
        public BoneData Parent { get; }
    }

    public class SlotData
    {
        internal SlotData(string name, BoneData boneData, string attachmentName)
        {
            Name = name;
            BoneData = boneData;
            AttachmentName = attachmentName;
        }

        public string Name { get; }
        public BoneData BoneData { get; }
        public string AttachmentName { get; }
    }

    public class Animation
    {
        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; }
    }

    public class Attachment
    {
        internal Attachment(string name, Material material)
        {
            Name = name;
            Material = material;
        }

        public string Name { get; }

        /// <summary>The atlas page's material that draws this attachment.</summary>
        internal Material Material { get; }
    }

    /// <summary>
    /// The skeleton's art (its Spine export) is not here: it has whatever bone, slot, attachment or
    /// animation it is asked for, each animation lasting <see cref="PlaceholderDuration"/>.
    /// </summary>
    public class SkeletonData
    {
        public const float PlaceholderDuration = 1f;

        private readonly Dictionary<string, Attachment> _attachments = new Dictionary<string, Attachment>();
        private readonly Material _material;

        internal SkeletonData(Material material)
        {
            _material = material;
            Bones.Add(new BoneData("root", null));
            Animations.Add(new Animation("animation", PlaceholderDuration));
        }

        public List<BoneData> Bones { get; } = new List<BoneData>();
        public List<SlotData> Slots { get; } = new List<SlotData>();
        public List<Animation> Animations { get; } = new List<Animation>();

        /// <summary>
        /// An unknown name adds a bone of that name, parented to the root bone, and returns it, and
        /// a null name returns null; spine-csharp's FindBone instead returns null for an unknown
        /// name and throws ArgumentNullException for a null one.
        /// </summary>
        public BoneData FindBone(string boneName)
        {
            BoneData bone = Bones.Find(b => b.Name == boneName);
            if (bone == null && boneName != null)
            {
                bone = new BoneData(boneName, Bones[0]);
                Bones.Add(bone);
            }
            return bone;
        }

        /// <summary>
        /// As in FindBone, an unknown slot is added on the root bone with no attachment, where
        /// spine-csharp returns null.
        /// </summary>
        public SlotData FindSlot(string slotName)
        {
            SlotData slot = Slots.Find(s => s.Name == slotName);
            if (slot == null && slotName != null)
            {
                slot = new SlotData(slotName, Bones[0], null);
                Slots.Add(slot);
            }
            return slot;
        }

        public Animation FindAnimation(string animationName)
        {
            Animation animation = Animations.Find(a => a.Name == animationName);
            if (animation == null && animationName != null)
            {
                animation = new Animation(animationName, PlaceholderDuration);
                Animations.Add(animation);
            }
            return animation;
        }

        internal Attachment FindAttachment(string slotName, string attachmentName)
        {
            string key = slotName + "/" + attachmentName;
            if (!_attachments.TryGetValue(key, out Attachment attachment))
            {
                attachment = new Attachment(attachmentName, _material);
                _attachments[key] = attachment;
            }
            return attachment;
        }
    }
}
