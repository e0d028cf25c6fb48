/*
 * Keeps a scene-surviving pool of inactive instances per prefab and hands them out instead of
 * instantiating and destroying them. Slot 0 of objects and objectLists is the audio player prefab,
 * which backs every PlaySound call, and user prefabs follow in inspector order. Every public
 * static entry point first calls Validate, which builds a pool from Resources if none exists.
 * Spawn takes the first inactive instance or grows the list, while Remove and RemoveInstances
 * reparent, reset and deactivate instances to give them back. Every scene load returns all
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ObjectPool : MonoBehaviour
{

    [Header("Object Pool - Prefabs")]
    public List<GameObject> objects;

    [Space]
    public List<List<GameObject>> objectLists;

    /// <summary>
    /// Audio player prefab loaded from Resources in Start.
    /// </summary>
    [HideInInspector] public GameObject audiotool;

    void Start()
    {
        // Validate runs Start by hand before the engine does; the pool is built only once.
        if (objectLists != null)
        {
            return;
        }
        // A second pool destroys itself; only the pool that becomes current subscribes to scene
        // loads.
        if (current != null && current != this)
        {
            Destroy(gameObject);
        }

        else
        {
            
            current = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        audiotool = Resources.Load<GameObject>("ObjectPooling/Internal/AudioPlayerObject");

        // Both branches put the audio prefab first, so user prefabs shift up by one: an inspector
        // list of A, B becomes audio, A, B.
        if (objects.Count == 0)
        {
            objects.Insert(0, audiotool);
        }
        else if (objects[0] != audiotool)
        {
            objects.Insert(0, audiotool);
        }

        // Layer 31 is set to ignore 2D collisions with layers 0 through 30.
        for (int i = 0; i < 31; i++)
        {
            Physics2D.IgnoreLayerCollision(i, 31);
        }

        DontDestroyOnLoad(this.gameObject);

        // Prebuilds listSize inactive copies per prefab; with listSize 4 and audio, A, B, that is
        // 12 objects parented under the pool.
        objectLists = new List<List<GameObject>>();
        for (int v = 0; v < objects.Count; v++)
        {
            List<GameObject> newList = new List<GameObject>();
            objectLists.Add(newList);
            for (int r = 0; r < listSize; r++)
            {
                GameObject obj = Instantiate(objects[v], Vector3.zero, objects[v].transform.rotation);
                obj.transform.SetParent(gameObject.transform);
                obj.SetActive(false);
                objectLists[v].Add(obj);
            }
        }
    }

    /// <summary>
    /// Instances handed out in the previous scene come back inactive after any scene load.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        RemoveInstances();
    }

    void OnDestroy()
    {
        // A second pool that destroys itself leaves the live pool's objects alone.
        if (current != this)
        {
            return;
        }
        SceneManager.sceneLoaded -= OnSceneLoaded;
        RemoveInstances();
    }

    void OnDisable()
    {
        // Disabling the live pool also returns every object.
        if (current == this)
        {
            RemoveInstances();
        }
    }

    /// <summary>
    /// Creates the pool from the Resources prefab on first use and runs its Start at once, so
    /// objectLists exists before the caller reads it.
    /// </summary>
    public static void Validate()
    {

        if (current == null)
        {
            GameObject newPool = Instantiate(Resources.Load("ObjectPooling/ObjectPool") as GameObject, Vector3.zero, Quaternion.identity);
            newPool.GetComponent<ObjectPool>().Start();
        }
    }

    /// <summary>
    /// Returns every tracked instance, then every direct child of the pool (enumerating a Transform
    /// yields its children), which also catches objects that are in no list.
    /// </summary>
    public static void RemoveInstances()
    {
        Validate();
        for (int i = 0; i < current.objectLists.Count; i++)
        {
            for (int k = 0; k < current.objectLists[i].Count; k++)
            {
                Remove(current.objectLists[i][k]);
            }
        }

        foreach (Transform k in current.transform.GetComponentInChildren<Transform>())
        {
            if (k.gameObject != current.gameObject)
            {
                Remove(k.gameObject);
            }
        }
    }

    /// <summary>
    /// IgnoreID is an internal list index where 0 is the audio list, unlike Spawn(int), which adds
    /// one. That list's instances are left as they are.
    /// </summary>
    public static void RemoveInstances(int IgnoreID)
    {
        Validate();
        for (int i = 0; i < current.objectLists.Count; i++)
        {
            for (int k = 0; k < current.objectLists[i].Count; k++)
            {
                if (i != IgnoreID)
                {
                    Remove(current.objectLists[i][k]);
                }
            }
        }
    }

    /// <summary>
    /// ID counts from the first user prefab, and adding one skips the audio slot. With four lists,
    /// IDs 0 to 2 are accepted and map to lists 1 to 3; -1 returns null without logging.
    /// </summary>
    public static GameObject Spawn(int ID, Vector3 position, Quaternion rotation)
    {
        Validate();
        if (ID < 0 || ID + 1 >= current.objectLists.Count)
        {
            if(ID != -1) { Debug.Log("Invalid ID detected. Prevented object spawn from happening."); }
            return null;
        }

        return INTERNAL_SPAWN(ID + 1, position, rotation);
    }

    /// <summary>
    /// Looks up by prefab reference and uses the internal index directly. A prefab listed twice
    /// resolves to its last entry, and an unknown prefab returns null silently.
    /// </summary>
    public static GameObject Spawn(GameObject objectToSpawn, Vector3 position, Quaternion rotation)
    {
        Validate();
        int id = -1;
        for (int i = 0; i < current.objects.Count; i++)
        {
            if (current.objects[i] == objectToSpawn)
            {
                id = i;
            }
        }

        if (id < 0 || id > current.objectLists.Count)
        {
            if(id != -1) { Debug.Log("Invalid ID detected. Prevented object spawn from happening."); }
            return null;
        }
        return INTERNAL_SPAWN(id, position, rotation);
    }

    /// <summary>
    /// Instances are returned before the load and again in OnSceneLoaded, so none stay active
    /// across the switch.
    /// </summary>
    public static void LoadScene(string scene)
    {
        RemoveInstances();
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Same as the prefab overload but matches by name, so prefabs that share a name resolve to the
    /// last one.
    /// </summary>
    public static GameObject Spawn(string name, Vector3 position, Quaternion rotation)
    {
        Validate();
        int id = -1;
        for (int i = 0; i < current.objects.Count; i++)
        {
            if (current.objects[i].name == name)
            {
                id = i;
            }
        }

        if (id < 0 || id > current.objectLists.Count)
        {
            if(id != -1) { Debug.Log("Invalid ID detected. Prevented object spawn from happening."); }
            return null;
        }

        return INTERNAL_SPAWN(id, position, rotation);
    }

    /// <summary>
    /// Any object can be given back, even one the pool did not make. It is reparented under the
    /// pool but added to no list, so Spawn never reuses it, though RemoveInstances' child pass
    /// still reaches it.
    /// </summary>
    public static void Remove(GameObject item)
    {
        Validate();
        if (item != null)
        {
            if (item.gameObject.GetComponent<Transform>().parent != current.gameObject.transform)
            {
                item.gameObject.GetComponent<Transform>().SetParent(current.gameObject.transform);
            }
            // Position and rotation are cleared so the next spawn starts from a known state.
            item.gameObject.GetComponent<Transform>().position = Vector3.zero;
            item.gameObject.GetComponent<Transform>().rotation = Quaternion.identity;
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Non-positional overloads play in 2D; pitch and volume are reset because pooled sources keep
    /// old settings.
    /// </summary>
    public static void PlaySound(AudioClip audioToPlay)
    {
        // spatialBlend is left as it was found; AudioPlayerDestroy sets it to 0 whenever a pooled
        // source finishes.
        Validate();
        var toPlay = INTERNAL_SPAWN(0, Vector3.zero, Quaternion.identity);
        toPlay.GetComponent<AudioSource>().pitch = 1;
        toPlay.GetComponent<AudioSource>().volume = 1;
        toPlay.GetComponent<AudioSource>().PlayOneShot(audioToPlay);
        toPlay.GetComponent<AudioSource>().spatialize = false;
    }
    public static void PlaySound(AudioClip audioToPlay, float volume)
    {
        Validate();
        var toPlay = INTERNAL_SPAWN(0, Vector3.zero, Quaternion.identity);
        toPlay.GetComponent<AudioSource>().volume = volume;
        toPlay.GetComponent<AudioSource>().pitch = 1;
        toPlay.GetComponent<AudioSource>().PlayOneShot(audioToPlay);
        toPlay.GetComponent<AudioSource>().spatialize = false;
    }
    public static void PlaySound(AudioClip audioToPlay, float volume, float pitch)
    {
        Validate();
        var toPlay = INTERNAL_SPAWN(0, Vector3.zero, Quaternion.identity);
        toPlay.GetComponent<AudioSource>().pitch = pitch;
        toPlay.GetComponent<AudioSource>().volume = volume;
        toPlay.GetComponent<AudioSource>().PlayOneShot(audioToPlay);
        toPlay.GetComponent<AudioSource>().spatialize = false;
    }

    /// <summary>
    /// Positional overloads make the sound fully 3D at worldPoint; AudioPlayerDestroy resets
    /// spatialBlend to 0 when the source stops.
    /// </summary>
    public static void PlaySound(AudioClip audioToPlay, Vector3 worldPoint)
    {
        Validate();
        var toPlay = INTERNAL_SPAWN(0, worldPoint, Quaternion.identity);
        toPlay.GetComponent<AudioSource>().pitch = 1;
        toPlay.GetComponent<AudioSource>().volume = 1;
        toPlay.GetComponent<AudioSource>().PlayOneShot(audioToPlay);
        toPlay.GetComponent<AudioSource>().spatialize = true;
        toPlay.GetComponent<AudioSource>().spatialBlend = 1;
    }
    public static void PlaySound(AudioClip audioToPlay, Vector3 worldPoint, float volume)
    {
        Validate();
        var toPlay = INTERNAL_SPAWN(0, worldPoint, Quaternion.identity);
        toPlay.GetComponent<AudioSource>().pitch = 1;
        toPlay.GetComponent<AudioSource>().volume = volume;
        toPlay.GetComponent<AudioSource>().PlayOneShot(audioToPlay);
        toPlay.GetComponent<AudioSource>().spatialize = true;
        toPlay.GetComponent<AudioSource>().spatialBlend = 1;
    }
    public static void PlaySound(AudioClip audioToPlay, Vector3 worldPoint, float volume, float pitch)
    {
        Validate();
        var toPlay = INTERNAL_SPAWN(0, worldPoint, Quaternion.identity);
        toPlay.GetComponent<AudioSource>().pitch = pitch;
        toPlay.GetComponent<AudioSource>().volume = volume;
        toPlay.GetComponent<AudioSource>().PlayOneShot(audioToPlay);
        toPlay.GetComponent<AudioSource>().spatialize = true;
        toPlay.GetComponent<AudioSource>().spatialBlend = 1;
    }

    /// <summary>
    /// ID must be a valid internal index, where 0 is audio. The scan takes the first inactive
    /// instance, so reuse follows list order.
    /// </summary>
    public static GameObject INTERNAL_SPAWN(int ID, Vector3 position, Quaternion rotation)
    {
        for (int i = 0; i < current.objectLists[ID].Count; i++)
        {
            if (!current.objectLists[ID][i].activeSelf)
            {
                current.objectLists[ID][i].GetComponent<Transform>().position = position;
                current.objectLists[ID][i].GetComponent<Transform>().rotation = rotation;
                // Scale is reset from the prefab, undoing any change made during a previous use.
                current.objectLists[ID][i].GetComponent<Transform>().localScale = current.objects[ID].GetComponent<Transform>().localScale;
                current.objectLists[ID][i].SetActive(true);

                // Velocities are cleared so a reused body does not keep moving. resetDeep also
                // copies the prefab's body settings and sprite color, which reads the same
                // components on the prefab.
                if (current.resetUnityComponents)
                {
                    var rb1 = current.objectLists[ID][i].GetComponent<Rigidbody>();
                    if (rb1 != null)
                    {
                        rb1.velocity = Vector3.zero;
                        rb1.angularVelocity = Vector3.zero;
                        if (current.resetDeep)
                        {
                            var rb = current.objects[ID].GetComponent<Rigidbody>();
                            rb1.isKinematic = rb.isKinematic;
                            rb1.collisionDetectionMode = rb.collisionDetectionMode;
                            rb1.mass = rb.mass;
                            rb1.useGravity = rb.useGravity;
                        }
                    }

                    var rb1f = current.objectLists[ID][i].GetComponent<Rigidbody2D>();
                    if (rb1f != null)
                    {
                        rb1f.velocity = Vector2.zero;
                        rb1f.angularVelocity = 0;
                        if (current.resetDeep)
                        {
                            var rf = current.objects[ID].GetComponent<Rigidbody2D>();
                            rb1f.isKinematic = rf.isKinematic;
                            rb1f.collisionDetectionMode = rf.collisionDetectionMode;
                            rb1f.mass = rf.mass;
                            rb1f.gravityScale = rf.gravityScale;
                        }
                    }

                    if (current.resetDeep)
                    {
                        if (current.objectLists[ID][i].GetComponent<SpriteRenderer>() != null)
                        {
                            current.objectLists[ID][i].GetComponent<SpriteRenderer>().color = current.objects[ID].GetComponent<SpriteRenderer>().color;
                        }
                    }
                }
                if (current.randomizeParticles)
                {
                    ParticleSystem ps = current.objectLists[ID][i].GetComponent<ParticleSystem>();
                    if (ps != null)
                    {
                        ps.Stop();
                        // A new seed on each spawn keeps reused effects from looking identical;
                        // seeds run from 0 to 99998.
                        ps.randomSeed = (uint)(Random.Range(0, 99999));
                        ps.Play();
                    }
                }
                return current.objectLists[ID][i];
            }
        }

        // When every instance is busy, the list grows by one for good; the reset steps are skipped
        // because the copy is fresh.
        if (ID != 0)
        {
            GameObject obj = Instantiate(current.objects[ID], Vector3.zero, current.objects[ID].transform.rotation);
            obj.transform.SetParent(current.gameObject.transform);
            current.objectLists[ID].Add(obj);
            obj.GetComponent<Transform>().position = position;
            obj.GetComponent<Transform>().rotation = rotation;
            obj.SetActive(true);
            if (current.randomizeParticles)
            {
                ParticleSystem ps = obj.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    ps.Stop();
                    ps.randomSeed = (uint)(Random.Range(0, 99999));
                    ps.Play();
                }
            }
            return obj;
        }

        // The audio slot grows from audiotool in the same way, without the particle step.
        GameObject audioObj = Instantiate(current.audiotool, Vector3.zero, current.objects[0].transform.rotation);
        audioObj.transform.SetParent(current.gameObject.transform);
        current.objectLists[0].Add(audioObj);
        audioObj.GetComponent<Transform>().position = position;
        audioObj.GetComponent<Transform>().rotation = rotation;
        audioObj.SetActive(true);
        return audioObj;
    }

    [Header("Object Pool - Settings")]
    [Tooltip("This resets various components that come packed with Unity. The Read Me file has more details on which components these are.")]
    public bool resetUnityComponents = true;
    [Tooltip("Whether or not the ObjectPool will randomize particle systems on spawn. This is just in case you might have your own code for the particle system's behavior.")]
    [Space]
    public bool randomizeParticles = true;
    [Tooltip("If this is active, the pool will reset more details based on the orignal prefab's condition. This is REALLY performance intensive, and is for special use cases.")]
    public bool resetDeep = false;

    [Space]
    [HideInInspector]
    public int listSize = 4;

    /// <summary>
    /// The live pool, set in Start and checked by Validate.
    /// </summary>
    public static ObjectPool current = null;
}
