/*
 * Serializable building record that holds an id and translation keys. The data holder, translated
 * name and description are looked up on first read and cached in non-serialized fields, so they
 * are never saved and are rebuilt after deserialization.
 */
using Extensions;
using I2.Loc;
using System;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class BuildingData
    {
        public string Id;
        [TermsPopup("")]
        public string NameTranslationKey;
        [SerializeField]
        private int _nameNumber;
        [TermsPopup("")]
        public string DescriptionTranslationKey;

        [NonSerialized]
        private BuildingDataHolder _dataHolder;
        public BuildingDataHolder DataHolder => _dataHolder ??= BuildingsHelper.GetBuildingDataHolder(Id);

        [NonSerialized]
        private string _name;
        /// <summary>
        /// The translated key has the text of _nameNumber passed in for replacement. Because the
        /// result is cached, a language change after the first read is not reflected.
        /// </summary>
        public string Name => _name ??= NameTranslationKey.TranslateAndReplace(_nameNumber.ToString());

        [NonSerialized]
        private string _description;
        public string Description => _description ??= DescriptionTranslationKey.Translate(false);

        /// <summary>
        /// Setting the holder here means DataHolder never does the lookup by Id.
        /// </summary>
        public void AttachDataHolder(BuildingDataHolder buildingDataHolder)
        {
            _dataHolder = buildingDataHolder;
        }

        /// <summary>
        /// Goes through DataHolder, so converting a null BuildingData throws a
        /// NullReferenceException.
        /// </summary>
        public static implicit operator BuildingDataHolder(BuildingData buildingData)
        {
            return buildingData.DataHolder;
        }
    }
}
