/*
 * Creates every object inactive so that serialized fields are set before any Awake runs, then
 * activates all but three of them in creation order, which wakes their behaviours. Frame advances
 * the shared Time values and drives Start, Update, LateUpdate and the due Invoke calls; tests
 * reach objects through Find.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity player's part: builds the game's one scene in code, each script on its GameObject with its
/// serialized fields set by reflection, as scene loading sets them before Awake; then runs frames.
/// </summary>
public class Scene
{
    private readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// HashSet.Add returns false on a repeat, so each behaviour's Start runs only once.
    /// </summary>
    private readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    /// <summary>
    /// Builds the scene, wakes its active objects, then runs the [RuntimeInitializeOnLoadMethod] methods.
    /// </summary>
    public static Scene Load()
    {
        Scene scene = new Scene();
        GameObject player = scene.Create("Player", new Vector3(3, 0, 0));
        player.tag = "Player";

        GameObject gdprScreen = scene.Create("GdprScreen");
        Toggle advertisingToggle = scene.Create("AdvertisingToggle").AddComponent<Toggle>();
        Toggle analyticsToggle = scene.Create("AnalyticsToggle").AddComponent<Toggle>();
        // GdprScreen stays inactive at launch, so GdprUI.OnEnable reads the stored consents into
        // these toggles only when the screen is activated.
        Set(gdprScreen.AddComponent<GdprUI>(), ("advertisingToggle", advertisingToggle), ("analyticsToggle", analyticsToggle));
        Set(scene.Create("UIManager").AddComponent<UIManager>(), ("gdprScreen", gdprScreen));
        Set(scene.Create("GdprWarning").AddComponent<GdprWarning>(), ("window", scene.Create("GdprWarningWindow")));

        scene.Create("GameManager").AddComponent<GameManager>();
        Set(scene.Create("AdsController").AddComponent<AdsController>(), ("bannerBack", scene.Create("BannerBack")));

        GameObject standardCamera = scene.Create("StandardCamera", new Vector3(0, 5, -10));
        Set(standardCamera.AddComponent<CameraFollow>(), ("trackingObject", player.transform),
            ("sourceAspect", new Vector2(1080, 1920)), ("offset", new Vector3(2, -5, 10)), ("offsetByAspect", true));
        // Camera is not a MonoBehaviour, so it serves only as CameraFovAdjuster's field and gets
        // no frame calls.
        Set(standardCamera.AddComponent<CameraFovAdjuster>(), ("thisCamera", standardCamera.AddComponent<Camera>()));
        GameObject vipCamera = scene.Create("VipCamera", new Vector3(0, 8, -12));
        vipCamera.AddComponent<Camera>();
        Set(vipCamera.AddComponent<CameraFollow>(), ("trackingObject", player.transform),
            ("sourceAspect", new Vector2(1080, 1920)), ("offset", new Vector3(2, -8, 12)), ("offsetByAspect", true));
        Set(scene.Create("CameraVipMode").AddComponent<CameraVipMode>(), ("standardCamera", standardCamera), ("vipCamera", vipCamera));

        Set(scene.Create("Obstacle").AddComponent<ColliderSound>(), ("soundOnCollide", "ObstacleHit"));

        string[] inactive = { "GdprScreen", "GdprWarningWindow", "BannerBack" };
        foreach (GameObject gameObject in scene.objects.Where(o => !inactive.Contains(o.name)))
        {
            // Each activation runs Awake and then OnEnable for each behaviour, so every
            // singleton's Instance exists before any Start.
            gameObject.SetActive(true);
        }

        // Runs after all waking, so these methods may rely on the singletons set in Awake; each
        // must be static and take no parameters, because Invoke passes none.
        foreach (MethodInfo method in typeof(AdsController).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
        {
            method.Invoke(null, null);
        }
        return scene;
    }

    /// <summary>Unloads the scene: every object is destroyed.</summary>
    public void Unload() => objects.ForEach(GameObject.Destroy);

    /// <summary>
    /// First throws InvalidOperationException when no object has the name.
    /// </summary>
    public GameObject Find(string name) => objects.First(o => o.name == name);

    /// <summary>
    /// One frame: Start for behaviours not yet started, then Update, LateUpdate and the due Invoke calls.
    /// </summary>
    public void Frame(float deltaTime)
    {
        // Frame(20) moves Time.time by 20 s at once; the tests jump time this way.
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Time.realtimeSinceStartup += deltaTime;
        foreach (string method in new[] { "Start", "Update", "LateUpdate" })
        {
            foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
            {
                // activeSelf is checked first, so an inactive behaviour is not marked as started
                // and gets its Start on its first active frame.
                if (behaviour.gameObject.activeSelf && (method != "Start" || started.Add(behaviour)))
                {
                    GameObject.Call(behaviour, method);
                }
            }
        }
        MonoBehaviour.RunDueInvokes();
    }

    private GameObject Create(string name, Vector3 position = default)
    {
        GameObject gameObject = new GameObject(name);
        // The object is made inactive before any behaviour is added, so AddComponent wakes nothing
        // until the scene activates the object.
        gameObject.SetActive(false);
        gameObject.transform.position = position;
        objects.Add(gameObject);
        return gameObject;
    }

    private static void Set(Component component, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // A wrong name gives null and then a NullReferenceException; a value of another type
            // makes SetValue throw; private fields of base classes are not found.
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }
    }
}
