/*
 * Holds the choices that pass between scenes: drone, arena, AI assembly, simulation options and
 * race results. It lives on one object that survives scene loads and is reached through the static
 * Session. Awake keeps the first instance and removes any later copy. LoadAiAssemblyOptions fills
 * the list of AI DLLs from an "AI" folder beside the game's data folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using GaldeRio.VirtualRobotRacing;

namespace GaldeRio
{
    public class GameSession : CSharpBehaviour
    {
        /// <summary>
        /// Pairs a drone prefab with the arenas it can race in. ChosenDroneIndex selects an entry
        /// of DronePrefabs, and ChosenArenaIndex selects one of that entry's Arenas.
        /// </summary>
        [Serializable]
        public class DroneOption
        {
            public DroneExplorer Prefab;
            public ArenaPreview[] Arenas;
        }

        public DroneOption[] DronePrefabs;

        public static GameSession Session { get; private set; }

        public System.Random Random { get; private set; }

        public int ChosenDroneIndex { get; set; }

        public int ChosenArenaIndex { get; set; }

        public SimulationOptions SimOptions { get; set; }


        public string[] AiAssemblyNames { get; private set; }

        public int ChosenAiAssembly { get; set; }


        public RaceResults Results { get; set; }

        // Awake, so the session and its Random are set before any script's Start reads them.
        public void Awake()
        {
            // A scene that holds its own GameSession would otherwise replace the existing one and
            // lose the choices stored in it.
            if(GameSession.Session != null && GameSession.Session != this)
            {
                Destroy(this.gameObject);
                return;
            }

            GameSession.Session = this;
            MonoBehaviour.DontDestroyOnLoad(this.gameObject);

            this.Random = new System.Random();
        }

        public void LoadAiAssemblyOptions()
        {
            string searchDir = UnityEngine.Application.dataPath;

            // Strips one trailing separator so that the LastIndexOf below finds the parent folder
            // and not the end of the path.
            if(searchDir.EndsWith(Path.DirectorySeparatorChar + ""))
            {
                searchDir = searchDir.Substring(0, searchDir.Length - 1);
            }

            if(searchDir.EndsWith(Path.AltDirectorySeparatorChar + ""))
            {
                searchDir = searchDir.Substring(0, searchDir.Length - 1);
            }

            // Cuts the data folder off the path. For example, "/games/Racer_Data" becomes
            // "/games", and the next line makes "/games/AI".
            searchDir = searchDir.Substring(0, Math.Max(searchDir.LastIndexOf(Path.DirectorySeparatorChar), searchDir.LastIndexOf(Path.AltDirectorySeparatorChar)));
            searchDir = Path.Combine(searchDir, "AI");

            if(!Directory.Exists(searchDir))
            {
                // Creating the folder means GetFiles returns an empty array instead of failing
                // when no AI folder exists yet.
                Directory.CreateDirectory(searchDir);
            }

            // Stores full paths of the top-level DLLs. The menus use each array position as the
            // assembly's index.
            this.AiAssemblyNames = Directory.GetFiles(searchDir, "*.dll", SearchOption.TopDirectoryOnly);
        }
    }
}
