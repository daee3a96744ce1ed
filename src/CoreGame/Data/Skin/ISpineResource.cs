/*
 * Contract exposing a Spine SkeletonDataAsset, with an enumerator-driven skin load and an unload.
 */
using Spine.Unity;
using System.Collections;

namespace CoreGame.Data.Skin
{

    public interface ISpineResource
    {
        SkeletonDataAsset GetSkeleton { get; }
        IEnumerator LoadSkin();
        void UnloadSkin();

    }
}
