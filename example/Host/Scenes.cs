/*
 * Builds every scene in code and registers each builder with Engine under the name the game
 * scripts load. A menu scene is a titled canvas that holds the script running it, plus buttons
 * whose clicks call that script. ChooseCourse and ChooseAI give their script one template button
 * for the entries. All arena scenes share one builder. It lays out the goals, floor, walls, race,
 * radio, decorations, race screen and cinematic cameras, and the arenas differ only in goal places
 * and the label of the first camera. The road arena lays a centre line of nodes before calling it.
 */
using System.Linq;
using GaldeRio;
using GaldeRio.VirtualRobotRacing;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds each scene the game loads, in code, with the objects and wiring the scene would
    /// hold, and registers it with the engine stand-in under the name the scripts load.
    /// </summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("NewChooseRobot", ChooseRobot);
            Engine.RegisterScene("NewChooseCourse", ChooseCourse);
            Engine.RegisterScene("NewChooseAI", ChooseAI);
            Engine.RegisterScene("NewChooseOptions", ChooseOptions);
            Engine.RegisterScene("Results", Results);
            // Both tower arenas share one builder; the moon version only moves the goals to x = 4,
            // which also moves the spawn, because the spawn takes the first goal's x.
            Engine.RegisterScene(Robots.TowerArena, () => Arena(TowerGoals(0), "Tower Cam"));
            Engine.RegisterScene(Robots.MoonArena, () => Arena(TowerGoals(4), "Crater Cam"));
            Engine.RegisterScene(Robots.RoadArena, RoadArena);
        }

        private static Transform Canvas(string title)
        {
            // The canvas has no parent, so every menu scene has it as a root object.
            var canvas = Ui("Canvas", null).transform;
            Label(canvas, "Title", title);
            return canvas;
        }

        private static void MainMenu()
        {
            // The robot options are stored on the session, and ChooseRobot later reads them back
            // through GameSession.Session.
            Add<GameSession>("GameSession").DronePrefabs = Robots.Options();
            var canvas = Canvas("Virtual Robot Racing");
            Ui("Version", canvas).AddComponent<Text>().gameObject.AddComponent<VersionText>();
            var switcher = canvas.gameObject.AddComponent<SceneSwitcher>();
            var menu = canvas.gameObject.AddComponent<MainMenu>();
            // Play switches scenes directly through SceneSwitcher, while Exit goes through the
            // MainMenu script.
            Button(canvas, "Play", () => switcher.SwitchScene("NewChooseRobot"));
            Button(canvas, "Exit", menu.ExitGame, -50);
        }

        private static void ChooseRobot()
        {
            var canvas = Canvas("Choose your robot");
            var menu = canvas.gameObject.AddComponent<ChooseRobotMenu>();
            var switcher = canvas.gameObject.AddComponent<SceneSwitcher>();
            var robots = GameSession.Session.DronePrefabs;
            for (int i = 0; i < robots.Length; i++)
            {
                // The loop variable is copied so each lambda keeps its own index; otherwise every
                // button would see i after the loop, which equals robots.Length.
                int index = i;
                Button(canvas, robots[i].Prefab.FormFactorDisplayName, () =>
                {
                    menu.ChooseRobot(index);
                    switcher.SwitchScene("NewChooseCourse");
                }, -50 * i);
            }

            Button(canvas, "Back", menu.GoBack, -200);
        }

        private static void ChooseCourse()
        {
            var canvas = Canvas("Choose an arena");
            var menu = canvas.gameObject.AddComponent<ChooseArenaMenu>();
            var list = Ui("List", canvas).transform;
            // A single button captioned "Arena" with no click of its own; the listener added below
            // sends clicks to its ChooseArenaMenuButton.
            var button = Button(list, "Arena", null);
            menu.FirstBtn = button.gameObject.AddComponent<ChooseArenaMenuButton>();
            menu.FirstBtn.TxtName = button.GetComponentInChildren<Text>();
            // The preview image is a child of the button, next to its caption.
            menu.FirstBtn.ImgPreview = Ui("Preview", button.transform).AddComponent<Image>();
            button.onClick.AddListener(menu.FirstBtn.OnClick);
            Button(canvas, "Back", menu.GoBack, -200);
        }

        private static void ChooseAI()
        {
            var canvas = Canvas("Choose your AI");
            var menu = canvas.gameObject.AddComponent<ChooseAIMenu>();
            var button = Button(Ui("List", canvas).transform, "AI", null);
            menu.FirstBtn = button.gameObject.AddComponent<ChooseAIMenuButton>();
            menu.FirstBtn.TxtName = button.GetComponentInChildren<Text>();
            button.onClick.AddListener(menu.FirstBtn.OnClick);
            // The "no AI" message is built into the scene, and ChooseAIMenu holds the panel.
            menu.PanelNone = Ui("PanelNone", canvas);
            Label(menu.PanelNone.transform, "Message", "No AI found: put an AI's DLL in the AI folder.");
            Button(canvas, "Back", menu.GoBack, -200);
            Button(canvas, "Exit", menu.ExitGame, -250);
        }

        private static void ChooseOptions()
        {
            var canvas = Canvas("Simulation options");
            var menu = canvas.gameObject.AddComponent<ChooseSimOptionsMenu>();
            // These object names are what the console's type command uses, as in "type GravityY
            // -3.5".
            menu.InpGravX = Ui("GravityX", canvas).AddComponent<InputField>();
            menu.InpGravY = Ui("GravityY", canvas).AddComponent<InputField>();
            menu.InpGravZ = Ui("GravityZ", canvas).AddComponent<InputField>();
            menu.InpAtmoDens = Ui("AtmoDensity", canvas).AddComponent<InputField>();
            // The toggles are reached by name through the console's toggle command, such as
            // "toggle Cinematic".
            menu.TglCinematic = Ui("Cinematic", canvas).AddComponent<Toggle>();
            menu.TglVisDistSensors = Ui("VisibleSensors", canvas).AddComponent<Toggle>();
            menu.TxtError = Label(canvas, "Error");
            Button(canvas, "Start", menu.SubmitForm, -200);
            Button(canvas, "Back", menu.GoBack, -250);
        }

        private static void Results()
        {
            var canvas = Canvas("Race results");
            var screen = canvas.gameObject.AddComponent<ResultsScreen>();
            // Twelve status labels, Status0 to Status11, stacked at the canvas origin.
            screen.TxtStatus = Enumerable.Range(0, 12).Select(i => Label(canvas, "Status" + i)).ToArray();
            Button(canvas, "Replay", screen.ReplaySimulation, -400);
            Button(canvas, "Main Menu", screen.GoToMainMenu, -450);
            Button(canvas, "Exit", screen.ExitGame, -500);
        }

        private static Vector3[] TowerGoals(float x)
        {
            // TowerGoals(0) gives (0,4,0), (0,8,0) and (0,12,0): three goals stacked 4 apart above
            // x.
            return new[] { new Vector3(x, 4, 0), new Vector3(x, 8, 0), new Vector3(x, 12, 0) };
        }

        private static void RoadArena()
        {
            var road = Add<RoadCenterLine>("RoadCenterLine");
            // A loop round a 35 x 50 rectangle, driven clockwise from the spawn, a node every 5 m.
            var corners = new[] { new Vector3(0, 0, -5), new Vector3(0, 0, 45), new Vector3(35, 0, 45), new Vector3(35, 0, -5) };
            // Each side is cut into steps of about 5: the side from (0,0,-5) to (0,0,45) is 50
            // long, so it gets 10 nodes, and each 35-long side gets 7. A side starts at its own
            // corner and stops before the next corner, so the 34 nodes close the loop with no
            // duplicates.
            road.Nodes = corners.SelectMany((from, i) =>
            {
                var to = corners[(i + 1) % corners.Length];
                int steps = Mathf.RoundToInt(Vector3.Distance(from, to) / 5);
                return Enumerable.Range(0, steps).Select(k => from + (to - from) * ((float)k / steps));
            }).Select(p => Add<RoadCenterLineNode>("Node", road.transform, p.x, p.y, p.z)).ToArray();
            // The three goals lie on the left, top and right sides of the loop, 1 above the road.
            Arena(new[] { new Vector3(0, 1, 20), new Vector3(12, 1, 45), new Vector3(35, 1, 30) }, "Road Cam");
        }

        /// <summary>
        /// The parts every arena scene holds: the arena and its goals, floor and walls, the race,
        /// the race screen, the cinematic cameras and the decorations.
        /// </summary>
        private static void Arena(Vector3[] goalPlaces, string camera)
        {
            var arena = Add<Arena>("Arena");
            // The spawn takes the first goal's x, sits at height 0.3 and z = 0.
            arena.DroneSpawnLocation = Go("Spawn", arena.transform, goalPlaces[0].x, 0.3f, 0).transform;
            // The floor is 100 by 100 and centred at (20, 20), so it spans -30 to 70 in x and z,
            // with its top at y = 0; the four walls stand on those edges and are 10 high.
            Box("Floor", arena.transform, new Vector3(20, -0.5f, 20), new Vector3(100, 1, 100), GaldeRio.VirtualRobotRacing.Arena.ArenaLayer);
            foreach (var (x, z, w, d) in new[] { (20f, -30f, 100f, 1f), (20f, 70f, 100f, 1f), (-30f, 20f, 1f, 100f), (70f, 20f, 1f, 100f) })
            {
                Box("Wall", arena.transform, new Vector3(x, 5, z), new Vector3(w, 10, d), GaldeRio.VirtualRobotRacing.Arena.ArenaLayer);
            }

            var race = Add<DroneRace>("DroneRace");
            race.SndFault = race.gameObject.AddComponent<AudioSource>();
            race.SndPenalty = race.gameObject.AddComponent<AudioSource>();
            race.SndReady = race.gameObject.AddComponent<AudioSource>();
            race.SndStart = race.gameObject.AddComponent<AudioSource>();
            race.SndFinish = race.gameObject.AddComponent<AudioSource>();

            var radio = Add<Radio>("Radio", null, -5, 0, -5);
            radio.SndMusic = radio.gameObject.AddComponent<AudioSource>();
            // The radio's renderer gets seven separate materials.
            radio.gameObject.AddComponent<MeshRenderer>().sharedMaterials = Enumerable.Range(0, 7).Select(_ => new Material()).ToArray();

            arena.Goals = goalPlaces.Select(place =>
            {
                // Goals are 4 by 3 by 4 trigger boxes on layer 0, not on the arena layer like the
                // floor and walls.
                var goal = Box("Goal", arena.transform, place, new Vector3(4, 3, 4), 0, true).gameObject.AddComponent<GoalPoint>();
                goal.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material(("_Color", Color.yellow));
                goal.MatHit = Material(("_Color", Color.green), ("_EmissionColor", Color.green));
                goal.SndHit = goal.gameObject.AddComponent<AudioSource>();
                // Each goal gets its own new event, whose listener turns on the radio when that
                // goal is accomplished.
                goal.OnAccomplish = new UnityEngine.Events.UnityEvent();
                goal.OnAccomplish.AddListener(radio.TurnOn);
                var fireworks = Add<GoalFireworks>("Fireworks", goal.transform, 0, 2, 0);
                fireworks.Goal = goal;
                fireworks.SndFire = fireworks.gameObject.AddComponent<AudioSource>();
                fireworks.PS = new[] { fireworks.gameObject.AddComponent<ParticleSystem>(), fireworks.gameObject.AddComponent<ParticleSystem>() };
                fireworks.Light = fireworks.gameObject.AddComponent<Light>().With(l => l.intensity = 3);
                return goal;
            }).ToArray();

            var water = Go("Water", null, 20, -0.9f, 60);
            water.AddComponent<MeshRenderer>().sharedMaterial = new Material().With(m =>
            {
                m.SetVector("WaveSpeed", new Vector4(9, 4.5f, -8, -3.5f));
                m.SetFloat("_WaveScale", 0.063f);
            });
            water.AddComponent<WaterBasic>();
            Add<RotateBehaviour>("Windmill", null, -20, 0, 60).With(r => { r.RotationPerSecond = 30; r.LocalAxis = RotateBehaviour.Axes.Z; r.StartRandom = true; });
            // The marker is a child of the spawn point and carries DestroyOnLoad.
            Add<DestroyOnLoad>("EditorSpawnMarker", arena.DroneSpawnLocation);

            // The race screen and the cameras are built last, each as its own root object.
            Screen();
            Cinematics(camera, goalPlaces);
        }

        private static void Screen()
        {
            var canvas = Ui("RaceScreen", null).transform;
            var stats = canvas.gameObject.AddComponent<RunningStatsScreen>();
            stats.ImgRedLight = Ui("RedLight", canvas).AddComponent<Image>();
            stats.ImgYellowLight = Ui("YellowLight", canvas).AddComponent<Image>();
            stats.ImgGreenLight = Ui("GreenLight", canvas).AddComponent<Image>();
            stats.TxtTime = Label(canvas, "Time");
            // Five goal-step labels and five penalty labels; these are the rows Program.Wait
            // prints every 50 frames.
            stats.TxtGoalSteps = Enumerable.Range(0, 5).Select(i => Label(canvas, "Goal" + i)).ToArray();
            stats.TxtFault = Label(canvas, "Fault");
            stats.TxtPenalties = Enumerable.Range(0, 5).Select(i => Label(canvas, "Penalty" + i)).ToArray();

            var faults = canvas.gameObject.AddComponent<FaultBanner>();
            faults.Banner = (RectTransform)Ui("FaultBanner", canvas).transform;
            // Both banner texts are named "Text", so Wait prints the banner object's name before
            // the text.
            faults.TxtFault = Label(faults.Banner, "Text");
            var penalties = canvas.gameObject.AddComponent<PenaltyBanner>();
            penalties.Banner = (RectTransform)Ui("PenaltyBanner", canvas).transform;
            penalties.TxtFault = Label(penalties.Banner, "Text");
            var finished = canvas.gameObject.AddComponent<RaceFinishedBanner>();
            finished.PanelToActivate = Ui("FinishedPanel", canvas);
            // The panel's text asks for Space, which the console's space command presses.
            Label(finished.PanelToActivate.transform, "Text", "Race over! Press Space for the results.");
        }

        private static void Cinematics(string name, Vector3[] goals)
        {
            var manager = Add<CinematicManager>("CinematicManager");
            manager.Slots = new[] { "Viewscreen1", "Viewscreen2" }.Select(slot =>
            {
                var screen = Ui(slot, null).AddComponent<CinematicViewscreen>();
                screen.Viewscreen = screen.gameObject.AddComponent<RawImage>();
                screen.TxtLabel = Label(screen.transform, "Label");
                // Each slot shows its own 320 by 180 render texture through its RawImage.
                screen.RenderTexture = new RenderTexture(320, 180, 24);
                screen.Viewscreen.texture = screen.RenderTexture;
                return screen;
            }).ToArray();

            var top = goals[goals.Length - 1];
            // Three cameras: one carrying the arena's own label, a finish camera 6 out and 4 above
            // the last goal, and a camera near the ground.
            var places = new[] { (name, new Vector3(-10, 6, -10)), ("Finish Cam", top + new Vector3(6, 4, 6)), ("Ground Cam", new Vector3(10, 1, -8)) };
            foreach (var (label, place) in places)
            {
                var cam = Go(label, null, place.x, place.y, place.z);
                // Every camera is turned to look at the first goal.
                cam.transform.rotation = Quaternion.LookRotation(goals[0] - place);
                cam.AddComponent<Camera>();
                cam.AddComponent<CinematicCamera>().Label = label;
            }

            var view = Go("ViewCamera", null, 0, 3, -15);
            view.AddComponent<Camera>();
            var sky = Go("SkyDome");
            // The sky dome copies only the view camera's position.
            sky.AddComponent<TransformMatcher>().With(m => { m.Source = view.transform; m.Destination = sky.transform; m.CopyPosition = true; });
        }
    }
}
