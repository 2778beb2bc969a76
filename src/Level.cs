/*
 * Drives one level's timed spawns and tracks kills against Goal. Each SpawnEvent fires once its
 * Delay has passed since the previous spawn, or since reset. After the last event, the level polls
 * for remaining ducks, ends once, and reports to GameController.
 */
using UnityEngine;


public class Level : MonoBehaviour {
    public static Level I;

    public float MusicVolume = 1f;
    public int Goal;
    public Transform ProgressMeter;
    public GameObject BirdPrefab;
    public GameObject BirdExplosionPrefab;
    public GameObject LevelContainer;
    public Color SkyColor;
    public Camera SkyCamera;
    public AudioClip Music;
    public float MusicTime;
    public bool LastLevel;
    public SpawnEvent[] SpawnEvents;

    private int birdsKilled;
    private int index;
    private float time;
    private int endGameCheckPass;

    [System.Serializable]
    public class SpawnEvent {
        public float Delay;
        public int[] Spawns;
    }

    void OnEnable() {
        // The enabled level becomes Level.I, which GameController relies on.
        I = this;
    }

    void Start() {
        time = Time.time;
    }

    void Update() {
        if (index < SpawnEvents.Length && Time.time - time >= SpawnEvents[index].Delay) {
            BirdSpawner.I.Spawn(SpawnEvents[index].Spawns);
            time = Time.time;
            index++;
        } else if (index == SpawnEvents.Length) {
            // Checks for ducks only when the counter is 0, so it checks once every 31 frames.
            if (endGameCheckPass == 0 && GameObject.FindGameObjectWithTag("Duck") == null) {
                LevelEnded();
                // Pushes index past Length so neither branch runs again.
                index++;
            }
            endGameCheckPass++;
            if (endGameCheckPass > 30) {
                endGameCheckPass = 0;
            }
        }
    }

    public void ForceSpawn(int flockIndex) {
        if (flockIndex == index && index < SpawnEvents.Length) {
            // Makes the pending event fire about one second from now; with a Delay of 5, that is 1
            // second instead of up to 5.
            time = Time.time - SpawnEvents[index].Delay + 1;
        }
    }

    void LevelEnded() {
        bool success = birdsKilled >= Goal;
        if (success) {
            GameController.I.UnlockNextLevel();
        }
        GameController.I.ShowResults();
    }

    public void BirdKilled(Vector3 position) {
        birdsKilled++;
        // For example, 10 of 20 gives an x scale of 0.5, clamped to 1 once Goal is passed.
        ProgressMeter.localScale = new Vector3(Mathf.Clamp01((float)birdsKilled / Goal), 1, 1);
        Instantiate(BirdExplosionPrefab).transform.position = position;
    }

    public int GetBirdsKilled() {
        return birdsKilled;
    }

    public void reset() {
        time = Time.time;
        index = 0;
        // Also zeroes the static flock counter, which all flocks share.
        BirdFlock.Spawned = 0;
        birdsKilled = 0;
        ProgressMeter.localScale = new Vector3(0, 1, 1);
        SkyCamera.backgroundColor = SkyColor;
        RenderSettings.fogColor = SkyColor;

        MusicController.I.PlayMusic(Music, MusicVolume, MusicTime);
    }
}
