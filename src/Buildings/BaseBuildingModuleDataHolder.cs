/*
 * Abstract ScriptableObject for one building module's design-time settings; each subclass makes
 * fresh runtime module data. The generic helper deep-copies a template by binary serializing it
 * into memory and reading it back, with platform surrogates registered for types the formatter
 * cannot write by itself.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Tools;
using UnityEngine;

namespace Buildings
{
    public abstract class BaseBuildingModuleDataHolder : ScriptableObject
    {
        public string Id;
        public GameObject OptionalInfoPanelPrefab;

        public abstract BaseBuildingModuleData GetNewBuildingModuleData();

        protected BaseBuildingModuleData GetNewBuildingModuleData<T>(BaseBuildingModuleData baseBuildingModuleData) where T: BaseBuildingModuleData
        {
            T result;
            using (var stream = new MemoryStream())
            {
                var surrogateSelector = new SurrogateSelector();
                ApplicationPlatform.AddSurrogates(ref surrogateSelector);
                var formatter = new BinaryFormatter {SurrogateSelector = surrogateSelector};
                formatter.Serialize(stream, baseBuildingModuleData);
                stream.Position = 0;
                // The cast throws if the template's actual type is not T.
                result = (T) formatter.Deserialize(stream);
            }

            return result;
        }
    }
}
