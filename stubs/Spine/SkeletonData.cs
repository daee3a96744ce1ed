// Stand-in for the Spine runtime (spine-csharp): skeleton data read from a Spine JSON export.
using System;
using System.Collections.Generic;
using System.Text.Json;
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
        public float X { get; internal set; }
        public float Y { get; internal set; }
        public float Rotation { get; internal set; }
        public float ScaleX { get; internal set; } = 1f;
        public float ScaleY { get; internal set; } = 1f;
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
    /// Bones, slots, default skin attachments and animations of a skeleton. A skeleton with no
    /// JSON (a placeholder for art that is not here) has whatever bone, slot, attachment or
    /// animation it is asked for, each animation lasting <see cref="PlaceholderDuration"/>.
    /// </summary>
    public class SkeletonData
    {
        public const float PlaceholderDuration = 1f;

        private readonly Dictionary<string, Attachment> _attachments = new Dictionary<string, Attachment>();
        private readonly bool _placeholder;
        private readonly Material _material;

        internal SkeletonData(string json, float scale, Material material)
        {
            _material = material;
            Bones.Add(new BoneData("root", null));
            if (string.IsNullOrWhiteSpace(json))
            {
                _placeholder = true;
                Animations.Add(new Animation("animation", PlaceholderDuration));
                return;
            }
            Bones.Clear();
            using JsonDocument document = JsonDocument.Parse(json);
            JsonElement root = document.RootElement;
            if (root.TryGetProperty("bones", out JsonElement bones))
            {
                foreach (JsonElement bone in bones.EnumerateArray())
                {
                    BoneData parent = bone.TryGetProperty("parent", out JsonElement p) ? FindBone(p.GetString()) : null;
                    Bones.Add(new BoneData(bone.GetProperty("name").GetString(), parent)
                    {
                        X = Number(bone, "x", 0f) * scale,
                        Y = Number(bone, "y", 0f) * scale,
                        Rotation = Number(bone, "rotation", 0f),
                        ScaleX = Number(bone, "scaleX", 1f),
                        ScaleY = Number(bone, "scaleY", 1f)
                    });
                }
            }
            if (root.TryGetProperty("slots", out JsonElement slots))
            {
                foreach (JsonElement slot in slots.EnumerateArray())
                {
                    string attachment = slot.TryGetProperty("attachment", out JsonElement a) ? a.GetString() : null;
                    Slots.Add(new SlotData(slot.GetProperty("name").GetString(), FindBone(slot.GetProperty("bone").GetString()), attachment));
                }
            }
            if (root.TryGetProperty("skins", out JsonElement skins))
            {
                // Spine 3.8 and later write a list of named skins, older versions an object by skin name.
                JsonElement defaultSkin = default;
                if (skins.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement skin in skins.EnumerateArray())
                    {
                        if (skin.GetProperty("name").GetString() == "default" && skin.TryGetProperty("attachments", out JsonElement attachments))
                        {
                            defaultSkin = attachments;
                        }
                    }
                }
                else
                {
                    skins.TryGetProperty("default", out defaultSkin);
                }
                if (defaultSkin.ValueKind == JsonValueKind.Object)
                {
                    foreach (JsonProperty slot in defaultSkin.EnumerateObject())
                    {
                        foreach (JsonProperty attachment in slot.Value.EnumerateObject())
                        {
                            _attachments[slot.Name + "/" + attachment.Name] = new Attachment(attachment.Name, material);
                        }
                    }
                }
            }
            if (root.TryGetProperty("animations", out JsonElement animations))
            {
                foreach (JsonProperty animation in animations.EnumerateObject())
                {
                    float duration = LastKeyTime(animation.Value);
                    Animations.Add(new Animation(animation.Name, duration > 0f ? duration : PlaceholderDuration));
                }
            }
        }

        public List<BoneData> Bones { get; } = new List<BoneData>();
        public List<SlotData> Slots { get; } = new List<SlotData>();
        public List<Animation> Animations { get; } = new List<Animation>();

        public BoneData FindBone(string boneName)
        {
            BoneData bone = Bones.Find(b => b.Name == boneName);
            if (bone == null && _placeholder && boneName != null)
            {
                bone = new BoneData(boneName, Bones[0]);
                Bones.Add(bone);
            }
            return bone;
        }

        public SlotData FindSlot(string slotName)
        {
            SlotData slot = Slots.Find(s => s.Name == slotName);
            if (slot == null && _placeholder && slotName != null)
            {
                slot = new SlotData(slotName, Bones[0], null);
                Slots.Add(slot);
            }
            return slot;
        }

        public Animation FindAnimation(string animationName)
        {
            Animation animation = Animations.Find(a => a.Name == animationName);
            if (animation == null && _placeholder && animationName != null)
            {
                animation = new Animation(animationName, PlaceholderDuration);
                Animations.Add(animation);
            }
            return animation;
        }

        internal Attachment FindAttachment(string slotName, string attachmentName)
        {
            string key = slotName + "/" + attachmentName;
            if (!_attachments.TryGetValue(key, out Attachment attachment) && _placeholder)
            {
                attachment = new Attachment(attachmentName, _material);
                _attachments[key] = attachment;
            }
            return attachment;
        }

        private static float Number(JsonElement element, string name, float fallback)
        {
            return element.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.Number ? value.GetSingle() : fallback;
        }

        /// <summary>An animation lasts until its last key; keys sit in timelines at any depth.</summary>
        private static float LastKeyTime(JsonElement element)
        {
            float last = 0f;
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    last = property.Name == "time" && property.Value.ValueKind == JsonValueKind.Number
                        ? Math.Max(last, property.Value.GetSingle())
                        : Math.Max(last, LastKeyTime(property.Value));
                }
            }
            else if (element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in element.EnumerateArray())
                {
                    last = Math.Max(last, LastKeyTime(item));
                }
            }
            return last;
        }
    }
}
