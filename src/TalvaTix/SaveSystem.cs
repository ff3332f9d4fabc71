using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TalvaTix.SaveData;
using TalvaTix.Utilities;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Player data and level progress as JSON files in the persistent data folder:
    /// PlayerData.json, and Profiles/&lt;level name&gt;.json per level.
    /// </summary>
    public class SaveSystem : ExtendedBehavior
    {
        private static readonly JsonConverter[] converters = { new Vector3Converter(), new QuaternionConverter(), new UnityEngineObjectConverter() };

        private LevelInfo currentLevel;
        public LevelInfo CurrentLevel
        {
            get { return currentLevel; }
            // A level start forgets the progress restored for the level before.
            set { currentLevel = value; LoadedProgress = null; }
        }

        public PlayerData PlayerData { get; private set; }
        public List<ProgressData> ProgressList { get; private set; }

        /// <summary>
        /// True while a checkpoint is being loaded and applied to the new scene.
        /// </summary>
        public bool SaveLoadInProgress { get; private set; }

        /// <summary>
        /// The progress the last checkpoint load applied to this level, null when none.
        /// </summary>
        public ProgressData LoadedProgress { get; private set; }

        private static string PlayerDataPath => Path.Combine(Application.persistentDataPath, "PlayerData.json");
        private static string ProfilesFolder => Path.Combine(Application.persistentDataPath, "Profiles");

        public void LoadPlayerData()
        {
            PlayerData = Read<PlayerData>(PlayerDataPath) ?? new PlayerData();
        }

        public void SavePlayerData()
        {
            Write(PlayerDataPath, PlayerData);
        }

        /// <summary>
        /// Reads the saved levels, one per step. A missing folder means no saves yet.
        /// </summary>
        public IEnumerator LoadAllProfiles()
        {
            ProgressList = new List<ProgressData>();
            if (!Directory.Exists(ProfilesFolder))
            {
                yield break;
            }
            foreach (string file in Directory.GetFiles(ProfilesFolder, "*.json"))
            {
                var progress = Read<ProgressData>(file);
                if (progress != null)
                {
                    ProgressList.Add(progress);
                }
                yield return null;
            }
        }

        public void SaveProgressForLevel(LevelInfo level)
        {
            var progress = new ProgressData { LevelName = level.name };
            foreach (ActorController actor in MendelTools.ActorTracker.Actors)
            {
                progress.Actors.Add(new ActorData
                {
                    actorName = actor.name,
                    position = actor.transform.position,
                    rotation = actor.transform.rotation,
                    isAlive = actor.IsAlive,
                    detailedAIData = actor.AIController != null ? DetailedAIData.FromAI(actor.AIController) : null
                });
            }

            if (ProgressList == null)
            {
                ProgressList = new List<ProgressData>();
            }
            ProgressList.RemoveAll(p => p.LevelName == level.name);
            ProgressList.Add(progress);

            Directory.CreateDirectory(ProfilesFolder);
            Write(Path.Combine(ProfilesFolder, level.name + ".json"), progress);
            Debug.Log(LogText.SaveSystem("Saved progress for " + level.name));
        }

        /// <summary>
        /// Reloads the current level and applies its saved progress once the new game instance
        /// is initialized; without saved progress the level just restarts.
        /// </summary>
        public void LoadCheckpoint()
        {
            SaveLoadInProgress = true;
            MendelAnalytics.instance.IncrementRestartCount();
            StartCoroutine(LoadingCheckpoint(CurrentLevel));
        }

        private IEnumerator LoadingCheckpoint(LevelInfo level)
        {
            var progress = ProgressList == null ? null : ProgressList.Find(p => p.LevelName == level.name);
            var oldInstance = GameInstance.Current;

            MendelTools.SceneLoader.LoadLevel(level);
            while (ReferenceEquals(GameInstance.Current, oldInstance) || GameInstance.Current == null || !GameInstance.Current.Initialized)
            {
                yield return null;
            }

            if (progress != null)
            {
                foreach (ActorData data in progress.Actors)
                {
                    var actor = MendelTools.ActorTracker.Actors.Find(a => a.name == data.actorName);
                    if (actor != null)
                    {
                        ApplyToActor(data, actor);
                    }
                }
                Debug.Log(LogText.SaveSystem("Loaded checkpoint of " + level.name));
            }
            LoadedProgress = progress;
            SaveLoadInProgress = false;
        }

        private static void ApplyToActor(ActorData data, ActorController actor)
        {
            actor.transform.position = data.position;
            actor.transform.rotation = data.rotation;
            if (actor.NavMeshAgent != null)
            {
                actor.NavMeshAgent.Warp(data.position);
            }
            if (!data.isAlive && actor.IsAlive)
            {
                actor.Die();
            }
            if (actor.AIController != null)
            {
                actor.AIController.ApplySavedData(data);
            }
        }

        /// <summary>
        /// The file's content, or null when it is missing; an unreadable file is logged and
        /// read as null.
        /// </summary>
        private static T Read<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), converters);
            }
            catch (Exception e)
            {
                Debug.LogError(LogText.SystemError("Could not read save file " + path + ": " + e.Message));
                return null;
            }
        }

        private static void Write(string path, object data)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented, converters));
        }
    }
}
