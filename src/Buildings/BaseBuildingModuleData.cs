/*
 * Base for serializable runtime data of one building module, holding the module ID and a link to
 * its holder asset. The link is not serialized, so after a binary copy GenericDataHolder looks the
 * holder up again by ID through BuildingsHelper. Subclasses call RaiseEventOnDataChanged to notify
 * listeners of a change.
 */
using System;
using Extensions;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public abstract class BaseBuildingModuleData
    {
        /// <summary>
        /// Kept out of serialization so a binary copy of the data does not carry the original's
        /// subscribers.
        /// </summary>
        [field: NonSerialized]
        public event Action<BaseBuildingModuleData> OnDataChanged;

        public string Id
        {
            get
            {
                return _id;
            }
        }

        protected BaseBuildingModuleDataHolder GenericDataHolder
        {
            get
            {
                // This test checks the plain reference, so a lookup runs only when no holder is
                // stored; a lookup that returns null is not kept, so each later access repeats it.
                if (_buildingModuleDataHolder is null)
                {
                    _buildingModuleDataHolder = BuildingsHelper.GetBuildingModuleDataHolder(Id);
                }

                // Unity's equality applies here, so the warning also fires for a stored holder
                // that has since been destroyed.
                if (_buildingModuleDataHolder == null)
                {
                    Debug.LogWarning($"No building module data holder found in buildings repository with ID: {Id.WrapInDebugColorTag(Color.red)}");
                }
                return _buildingModuleDataHolder;
            }
        }

        public BaseBuildingModuleData(string id, BaseBuildingModuleDataHolder buildingModuleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = buildingModuleDataHolder;
        }

        protected void RaiseEventOnDataChanged(Action<BaseBuildingModuleData> additionalAction = null)
        {
            // The optional action runs before the event's subscribers.
            additionalAction?.Invoke(this);
            OnDataChanged?.Invoke(this);
        }

        protected string _id;
        [NonSerialized] private BaseBuildingModuleDataHolder _buildingModuleDataHolder;
    }
}
