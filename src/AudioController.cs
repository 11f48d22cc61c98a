using UnityEngine;

/// <summary>
/// The game's sounds. The engine sounds come last: Car_Engine stands for whichever of them plays.
/// </summary>
public enum AudioName
{
    Button,
    Buy,
    CanNotBuy,
    PassCar,
    Car_Brake,
    CarImpact,
    OnAccelerateRoad,
    OnDecelerateRoad,
    GameOver,
    Car_Engine,
    Car_SpeedNormal,
    Car_SpeedUp
}

/// <summary>
/// Plays each AudioName through its own AudioSource, on a GameObject it creates (again after a
/// level load), while GameData.isSounding. Engine sounds loop and replace one another.
/// </summary>
public class AudioController
{
    private static GameObject audioObject;
    private static AudioSource[] sources;
    private static bool[] paused;

    private static void prepare()
    {
        if (!audioObject)
        {
            audioObject = new GameObject("AudioController");
            int count = System.Enum.GetValues(typeof(AudioName)).Length;
            sources = new AudioSource[count];
            paused = new bool[count];
            for (int i = 0; i < count; i++)
            {
                AudioName n = (AudioName)i;
                sources[i] = audioObject.AddComponent<AudioSource>();
                sources[i].clip = AudioClip.Create(n.ToString(), 44100, 1, 44100, false, false);
                sources[i].loop = isEngine(n);
            }
        }
    }

    private static bool isEngine(AudioName name)
    {
        return name >= AudioName.Car_Engine;
    }

    public static void playSound(AudioName name)
    {
        if (!GameData.isSounding)
            return;

        prepare();
        AudioSource source = sources[(int)name];
        if (isEngine(name))
        {
            for (int i = (int)AudioName.Car_Engine; i < sources.Length; i++)
            {
                if (i != (int)name)
                    sources[i].Stop();
            }
        }
        // A sound already playing goes on (the brake is asked for every frame of a hard tilt).
        if (!source.isPlaying)
            source.Play();
        paused[(int)name] = false;
    }

    public static void stopSound(AudioName name)
    {
        prepare();
        // Car_Engine stops whichever engine sound plays.
        int last = name == AudioName.Car_Engine ? sources.Length - 1 : (int)name;
        for (int i = (int)name; i <= last; i++)
        {
            sources[i].Stop();
            paused[i] = false;
        }
    }

    public static void pauseSounds()
    {
        prepare();
        for (int i = 0; i < sources.Length; i++)
        {
            if (sources[i].isPlaying)
            {
                sources[i].Pause();
                paused[i] = true;
            }
        }
    }

    public static void resumeSounds()
    {
        prepare();
        for (int i = 0; i < sources.Length; i++)
        {
            if (paused[i])
            {
                sources[i].Play();
                paused[i] = false;
            }
        }
    }

    public static void stopAllSounds()
    {
        prepare();
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i].Stop();
            paused[i] = false;
        }
    }
}
