// Stand-in for the Spine runtime (spine-csharp): a skeleton instance in its setup pose.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Bone
    {
        internal Bone(BoneData data, Bone parent)
        {
            Data = data;
            Parent = parent;
        }

        public BoneData Data { get; }
        public Bone Parent { get; }
        /// <summary>A placeholder skeleton's bones all sit at its origin.</summary>
        public float WorldX { get; }
        public float WorldY { get; }
    }

    public class Slot
    {
        internal Slot(SlotData data, Bone bone)
        {
            Data = data;
            Bone = bone;
        }

        public SlotData Data { get; }
        public Bone Bone { get; }
        public Attachment Attachment { get; set; }
    }

    public class Skeleton
    {
        private readonly List<Bone> _bones = new List<Bone>();
        private readonly List<Slot> _slots = new List<Slot>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (BoneData bone in data.Bones)
            {
                AddBone(bone);
            }
            foreach (SlotData slot in data.Slots)
            {
                AddSlot(slot);
            }
        }

        public SkeletonData Data { get; }

        /// <summary>Slots in draw order.</summary>
        public IReadOnlyList<Slot> Slots => _slots;

        public Bone FindBone(string boneName)
        {
            Bone bone = _bones.Find(b => b.Data.Name == boneName);
            if (bone == null)
            {
                BoneData data = Data.FindBone(boneName);
                bone = data == null ? null : AddBone(data);
            }
            return bone;
        }

        public Slot FindSlot(string slotName)
        {
            Slot slot = _slots.Find(s => s.Data.Name == slotName);
            if (slot == null)
            {
                SlotData data = Data.FindSlot(slotName);
                slot = data == null ? null : AddSlot(data);
            }
            return slot;
        }

        /// <summary>
        /// Looks the attachment up in the skeleton data only; Spine's Skeleton has a current skin
        /// and checks it before the data's default skin, which this stub has no notion of.
        /// </summary>
        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            return Data.FindAttachment(slotName, attachmentName);
        }

        /// <summary>Shows an attachment in a slot (null clears it); throws as Spine does for unknown names.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            Slot slot = FindSlot(slotName) ?? throw new Exception("Slot not found: " + slotName);
            Attachment attachment = null;
            if (attachmentName != null)
            {
                attachment = GetAttachment(slotName, attachmentName) ?? throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            }
            slot.Attachment = attachment;
        }

        private Bone AddBone(BoneData data)
        {
            Bone parent = data.Parent == null ? null : FindBone(data.Parent.Name);
            Bone bone = new Bone(data, parent);
            _bones.Add(bone);
            return bone;
        }

        private Slot AddSlot(SlotData data)
        {
            Slot slot = new Slot(data, FindBone(data.BoneData.Name));
            if (data.AttachmentName != null)
            {
                slot.Attachment = Data.FindAttachment(data.Name, data.AttachmentName);
            }
            _slots.Add(slot);
            return slot;
        }
    }
}
