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
        public float WorldX { get; private set; }
        public float WorldY { get; private set; }
        internal float A { get; private set; } = 1f;
        internal float B { get; private set; }
        internal float C { get; private set; }
        internal float D { get; private set; } = 1f;

        /// <summary>Places the bone from its setup pose and its parent's world transform.</summary>
        internal void UpdateWorldTransform()
        {
            double rotation = Data.Rotation * Math.PI / 180.0;
            double rotationY = (Data.Rotation + 90f) * Math.PI / 180.0;
            float la = (float)Math.Cos(rotation) * Data.ScaleX;
            float lb = (float)Math.Cos(rotationY) * Data.ScaleY;
            float lc = (float)Math.Sin(rotation) * Data.ScaleX;
            float ld = (float)Math.Sin(rotationY) * Data.ScaleY;
            if (Parent == null)
            {
                A = la;
                B = lb;
                C = lc;
                D = ld;
                WorldX = Data.X;
                WorldY = Data.Y;
                return;
            }
            Bone p = Parent;
            WorldX = p.A * Data.X + p.B * Data.Y + p.WorldX;
            WorldY = p.C * Data.X + p.D * Data.Y + p.WorldY;
            A = p.A * la + p.B * lc;
            B = p.A * lb + p.B * ld;
            C = p.C * la + p.D * lc;
            D = p.C * lb + p.D * ld;
        }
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
            bone.UpdateWorldTransform();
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
