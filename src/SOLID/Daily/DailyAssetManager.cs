/*
 * Keeps one in-memory DailyAsset in step with its save file through DailySaveAndLoad. CreateAsset
 * builds a blank asset, writes it only when no file exists yet, and then reloads it from disk.
 * Save and Load each replace the held asset with the instance the loader returns, so callers
 * should use the returned object.
 */
using System.IO;
using UnityEngine;

namespace SOLID.Daily
{
    public class DailyAssetManager
    {
        DailySaveAndLoad loader;

        [SerializeField, HideInInspector]
        DailyAsset asset;

        public DailyAssetManager()
        {
             AndroidModel.AdInjectLog("xxz   DailyAssetManager::.ctor");
            loader = new DailySaveAndLoad();
        }

        internal void CreateAsset()
        {
             AndroidModel.AdInjectLog("xxz   DailyAssetManager::CreateAsset");
            asset = ScriptableObject.CreateInstance<DailyAsset>();
            asset.name = loader.FileName();
            // Hidden and excluded from scene saving, so this instance lives only in memory.
            asset.hideFlags = HideFlags.HideAndDontSave;
        
            if (!File.Exists(loader.Path()))
            {
                asset = loader.Save(asset);
            }

            asset = loader.Load();
        }

        /// <summary>
        /// Writes whatever asset currently holds. Callers change the object that Load returned and
        /// then call this, which works because that object is the one held here.
        /// </summary>
        internal DailyAsset Save()
        {
             AndroidModel.AdInjectLog("xxz   DailyAssetManager::Save");
            asset = loader.Save(asset);
            return asset;
        }
        
        internal DailyAsset Load()
        {
             AndroidModel.AdInjectLog("xxz   DailyAssetManager::Load");
            asset = loader.Load();
            return asset;
        }
    }
}
