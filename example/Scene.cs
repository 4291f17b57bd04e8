using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's scene built in code, as the engine would load it: a stone platform, grass below its
/// edge, a ceiling over its back, the player with the named controller, the camera and the sky. Run
/// feeds one typed input line and steps its frames; Status is the line printed after it.
/// </summary>
public class Scene {
	
	public GameObject player, camera, sky;
	public MonoBehaviour controller;
	public Transform boneMaster;
	
	public Scene (string controllerName = "scrPlayer") {
		Engine.Reset();
		Block("Stone", new Vector3(0, -3, 0), new Vector3(60, 6, 60)).AddComponent<scrTerrainType>().myType = "stone";
		Block("Grass", new Vector3(0, -7, 0), new Vector3(200, 2, 200)).AddComponent<scrTerrainType>().myType = "grass";
		Block("Ceiling", new Vector3(0, 4.5f, -14), new Vector3(60, 1, 8));
		
		player = new GameObject("Tuttle");
		player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		Animation animation = player.AddComponent<Animation>();
		foreach (string clip in new[] {"tIdle", "tStance", "tTurnL", "tTurnR", "tJump", "tDrop", "tFall", "tLand", "tWalk", "tRun", "tHurt", "tSwing1"}) {
			animation.AddClip(new AnimationClip(), clip);
		}
		player.AddComponent<AudioSource>();
		Transform feetCasts = Child(player.transform, "FeetCasts", Vector3.zero);
		for (int i = 0; i < 8; i++) {
			Child(feetCasts, "Point" + i, Quaternion.Euler(0, i * 45, 0) * new Vector3(0, 0.1f, 0.4f));
		}
		Child(feetCasts, "PointM", new Vector3(0, 0.1f, 0));
		boneMaster = Child(player.transform, "boneMaster", new Vector3(0, 1, 0));
		Type type = typeof(scrPlayer).Assembly.GetType(controllerName);
		controller = (MonoBehaviour)player.AddComponent(type);
		
		camera = new GameObject("Main Camera");
		scrCamera mainCamera = camera.AddComponent<scrCamera>();
		mainCamera.target = player.transform;
		
		// Wired by field name, as the editor's inspector would.
		foreach ((string field, object value) in new (string, object)[] {("mainCamera", mainCamera), ("boneMaster", boneMaster), ("boner", boneMaster), ("tuttleEmpty", player.transform), ("sfx", new[] {Clip("sfxJump")})}) {
			type.GetField(field)?.SetValue(controller, value);
		}
		// The feet read a scrPlayer, so only it gets footsteps.
		if (controller is scrPlayer tuttle) {
			foreach (float side in new[] {-0.2f, 0.2f}) {
				GameObject foot = Child(player.transform, side < 0 ? "FootL" : "FootR", new Vector3(side, 0.05f, 0)).gameObject;
				BoxCollider sole = foot.AddComponent<BoxCollider>();
				sole.isTrigger = true;
				sole.size = new Vector3(0.2f, 0.3f, 0.4f);
				foot.AddComponent<AudioSource>();
				scrPlayerFootstep footstep = foot.AddComponent<scrPlayerFootstep>();
				footstep.tuttleScript = tuttle;
				footstep.tuttleTrans = player.transform;
				footstep.sfxNormal = Clip("sfxStepNormal");
				footstep.sfxGrass = Clip("sfxStepGrass");
			}
		}
		
		sky = new GameObject("Sky");
		sky.transform.position = new Vector3(0, 100, 0);
		sky.AddComponent<SkyRotate>().center = player.transform;
	}
	
	private static GameObject Block (string name, Vector3 position, Vector3 size) {
		GameObject block = new GameObject(name);
		block.transform.position = position;
		block.AddComponent<BoxCollider>().size = size;
		return block;
	}
	
	private static Transform Child (Transform parent, string name, Vector3 localPosition) {
		Transform child = new GameObject(name).transform;
		child.parent = parent;
		child.localPosition = localPosition;
		return child;
	}
	
	private static AudioClip Clip (string name) => new AudioClip { name = name };
	
	/// <summary>
	/// One typed line: Name=value sets an axis, a bare name holds a button, a bare number is how many
	/// frames the line lasts (1 when none). What the line does not name is let go.
	/// </summary>
	public void Run (string line) {
		Input.axes.Clear();
		Input.buttons.Clear();
		int frames = 1;
		foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
			string[] axis = word.Split('=');
			if (axis.Length == 2) {
				Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
			} else if (int.TryParse(word, out int count)) {
				frames = count;
			} else {
				Input.buttons.Add(word);
			}
		}
		for (int i = 0; i < frames; i++) {
			Engine.Step();
		}
	}
	
	public string Status () {
		scrCamera mainCamera = camera.GetComponent<scrCamera>();
		AnimationState heaviest = player.GetComponent<Animation>().Cast<AnimationState>().OrderByDescending(s => s.weight).First();
		string state = controller is scrPlayer tuttle ? tuttle.myState.ToString() : "-";
		return string.Format(CultureInfo.InvariantCulture,
			"t={0:F2} pos={1} yaw={2:F2} state={3} anim={4} bone={5:F2} cam={6} camYaw={7:F2} offset={8} moving={9} sky={10} skySpin={11:F2}",
			Time.time, player.transform.position, player.transform.eulerAngles.y, state, heaviest.weight > 0 ? heaviest.name : "-",
			boneMaster.localEulerAngles.z, camera.transform.position, camera.transform.eulerAngles.y, mainCamera.offsetCurrent,
			mainCamera.inMotion, sky.transform.position, sky.transform.localEulerAngles.z);
	}
}
