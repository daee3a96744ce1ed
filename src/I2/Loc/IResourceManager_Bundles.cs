namespace I2.Loc
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Resource manager that load bundles.
    /// </summary>
    public interface IResourceManager_Bundles
    {
        /// <summary>
        /// Loads asset in <paramref name="path"/> & <paramref name="assetType"/>.
        /// </summary>
        /// <returns>UnityEngine.Object loaded from bundle.</returns>
        /// <param name="path">Path to asset.</param>
        /// <param name="assetType">Asset type.</param>
        UnityEngine.Object LoadFromBundle(string path, System.Type assetType);
    }
}
