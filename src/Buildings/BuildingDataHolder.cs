/*
 * ScriptableObject asset describing one building: its template BuildingData, module holders,
 * prerequisite buildings, required enemy kill counts, icon and construction cost.
 * CreateBuildingData deep-copies the template through in-memory binary serialization and attaches
 * this asset to the copy, and TemporaryBuildingData keeps one such copy for lookups. Equality
 * compares building IDs read from the template, so two assets whose templates share an ID are
 * equal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Tools;
using UnityEngine;

namespace Buildings
{
    [CreateAssetMenu(fileName = "Building data", menuName = "Data/Buildings/Building", order = 1440)]
    public class BuildingDataHolder : ScriptableObject
    {
        public BuildingData TemporaryBuildingData
        {
            get
            {
                // The copy is made on first access and then shared, so a change made through it is
                // seen by every later reader of this property.
                return _temporaryBuildingData ?? (_temporaryBuildingData = CreateBuildingData());
            }
        }
        
        public string BuildingId
        {
            // Throws if the template or its ID is unset; Equals relies on this too.
            get { return _buildingData.Id; }
        }
        
        public IEnumerable<BuildingDataHolder> RequiredBuildingDataHolders
        {
            // Empty array slots are skipped; the filter runs again on each enumeration.
            get { return _requiredBuildingDataHolders.Where(requiredBuildingData => requiredBuildingData != null); }
        }
        
        public IEnumerable<EnemyDataWithIntValue> RequiredEnemiesDefeats
        {
            get
            {
                // An entry counts only when both it and its enemy holder are set.
                return _requiredEnemiesDefeats.Where(requiredEnemyDefeats => requiredEnemyDefeats != null
                                                                             && requiredEnemyDefeats.EnemyDataHolder != null);
            }
        }
        
        public IEnumerable<BaseBuildingModuleDataHolder> BuildingModuleDataHolders
        {
            get
            {
                return _buildingModuleDataHolders.Where(buildingModuleDataHolder => buildingModuleDataHolder != null);
            }
        }

        [SerializeField] private BaseBuildingModuleDataHolder[] _buildingModuleDataHolders = new BaseBuildingModuleDataHolder[0];
        [SerializeField] private BuildingDataHolder[] _requiredBuildingDataHolders = new BuildingDataHolder[0];
        [SerializeField] private EnemyDataWithIntValue[] _requiredEnemiesDefeats = new EnemyDataWithIntValue[0];
        [SerializeField] private BuildingData _buildingData;
        [Space]
        public Sprite BuildingIcon;
        [Header("Requirements")]
        public MetaResourcesCollection ConstructionCost;
        
        [NonSerialized] private BuildingData _temporaryBuildingData;

        /// <summary>
        /// Each call yields a new copy independent of the serialized template, so changes to it
        /// never reach _buildingData.
        /// </summary>
        public BuildingData CreateBuildingData()
        {
            BuildingData result;
            using (var stream = new MemoryStream())
            {
                var surrogateSelector = new SurrogateSelector();
                ApplicationPlatform.AddSurrogates(ref surrogateSelector);
                var formatter = new BinaryFormatter {SurrogateSelector = surrogateSelector};
                formatter.Serialize(stream, _buildingData);
                stream.Position = 0;
                result = (BuildingData) formatter.Deserialize(stream);
            }

            result.AttachDataHolder(this);
            return result;
        }
        
        /// <summary>
        /// The casts to object make these plain reference tests, which avoid calling this operator
        /// again. Two nulls are equal; null against a holder is not.
        /// </summary>
        public static bool operator ==(BuildingDataHolder dataHolder1, BuildingDataHolder dataHolder2)
        {
            if ((object) dataHolder1 != null)
            {
                return dataHolder1.Equals(dataHolder2);
            }

            return (object) dataHolder2 == null;
        }

        public static bool operator !=(BuildingDataHolder dataHolder1, BuildingDataHolder dataHolder2)
        {
            return !(dataHolder1 == dataHolder2);
        }

        public override bool Equals(object obj)
        {
            // Here obj is typed object, so this is a plain reference test.
            if (obj == null)
            {
                return false;
            }

            var dataHolder = obj as BuildingDataHolder;

            if (dataHolder == null)
            {
                return false;
            }

            return Equals(dataHolder);
        }

        /// <summary>
        /// A null argument gives false.
        /// </summary>
        public bool Equals(BuildingDataHolder dataHolder)
        {
            if ((object) dataHolder == null)
            {
                return false;
            }
            
            return BuildingId.Equals(dataHolder.BuildingId);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
